/*
 * Holds four float components, X, Y, Z and W, with no operations.
 */
namespace MyLib.VectorMath
{
	public struct Quaternion
	{
		public float X;
		public float Y;
		public float Z;
		public float W;
	}
}
