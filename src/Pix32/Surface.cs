/*
 * Views a block of 32-bit pixels through a raw pointer, a row pitch and a size, and edits or
 * copies pixels in place without owning the memory. SubSurface makes a smaller view over the same
 * memory with the parent's Stride. The fill and copy methods lean on it to confine work to a
 * rectangle. Most loops fetch a row with this[row] and walk it by pointer, so Stride, not Width,
 * decides where each row starts. Few methods check bounds, so rectangles and pattern sizes must
 * stay within the memory.
 */
using System.Runtime.CompilerServices;
using MyLib.VectorMath;
using System;

namespace MyLib.Pix32
{
	public unsafe class Surface
	{
		/// <summary>
		/// Width of the surface in pixels.
		/// </summary>
		public int Width;
		/// <summary>
		/// Height of the surface in pixels.
		/// </summary>
		public int Height;
		/// <summary>
		/// Number of pixels between successive scan lines(rows).
		/// </summary>
		public int Stride;
		/// <summary>
		/// Address of the first pixel of the first scan line. Other rows are aligned to pixel[y*Stride] form
		/// this address.
		/// </summary>
		public Pixel* Scan0;

        /// <summary>
        /// Returns the row start with no range check; with Stride 8, row 3 begins 24 pixels past
        /// Scan0.
        /// </summary>
        public Pixel* this[int row]
        {
            get { return Scan0 + row * Stride; }
        }

        /// <summary>
        /// Indexes x first, then y, with no check; an x beyond Width reads into the row's padding
        /// or the next row.
        /// </summary>
        public Pixel this[int x, int y]
        {
            get { return Scan0[y * Stride + x]; }
        }

        /// <summary>
        /// 获得 Surface 的矩形边界。
        /// </summary>
        public RectI Bounds
        {
            get { return new RectI(0, 0, Width, Height); }
        }

        /// <summary>
        /// 获得 Surface 的宽度和高度。
        /// </summary>
        public Vector2I Size
        {
            get { return new Vector2I(Width, Height); }
        }

        /// <summary>
        /// Leaves every field zero for derived classes, which must set Scan0 and the sizes
        /// themselves.
        /// </summary>
        protected Surface()
        {
        }

        public Surface(int w, int h, int stride, Pixel* scan0)
        {
            this.Width = w;
            this.Height = h;
            this.Stride = stride;
            this.Scan0 = scan0;
        }

        public Surface(int w, int h, int stride, IntPtr scan0)
        {
            this.Width = w;
            this.Height = h;
            this.Stride = stride;
            this.Scan0 = (Pixel*)scan0;
        }

        /// <summary>
        /// 创建当前surface的子部分视图.
        /// </summary>
        /// <param name="rect">需要创建视图的矩形区域.</param>
        /// <returns>一个表示原始 Surface 一部分的新 Surface 对象.</returns>
        public Surface SubSurface(RectI rect)
        {
            // The view keeps the parent Stride and starts at rect's top-left: rect (2,1,3,3) on
            // Stride 10 starts 12 pixels in. rect is not clipped to Bounds.
            return new Surface(rect.Width, rect.Height, Stride, Scan0 + (rect.Y * Stride + rect.X));
        }

        public void Fill(Pixel pixel)
        {
            // Writes Width pixels per row; any padding between Width and Stride is left untouched.
            for (int y = 0; y < Height; ++y)
            {
                var p = this[y];
                for (int x = 0; x < Width; ++x)
                {
                    *p++ = pixel;
                }
            }
        }

        /// <summary>
        /// 用指定的像素填充 Surface 的矩形区域。
        /// </summary>
        /// <param name="pixel">用来填充的颜色。</param>
        /// <param name="rect">要绘制的区域。</param>
        public void Fill(Pixel pixel, RectI rect)
        {
            // No clipping happens, so rect must lie inside the surface.
            this.SubSurface(rect).Fill(pixel);
        }

        /// <summary>
        /// 用指定的 pattern 填充指定的矩形区域。
        /// </summary>
        /// <param name="pattern">填充图案，从源 pattern 的左上角开始。</param>
        /// <param name="rect">指定要填充的区域。</param>
        public void PatternFill(Surface pattern, RectI rect)
        {
            // The pattern is tiled from this surface's origin, not rect's corner. Pixel (x,y)
            // takes pattern pixel (x mod Width, y mod Height), so a 4-wide pattern filling from
            // x=5 starts with its column 1.
            for (int y = rect.Y, bottom = rect.Bottom; y < bottom; ++y)
            {
                var inLine = pattern[y % pattern.Height];
                var ptr = this[y];
                for (int x = rect.X, right = rect.Right; x < right; ++x)
                {
                    ptr[x] = inLine[x % pattern.Width];
                }
            }
        }

        /// <summary>
        /// Copy from another surface.
        /// </summary>
        public void CopyFrom(Surface src)
        {
            // Both surfaces are walked with this surface's Width and Height, so their sizes must
            // match.
            SurfaceHelper.CheckSameSize(this, src);
            for (int y = 0; y < Height; ++y)
            {
                Pixel* pSrc = src[y];
                Pixel* pDst = this[y];
                for (int x = 0; x < Width; ++x)
                {
                    *pDst++ = *pSrc++;
                }
            }
        }

