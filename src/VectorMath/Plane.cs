namespace MyLib.VectorMath
{
	/// <summary>
	/// The plane of points v where Normal·v + D = 0.
	/// </summary>
	public struct Plane
	{
		public Vector3 Normal;
		public float D;

		/// <summary>
		/// Normal·v + D, the signed distance of v from the plane when Normal is unit length.
		/// </summary>
		public static float Dot(Plane plane, Vector3 v)
		{
			return Vector3.Dot(plane.Normal, v) + plane.D;
		}
	}
}
