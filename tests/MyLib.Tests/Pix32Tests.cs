/*
 * Tests the Pix32 surfaces. Most tests pin managed Pixel arrays with fixed and build Surface views
 * over them, so the assertions can read the arrays or the surface interchangeably. The tests cover
 * filling, flipping, sub-surfaces, pattern fills, masked and clipped copies and 2×2 box
 * downsampling. The rest check that BitmapSurface and the wrapper bitmaps share memory with a
 * System.Drawing Bitmap, and that resource loading hands the image to a callback.
 */
using System.Drawing;
using System.Drawing.Imaging;
using MyLib.Pix32;
using MyLib.VectorMath;
using Xunit;

namespace MyLib.Tests
{
    public unsafe class Pix32Tests
    {
        /// <summary>
        /// The constructor takes alpha, red, green, blue in that order, so all three colours are
        /// fully opaque.
        /// </summary>
        static readonly Pixel Red = new Pixel(255, 255, 0, 0);
        static readonly Pixel Blue = new Pixel(255, 0, 0, 255);
        static readonly Pixel White = new Pixel(255, 255, 255, 255);

        [Fact]
        public void SurfaceDrawsAndReadsPixels()
        {
            var pixels = new Pixel[4 * 3];
            var patternPixels = new[] { Red, Blue };
            fixed (Pixel* p = pixels, pp = patternPixels)
            {
                var s = new Surface(4, 3, 4, p);
                Assert.Equal(new RectI(0, 0, 4, 3), s.Bounds);
                Assert.Equal(new Vector2I(4, 3), s.Size);
                // A freshly allocated array is all zero, and its alpha of 0 makes the surface not
                // opaque.
                Assert.True(s.IsAllZero());
                Assert.False(s.IsOpaque());

                s.Fill(White);
                Assert.True(s.IsOpaque());
                Assert.False(s.IsAllZero());
                s.Fill(Red, new RectI(0, 0, 1, 1));
                // s[y] yields a row that is indexed by x, while s[x, y] takes x first.
                Assert.Equal(Red, s[0][0]);
                Assert.Equal(White, s[1, 0]);
                s.FlipX();
                Assert.Equal(Red, s[3, 0]);
                // After FlipX the red pixel is at (3, 0), and FlipY moves it to (3, 2). The
                // sub-surface starts at (2, 1), so its (1, 1) is that pixel.
                s.FlipY();
                Assert.Equal(Red, s.SubSurface(new RectI(2, 1, 2, 2))[1, 1]);
                Assert.Equal(White, s[3, 0]);

                // The pattern is tiled from the surface origin, so column 1 takes its column 1.
                s.PatternFill(new Surface(2, 1, 2, pp), new RectI(1, 1, 3, 1));
                Assert.Equal(new[] { White, Blue, Red, Blue }, new[] { s[0, 1], s[1, 1], s[2, 1], s[3, 1] });
            }
        }

        [Fact]
        public void CopyFromTakesMaskedAndClippedPixels()
        {
            var dstPixels = new Pixel[3 * 3];
            var srcPixels = new[] { Red, White, Blue, White, Red, White, White, White, White };
            fixed (Pixel* dp = dstPixels, sp = srcPixels)
            {
                var dst = new Surface(3, 3, 3, dp);
                var src = new Surface(3, 3, 3, sp);
                dst.CopyFrom(src);
                Assert.Equal(srcPixels, dstPixels);

                dst.Fill(Blue);
                // The mask's red channel is 255 and the others are 0, so only red comes from the
                // source. At (0, 0), Red over Blue gives alpha 255, red 255 and blue 255. At (2,
                // 0) the source red is 0, so Blue stays.
                dst.CopyFrom(src, new Pixel(0, 255, 0, 0));
                Assert.Equal(new Pixel(255, 255, 0, 255), dst[0, 0]);
                Assert.Equal(Blue, dst[2, 0]);

                // Placed one column left of the edge, the small surface shows only its column 1.
                var small = src.SubSurface(new RectI(0, 0, 2, 2));
                dst.Fill(Blue);
                // small is Red, White / White, Red. At offset (-1, 1), its column 1 (White, Red)
                // lands in dst column 0, rows 1 and 2, while dst (1, 1) stays Blue.
                dst.CopyFrom(small, new Vector2I(-1, 1));
                Assert.Equal(new[] { Blue, White, Red, Blue }, new[] { dst[0, 0], dst[0, 1], dst[0, 2], dst[1, 1] });

                // The source rectangle is clipped on its left, and the destination moves with it.
                dst.Fill(Blue);
                // Clipped to (0, 1, 1, 1), the source rectangle moves the destination from (0, 0)
                // to (1, 0), so only small's (0, 1), White, is written.
                dst.CopyFrom(small, new RectI(-1, 1, 2, 1), new Vector2I(0, 0));
                Assert.Equal(new[] { Blue, White, Blue }, new[] { dst[0, 0], dst[1, 0], dst[2, 0] });

                // Without a rectangle or offset, CopyFrom needs equal sizes; small is 2×2 and dst
                // is 3×3.
                Assert.Throws<System.ArgumentException>(() => dst.CopyFrom(small));
            }
        }

