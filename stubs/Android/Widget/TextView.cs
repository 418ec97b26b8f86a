/* Stand-in for Mono.Android's Android.Widget.TextView: keeps its text and colour. */
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        /// <summary>Stand-in only: the colour last set with SetTextColor.</summary>
        public Color TextColor { get; private set; }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }
    }
}
