/*
 * Decodes an embedded resource image, locks it read-only as 32-bit ARGB and passes that surface to
 * receive. The surface is unlocked and the bitmap disposed once receive returns.
 */
using System;
using System.Reflection;

namespace MyLib.Pix32
{
    public static class SurfaceLoader
    {
        public static void FromResource(Assembly assembly, string resName, Action<Surface> receive)
        {
            using (var bm = new System.Drawing.Bitmap(assembly.GetManifestResourceStream(resName)))
            {
                using (var bs = BitmapSurface.LockBits(bm, System.Drawing.Imaging.ImageLockMode.ReadOnly))
                {
                    receive(bs);
                }
            }
        }
    }
}
