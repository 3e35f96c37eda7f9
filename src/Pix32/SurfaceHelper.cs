using System;

namespace MyLib.Pix32
{
    static class SurfaceHelper
    {
        /// <summary>
        /// Throws ArgumentException when the two surfaces differ in width or height.
        /// </summary>
        public static void CheckSameSize(Surface a, Surface b)
        {
            if (a.Width != b.Width || a.Height != b.Height)
            {
                throw new ArgumentException("The surfaces differ in size.");
            }
        }
    }
}
