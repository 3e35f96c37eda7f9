using System;

namespace MyLib.VectorMath
{
	public struct Sphere
	{
		public Vector3 Center;
		public float Radius;

		public static readonly Sphere Empty = new Sphere();

		public Sphere(Vector3 center, float radius)
		{
			this.Center = center;
			this.Radius = radius;
		}

		public static Sphere FromBox(Box3 box)
		{
			// The radius is the half-diagonal, so the sphere encloses every corner of the box, not
			// just the face centres.
			return new Sphere()
			{
				Center = box.GetCenter(),
				Radius = box.GetExtents().Length()
			};
		}

		/// <summary>
		/// ±¸°¡ ÀÌ ÇÑÁ¡À» Æ÷ÇÔÇÏ´ÂÁö ¿©ºÎ¸¦ ¾Ë·ÁÁØ´Ù.
		/// </summary>
		/// <param name="point">ÇÑÁ¡</param>
		/// <returns>True/False.</returns>
		public bool Contains(Vector3 point)
		{
			return (Center - point).LengthSquared() <= Radius * Radius;
		}

		/// <summary>
		/// ±¸°¡ ÀÌ ½ºÇÇ¾îÀÇ ¸ñ¼ûÀ» Æ÷ÇÔÇÏ´ÂÁö ¿©ºÎ¸¦ ¾Ë·ÁÁØ´Ù.
		/// </summary>
		/// <param name="s">±¸</param>
		/// <returns>True/False.</returns>
		public bool Contains(Sphere s)
		{
			// Containment holds when s is no larger and the centre distance is at most the radius
			// difference.
			return s.Radius <= Radius && (Center - s.Center).LengthSquared() <= (Radius - s.Radius) * (Radius - s.Radius);
		}

		/// <summary>
		/// ±¸°¡ ¼­·Î °ãÃÄ³ª´ÂÁö ¿©ºÎ¸¦ ¾Ë·ÁÁØ´Ù.
		/// </summary>
		/// <param name="s">±¸</param>
		/// <returns>True/False.</returns>
		public bool IntersectsWith(Sphere s)
		{
			return (Center - s.Center).LengthSquared() <= (Radius + s.Radius) * (Radius + s.Radius);
		}

		/// <summary>
		/// ±¸°¡ ¹Ú½º¿Í °ãÃÄ³ª´ÂÁö ¿©ºÎ¸¦ ¾Ë·ÁÁØ´Ù.
		/// </summary>
		/// <param name="b">¹Ú½º</param>
		/// <returns>True/False.</returns>
		public bool IntersectsWith(Box3 b)
		{
			// The box is grown by the radius on every axis, so near the corners a sphere can count
			// as overlapping when it does not.
			b.Min.X -= Radius; b.Min.Y -= Radius; b.Min.Z -= Radius;
			b.Max.X += Radius; b.Max.Y += Radius; b.Max.Z += Radius;
			return b.Contains(this.Center);
		}

		/// <summary>
		/// ±¸¸¦ ¹ÐÀý ¿î¿µÇÑ´Ù.
		/// </summary>
		/// <param name="sphere">±¸</param>
		/// <param name="m">¹ÐÀý Çà·Ä</param>
		/// <returns>¹ÐÀý¿î¿µµÈ ±¸</returns>
		public static Sphere Transform(Sphere sphere, Matrix m)
		{
			Sphere newSphere;

			newSphere = new Sphere();
			newSphere.Center = m.Transform(sphere.Center);

			// The radius is measured along the transformed X axis only, so non-uniform scale is
			// not accounted for in the other axes.
			Vector3 edge = sphere.Center + new Vector3(sphere.Radius, 0, 0);
			Vector3 newEdge = m.Transform(edge);

			newSphere.Radius = Vector3.Distance(newSphere.Center, newEdge);

			return newSphere;
		}

		/// <summary>
		/// ÇöÀç ±¸¿Í ÀÌ ±¸¸¦ ÇÕÄÑ ¼º±êÇÑ´Ù.
		/// </summary>
		/// <param name="sphere">ÀÌ±¸</param>
		public void Union(Sphere sphere)
		{
			Vector3 d = sphere.Center - this.Center;

			float len = d.Length();
			// If the spheres touch or overlap, one may already enclose the other, and no new
			// sphere is needed.
			if (len <= this.Radius + sphere.Radius)
			{
				if (len + sphere.Radius <= this.Radius)
					return;
				if (len + this.Radius <= sphere.Radius)
				{
					this = sphere;
					return;
				}
			}

			// The enclosing diameter spans both far surfaces. Coincident centres with equal radii
			// return early, but other coincident centres would make len zero here.
			float newRadius = (len + this.Radius + sphere.Radius) * 0.5f;
			d *= (1.0f / len);
			Vector3 newCenter = d * (newRadius - this.Radius) + this.Center;

			this.Radius = newRadius;
			this.Center = newCenter;
		}
	}
}
