/* Stand-in for Mono.Android's Android.Resource: the framework ids the app uses, with their real values. */
namespace Android
{
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int StateEnabled = 0x0101009e;
            public const int StateChecked = 0x010100a0;
        }

        public sealed class Style
        {
            public const int ThemeHoloLight = 0x0103006e;
        }
    }
}
