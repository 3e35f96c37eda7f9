using System;
using MyLib.VectorMath;
using D = System.Drawing;
using DI = System.Drawing.Imaging;

namespace MyLib.Pix32
{
    /// <summary>
    ///  使 System.Drawing.Bitmap 可以与 MyLib pixel format 兼容.
    /// </summary>
    public class BitmapSurface : Surface, IDisposable
    {
        D.Bitmap bitmap;
        DI.BitmapData bitmapData;

        /// <summary>
        /// 获取 BitmapSurface 关联的 Bitmap 对象.
        /// </summary>
        public D.Bitmap Bitmap
        {
            get { return bitmap; }
        }

        /// <summary>
        /// 获取 BitmapSurface 关联的 BitmapData 对象.
        /// </summary>
        public DI.BitmapData BitmapData
        {
            get { return bitmapData; }
        }

        public unsafe BitmapSurface(D.Bitmap bm, DI.BitmapData bd)
        {
            this.bitmap = bm;
            this.bitmapData = bd;
            this.Width = bd.Width;
            this.Height = bd.Height;
            // BitmapData.Stride is in bytes, while Surface stride is in pixels; 4 bytes per pixel
            // for Format32bppArgb.
            this.Stride = bd.Stride / 4;
            this.Scan0 = (Pixel*)bd.Scan0;
        }

        /// <summary>
        /// 使用特定格式锁定 Bitmap 数据. 必须在完成对 Bitmap 的操作后调用 UnlockBits()
        /// 方法, 否则会影响后续对 Bitmap 的其他操作.
        /// </summary>
        /// <param name="bm">要锁定的 Bitmap.</param>
        /// <param name="rect">Bitmap 内的矩形，用于指定要锁定的像素.</param>
        /// <param name="flags">指定 Bitmap 如何访问呈现的位图.</param>
        public static BitmapSurface LockBits(D.Bitmap bm, D.Rectangle rect, DI.ImageLockMode flags)
        {
            // Always locks as Format32bppArgb, so a bitmap in another format is converted into
            // that layout.
            var bd = bm.LockBits(rect, flags, D.Imaging.PixelFormat.Format32bppArgb);
            return new BitmapSurface(bm, bd);
        }

        /// <summary>
        /// 使用特定格式锁定整个 Bitmap 数据. 必须在完成对 Bitmap 的操作后调用 UnlockBits()
        /// 方法, 否则会影响后续对 Bitmap 的其他操作.
        /// </summary>
        /// <param name="bm">Bitmap 对象.</param>
        /// <param name="flags">指定 Bitmap 如何访问呈现的位图.</param>
        public static BitmapSurface LockBits(D.Bitmap bm, DI.ImageLockMode flags)
        {
            var bd = bm.LockBits(new D.Rectangle(0, 0, bm.Width, bm.Height), flags, D.Imaging.PixelFormat.Format32bppArgb);
            return new BitmapSurface(bm, bd);
        }

        /// <summary>
        /// 为映射至内存缓冲区的位图数据取消锁定.
        /// </summary>
        public void UnlockBits()
        {
            bitmap.UnlockBits(bitmapData);
        }

        void IDisposable.Dispose()
        {
            // Disposing unlocks the bitmap but does not dispose it; the caller still owns the
            // Bitmap.
            UnlockBits();
        }
    }

    /// <summary>
    /// 在 Bitmap 与 Surface 之间进行转换.
    /// </summary>
    public static class SurfaceDrawingInterop
    {
        /// <summary>
        /// 创建一个与 Surface 共享数据的 Bitmap 对象. 修改该对象会影响源对象.
        /// </summary>
        /// <param name="surface">源.</param>
        /// <returns>一个包装了源数据的 Bitmap 对象.</returns>
        public static D.Bitmap CreateWrapperBitmap(this Surface surface)
        {
            unsafe
            {
                // The bitmap points at the surface memory without copying it, so that memory must
                // outlive the bitmap.
                return new D.Bitmap(surface.Width, surface.Height, surface.Stride * 4,
                    D.Imaging.PixelFormat.Format32bppArgb,
                    new IntPtr(surface.Scan0));
            }
        }

        public static D.Bitmap CreateWrapperBitmapInPArgbFormat(this Surface surface)
        {
            unsafe
            {
                // Same as CreateWrapperBitmap, but GDI+ reads the pixels as premultiplied alpha.
                return new D.Bitmap(surface.Width, surface.Height, surface.Stride * 4,
                    D.Imaging.PixelFormat.Format32bppPArgb,
                    new IntPtr(surface.Scan0));
            }
        }

        /// <summary>
        /// 将内存中的 Surface 数据转换为位图。
        /// </summary>
        /// <param name="surface">要转换的 Surface。</param>
        /// <returns>转换得来的位图。</returns>
        public static D.Bitmap ToBitmap(this Surface surface)
        {
            using (var temp = CreateWrapperBitmap(surface))
            {
                // new Bitmap(Image) copies the pixels, so the result stays valid after the wrapper
                // is disposed.
                return new D.Bitmap(temp);
            }
        }

        /// <summary>
        /// 将 Color 转换为 Pixel.
        /// </summary>
        /// <param name="color">源 Color.</param>
        /// <returns>转换得来的 Pixel.</returns>
        public static Pixel ToPixel(this D.Color color)
        {
            return new Pixel(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// 将 Pixel 转换为 Color.
        /// </summary>
        /// <param name="pixel">源 Pixel.</param>
        /// <returns>转换得来的 Color。</returns>
        public static D.Color ToColor(this Pixel pixel)
        {
            return D.Color.FromArgb(pixel.A, pixel.R, pixel.G, pixel.B);
        }
    }
}
