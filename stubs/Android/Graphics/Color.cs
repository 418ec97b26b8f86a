/* Stand-in for Mono.Android's Android.Graphics.Color: an ARGB colour. */
namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }

        public static Color White
        {
            get { return new Color(255, 255, 255); }
        }

        public static Color Black
        {
            get { return new Color(0, 0, 0); }
        }
    }
}