        [Fact]
        public void BoxDownToAveragesEach2x2Block()
        {
            // Row-major 4×4: the top-left block is all 0, the top-right all 100, the bottom-left
            // 10, 20, 0, 0 (30 / 4 truncates to 7) and the bottom-right 30, 42, 0, 0. Every
            // channel of a pixel gets the same value, so every channel averages alike.
            byte[] values = { 0, 0, 100, 100, 0, 0, 100, 100, 10, 20, 30, 42, 0, 0, 0, 0 };
            var pixels = new Pixel[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                pixels[i].Set(values[i], values[i], values[i], values[i]);
            }
            var halved = new Pixel[2 * 2];
            fixed (Pixel* p = pixels, h = halved)
            {
                new Surface(4, 4, 4, p).BoxDownTo(new Surface(2, 2, 2, h));
            }
            // (30 + 42) / 4 truncates to 18.
            Assert.Equal(new[] { 0, 100, 7, 18 }, System.Array.ConvertAll(halved, x => (int)x.R));
            Assert.Equal(new Pixel(18, 18, 18, 18), halved[3]);
        }

        [Fact]
        public void BitmapSurfaceSharesPixelsWithTheBitmap()
        {
            using (var bm = new Bitmap(2, 2, PixelFormat.Format32bppArgb))
            {
                // The whole-bitmap lock is released explicitly with UnlockBits; the partial lock
                // below is released by its using block.
                var whole = BitmapSurface.LockBits(bm, ImageLockMode.ReadWrite);
                whole.Fill(Color.Red.ToPixel());
                whole.UnlockBits();
                // libgdiplus mishandles a locked rectangle away from the origin, so this one starts there.
                using (var part = BitmapSurface.LockBits(bm, new Rectangle(0, 0, 1, 1), ImageLockMode.ReadWrite))
                {
                    Assert.Equal(Red, part[0, 0]);
                    part.Fill(Blue);
                }
                // Only the one locked pixel turned blue; (1, 0) keeps the red written through the
                // first lock.
                Assert.Equal(Color.Blue.ToArgb(), bm.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bm.GetPixel(1, 0).ToArgb());
            }
        }

        [Fact]
        public void WrapperBitmapsShareTheSurfaceAndToBitmapCopiesIt()
        {
            // The first pixel has alpha 128 and red 128, which is half-transparent full red when
            // read as premultiplied.
            var pixels = new[] { new Pixel(128, 128, 0, 0), Red };
            fixed (Pixel* p = pixels)
            {
                var s = new Surface(2, 1, 2, p);
                using (var copy = s.ToBitmap())
                using (var wrapper = s.CreateWrapperBitmap())
                using (var premultiplied = s.CreateWrapperBitmapInPArgbFormat())
                {
                    // Read through the premultiplied wrapper, red 128 at alpha 128 comes back
                    // unpremultiplied as red 255.
                    Assert.Equal(Color.FromArgb(128, 255, 0, 0).ToArgb(), premultiplied.GetPixel(0, 0).ToArgb());
                    wrapper.SetPixel(1, 0, Color.Blue);
                    // The wrapper writes into the same memory as the surface, whereas the bitmap
                    // from ToBitmap was copied before the change and keeps Red.
                    Assert.Equal(Color.Blue.ToArgb(), s[1, 0].ToColor().ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(1, 0).ToArgb());
                }
            }
        }

        [Fact]
        public void FromResourceHandsTheImageToTheCallback()
        {
            // The surface exists only during the callback, so its pixels are copied out into these
            // locals for checking afterwards.
            Pixel topLeft = default(Pixel), bottomRight = default(Pixel);
            SurfaceLoader.FromResource(typeof(Pix32Tests).Assembly, "pixels.png", s =>
            {
                Assert.Equal(new Vector2I(2, 2), s.Size);
                topLeft = s[0, 0];
                bottomRight = s[1, 1];
            });
            Assert.Equal(Red, topLeft);
            Assert.Equal(White, bottomRight);
        }
    }
}
