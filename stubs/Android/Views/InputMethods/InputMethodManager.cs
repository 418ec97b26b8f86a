/* Stand-in for Mono.Android's Android.Views.InputMethods namespace, which the app only names in a using. */
namespace Android.Views.InputMethods
{
    public sealed class InputMethodManager : Java.Lang.Object
    {
    }
}
