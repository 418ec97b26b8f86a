/* Stand-in for Mono.Android's Android.Content.ClipboardManager and ClipData: the phone's one
   clipboard; what is put on it is reported as leaving the app. */
namespace Android.Content
{
    /// <summary>
    /// Unlike Android, setting PrimaryClip also reports the clip's first text through
    /// StandIn.Phone.
    /// </summary>
    public sealed class ClipboardManager : Java.Lang.Object
    {
        static ClipData primaryClip;

        internal ClipboardManager()
        {
        }

        public ClipData PrimaryClip
        {
            get { return primaryClip; }
            set
            {
                primaryClip = value;
                StandIn.Phone.Report("clipboard: " + value.GetItemAt(0).Text);
            }
        }
    }

    public sealed class ClipData : Java.Lang.Object
    {
        readonly Item item;

        ClipData(Item item)
        {
            this.item = item;
        }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(new Item(text));
        }

        /// <summary>
        /// The index is ignored here, unlike Android.
        /// </summary>
        public Item GetItemAt(int index)
        {
            return item;
        }

        public sealed class Item : Java.Lang.Object
        {
            internal Item(string text)
            {
                Text = text;
            }

            public string Text { get; }
        }
    }
}
