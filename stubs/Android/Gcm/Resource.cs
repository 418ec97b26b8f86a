/* Stand-in for Gcm.Client's Resource ids, which the app's Resource.UpdateIdValues assigns. */
namespace Gcm.Client
{
    public partial class Resource
    {
        public partial class String
        {
            public static int library_name;
        }
    }
}
