/*
 * A three-component float vector with component-wise add and subtract, scaling by a float, length,
 * dot and cross products and distance. Length and Distance build on LengthSquared. The ref/out
 * overloads wrap the by-value operations.
 */
using System;

namespace MyLib.VectorMath
{
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x; Y = y; Z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static Vector3 operator *(Vector3 v, float s)
		{
			return new Vector3(v.X * s, v.Y * s, v.Z * s);
		}

		public float Length()
		{
			return (float)Math.Sqrt(LengthSquared());
		}

		public float LengthSquared()
		{
			return X * X + Y * Y + Z * Z;
		}

		/// <summary>
		/// Scales this vector to unit length, in place.
		/// </summary>
		public void Normalize()
		{
			// A zero-length vector makes the factor infinite, so every component becomes NaN.
			this = this * (1.0f / Length());
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}

		public static void Dot(ref Vector3 a, ref Vector3 b, out float result)
		{
			result = Dot(a, b);
		}

		public static void Subtract(ref Vector3 a, ref Vector3 b, out Vector3 result)
		{
			result = a - b;
		}

		public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result)
		{
			// For a = (1, 0, 0) and b = (0, 1, 0) this gives (0, 0, 1).
			result = new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).Length();
		}
	}
}
