using System;

namespace MyLib.VectorMath
{
	public struct RectI
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public RectI(int x, int y, int width, int height)
		{
			X = x; Y = y; Width = width; Height = height;
		}

		public int Right
		{
			get { return X + Width; }
		}

		public int Bottom
		{
			get { return Y + Height; }
		}

		/// <summary>
		/// Makes this rectangle its overlap with r.
		/// </summary>
		public void Intersect(RectI r)
		{
			this = Intersect(this, r);
		}

		/// <summary>
		/// The overlap of a and b; where there is none, Width or Height is 0 or less.
		/// </summary>
		public static RectI Intersect(RectI a, RectI b)
		{
			int x = Math.Max(a.X, b.X);
			int y = Math.Max(a.Y, b.Y);
			return new RectI(x, y, Math.Min(a.Right, b.Right) - x, Math.Min(a.Bottom, b.Bottom) - y);
		}
	}
}
