using System.Runtime.InteropServices;

namespace MyLib.Pix32
{
    /// <summary>
    /// A 32-bit pixel laid out B, G, R, A in memory, as in System.Drawing's Format32bppArgb.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Pixel
    {
        public byte B;
        public byte G;
        public byte R;
        public byte A;

        public Pixel(byte a, byte r, byte g, byte b)
        {
            A = a; R = r; G = g; B = b;
        }

        /// <summary>
        /// The packed value (A &lt;&lt; 24) | (R &lt;&lt; 16) | (G &lt;&lt; 8) | B.
        /// </summary>
        public int Argb
        {
            get { return (A << 24) | (R << 16) | (G << 8) | B; }
        }

        public void Set(int a, int r, int g, int b)
        {
            A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b;
        }
    }
}
