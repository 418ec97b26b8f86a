/* Stand-in for Mono.Android's Android.Views.Animations namespace, which the app only names in a using. */
namespace Android.Views.Animations
{
    public static class AnimationUtils
    {
    }
}
