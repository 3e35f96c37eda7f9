/*
 * Holds an integer pair, X and Y, set together by the constructor.
 */
namespace MyLib.VectorMath
{
	public struct Vector2I
	{
		public int X;
		public int Y;

		public Vector2I(int x, int y)
		{
			X = x; Y = y;
		}
	}
}
