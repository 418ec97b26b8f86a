/* Stand-in for Mono.Android's Android.Util namespace, which the app only names in a using. */
namespace Android.Util
{
    public static class Log
    {
    }
}
