namespace MyLib.VectorMath
{
	/// <summary>
	/// A 4×4 matrix for row vectors (v × M), with the translation in M41, M42 and M43.
	/// </summary>
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		/// <summary>
		/// Transforms a point, translation included.
		/// </summary>
		public Vector3 Transform(Vector3 v)
		{
			return TransformNormal(v) + new Vector3(M41, M42, M43);
		}

		public void Transform(ref Vector3 v, out Vector3 result)
		{
			result = Transform(v);
		}

		/// <summary>
		/// Transforms a direction, without translation.
		/// </summary>
		public Vector3 TransformNormal(Vector3 v)
		{
			return new Vector3(
				v.X * M11 + v.Y * M21 + v.Z * M31,
				v.X * M12 + v.Y * M22 + v.Z * M32,
				v.X * M13 + v.Y * M23 + v.Z * M33);
		}

		public void TransformNormal(ref Vector3 v, out Vector3 result)
		{
			result = TransformNormal(v);
		}

		/// <summary>
		/// Inverts an affine transform: the upper 3×3 part is inverted and the translation undone.
		/// </summary>
		public static Matrix Invert(Matrix m)
		{
			float c11 = m.M22 * m.M33 - m.M23 * m.M32;
			float c12 = m.M13 * m.M32 - m.M12 * m.M33;
			float c13 = m.M12 * m.M23 - m.M13 * m.M22;
			float invDet = 1.0f / (m.M11 * c11 + m.M21 * c12 + m.M31 * c13);

			Matrix r = new Matrix();
			r.M11 = c11 * invDet;
			r.M12 = c12 * invDet;
			r.M13 = c13 * invDet;
			r.M21 = (m.M23 * m.M31 - m.M21 * m.M33) * invDet;
			r.M22 = (m.M11 * m.M33 - m.M13 * m.M31) * invDet;
			r.M23 = (m.M13 * m.M21 - m.M11 * m.M23) * invDet;
			r.M31 = (m.M21 * m.M32 - m.M22 * m.M31) * invDet;
			r.M32 = (m.M12 * m.M31 - m.M11 * m.M32) * invDet;
			r.M33 = (m.M11 * m.M22 - m.M12 * m.M21) * invDet;
			Vector3 t = r.TransformNormal(new Vector3(m.M41, m.M42, m.M43));
			r.M41 = -t.X;
			r.M42 = -t.Y;
			r.M43 = -t.Z;
			r.M44 = 1;
			return r;
		}
	}
}
