/*
 * Holds a pair of float components, X and Y, with no operations.
 */
namespace MyLib.VectorMath
{
	public struct Vector2
	{
		public float X;
		public float Y;
	}
}