        /// <summary>
        /// Copy from another surface with a mask.
        /// </summary>
        /// <param name="mask">对每个像素, dst[x][y] := (dst[x][y] & ~mask)| (src[x][y] & mask).</param>
        public void CopyFrom(Surface src, Pixel mask)
        {
            SurfaceHelper.CheckSameSize(this, src);
            // Works on the packed 32-bit value: set mask bits come from src and clear bits keep
            // dst. With cmask 0x00FF00FF, src 0x11223344 and dst 0xAABBCCDD give 0xAA22CC44.
            int cmask = mask.Argb;
            for (int y = 0; y < Height; ++y)
            {
                Pixel* pSrc = src[y];
                Pixel* pDst = this[y];
                for (int x = 0; x < Width; ++x)
                {
                    *(int*)pDst = (*(int*)pSrc & cmask) | (*(int*)pDst & ~cmask);
                    ++pDst;
                    ++pSrc;
                }
            }
        }

        /// <summary>
        /// Copy a small Surface to current Surface at specified location.
        /// </summary>
        /// <param name="location">指定小图表面在目标表面中的偏移量.</param>
        public void CopyFrom(Surface s, Vector2I location)
        {
            // Clips the placed rectangle to this surface, then starts the source at the part cut
            // off on the left or top. A 10x10 s at (-3,2) on a 20x20 surface copies the 7x10
            // region at s(3,0) to (0,2).
            RectI dst = new RectI(location.X, location.Y, s.Width, s.Height);
            dst.Intersect(Bounds);
            if (dst.Width <= 0 || dst.Height <= 0)
            {
                return;
            }
            RectI src = new RectI(Math.Max(-location.X, 0), Math.Max(-location.Y, 0), dst.Width, dst.Height);
            this.SubSurface(dst).CopyFrom(s.SubSurface(src));
        }

        public void CopyFrom(Surface s, RectI srcRect, Vector2I dstLocation)
        {
            // Clips srcRect to s, then moves the destination by what the clip trimmed from the
            // left or top, so the kept pixels land where they would have unclipped. With srcRect
            // (-2,0,5,5) and dstLocation (10,10), copying starts at (12,10). The result then goes
            // through the clipping overload.
            var intersected = RectI.Intersect(srcRect, s.Bounds);
            if (intersected.Width <= 0 || intersected.Height <= 0)
            {
                return;
            }
            dstLocation.X += intersected.X - srcRect.X;
            dstLocation.Y += intersected.Y - srcRect.Y;
            CopyFrom(s.SubSurface(intersected), dstLocation);
        }

        /// <summary>
        /// 将当前 Surface 缩小 2 倍，并写入指定的 Surface。
        /// </summary>
        /// <param name="s">接收缩小结果的 Surface。</param>
        public void BoxDownTo(Surface s)
        {
            // Each output pixel averages a 2x2 source block per channel with truncating division:
            // 255, 255, 255 and 254 give 254. The loop size comes from s, so this surface must be
            // at least twice s's width and height; nothing checks that.
            Pixel* src = this.Scan0;
            Pixel* dst = s.Scan0;
            for (int y = 0; y < s.Height; ++y)
            {
                for (int x = 0; x < s.Width; ++x)
                {
                    var inPixel = src[2 * x];
                    var rightPixel = src[2 * x + 1];
                    var downPixel = src[2 * x + this.Stride];
                    var rdPixel = src[2 * x + this.Stride + 1];
                    dst[x].Set((inPixel.A + rightPixel.A + downPixel.A + rdPixel.A) / 4,
                                  (inPixel.R + rightPixel.R + downPixel.R + rdPixel.R) / 4,
                                  (inPixel.G + rightPixel.G + downPixel.G + rdPixel.G) / 4,
                                  (inPixel.B + rightPixel.B + downPixel.B + rdPixel.B) / 4);
                }
                // Advance 2 lines.
                src += 2 * this.Stride;
                // dst moves down one row using s's own Stride, which can differ from this
                // surface's.
                dst += s.Stride;
            }
        }

        /// <summary>
        /// 遍历 Surface 的每一个像素，如果透明度(alpha)不是 255，就立即返回 false; 如果全部经过并且透明度都是 255,则返回 true.
        /// </summary>
        public bool IsOpaque()
        {
            for (int y = 0; y < Height; ++y)
            {
                Pixel* line = this[y];
                for (int x = 0; x < Width; ++x)
                {
                    if (line->A != 255)
                    {
                        return false;
                    }
                    ++line;
                }
            }
            return true;
        }

        /// <summary>
        /// 遍历 Surface 的每一个像素，如果任意像素不是 0，就立即返回 false; 如果全部经过并且每个像素都是 0,则返回 true.
        /// </summary>
        public bool IsAllZero()
        {
            for (int y = 0; y < Height; ++y)
            {
                Pixel* line = this[y];
                for (int x = 0; x < Width; ++x)
                {
                    // Compares the packed 32-bit value, so every byte of the pixel, alpha
                    // included, must be zero.
                    if (*(int*)line != 0)
                    {
                        return false;
                    }
                    ++line;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors each row in place by swapping from both ends; with an odd Width the middle
        /// column stays.
        /// </summary>
        public void FlipX()
        {
            Pixel temp;
            for (int y = 0; y < Height; ++y)
            {
                var p = this[y];
                for (int x = 0, len = Width / 2; x < len; ++x)
                {
                    temp = p[x];
                    p[x] = p[Width - 1 - x];
                    p[Width - 1 - x] = temp;
                }
            }
        }

        /// <summary>
        /// Swaps whole rows, top with bottom; the middle row of an odd Height stays put.
        /// </summary>
        public void FlipY()
        {
            Pixel temp;
            for (int y = 0, len = Height / 2; y < len; ++y)
            {
                var p1 = this[y];
                var p2 = this[Height - 1 - y];
                for (int x = 0; x < Width; ++x)
                {
                    temp = p1[x];
                    p1[x] = p2[x];
                    p2[x] = temp;
                }
            }
        }
    }
}
