/* Stand-in for Xamarin.Forms.Platform.Android's Resource ids, which the app's Resource.UpdateIdValues assigns. */
namespace Xamarin.Forms.Platform
{
    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}
