/* Stand-in for Mono.Android's Android.Net.Uri: keeps the parsed string. */
namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string uriString;

        Uri(string uriString)
        {
            this.uriString = uriString;
        }

        /// <summary>
        /// Keeps any string unparsed; Android throws on null.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return uriString;
        }
    }
}
