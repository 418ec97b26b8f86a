/* Stand-in for Mono.Android's Android.Media namespace, which the app only names in a using. */
namespace Android.Media
{
    public sealed class RingtoneManager : Java.Lang.Object
    {
    }
}
