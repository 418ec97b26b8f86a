/* Stand-in for Mono.Android's Android.Widget.Switch: keeps its labels, state and thumb. */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class Switch : View
    {
        public Switch(Context context) : base(context)
        {
        }

        public string TextOn { get; set; }

        public string TextOff { get; set; }

        public bool Checked { get; set; }

        public Drawable ThumbDrawable { get; set; }
    }
}
