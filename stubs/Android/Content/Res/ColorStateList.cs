/* Stand-in for Mono.Android's Android.Content.Res namespace, which the app only names in a using. */
namespace Android.Content.Res
{
    public sealed class ColorStateList : Java.Lang.Object
    {
    }
}
