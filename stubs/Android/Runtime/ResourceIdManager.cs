/* Stand-in for Mono.Android's Android.Runtime.ResourceIdManager: the app's ids are final here,
   so there is nothing to update. */
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
