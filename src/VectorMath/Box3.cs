namespace MyLib.VectorMath
{
	/// <summary>
	/// An axis-aligned box from Min to Max.
	/// </summary>
	public struct Box3
	{
		public Vector3 Min;
		public Vector3 Max;

		public Vector3 GetCenter()
		{
			return (Min + Max) * 0.5f;
		}

		/// <summary>
		/// Half the size of the box on each axis.
		/// </summary>
		public Vector3 GetExtents()
		{
			return (Max - Min) * 0.5f;
		}

		/// <summary>
		/// Tells whether the point lies inside the box, edges included.
		/// </summary>
		public bool Contains(Vector3 v)
		{
			return v.X >= Min.X && v.X <= Max.X && v.Y >= Min.Y && v.Y <= Max.Y && v.Z >= Min.Z && v.Z <= Max.Z;
		}
	}
}
