using System;

namespace MyLib.VectorMath
{
	public struct Ray
	{
		/// <summary>
		/// The ray's origin.
		/// </summary>
		public Vector3 Origin;
		/// <summary>
		/// The ray's direction.
		/// </summary>
		public Vector3 Direction;

		/// <summary>
		/// Construct a ray from an origin and direction.
		/// </summary>
		/// <param name="org">Origin.</param>
		/// <param name="dir">Direction.</param>
		public Ray(Vector3 org, Vector3 dir) 
		{
			Origin = org; Direction = dir; 
		}

		/// <summary>
		/// Check if a ray has elapsed through a bounding box.
		/// </summary>
		/// <param name="box">The bounding box.</param>
		/// <returns>A value that indicates if this ray has intersected the bounding box.</returns>
		public bool Intersects(Box3 box)
		{
			float d;
			return Intersects(box, out d);
		}
		/// <summary>
		/// Check if a ray has elapsed through a bounding box and return the distance from the ray's origin of intersection (through a value).
		/// </summary>
		/// <param name="box">The bounding box.</param>
		/// <param name="dist">The collision distance.</param>
		/// <returns>A value that indicates if this ray has intersected the bounding box.</returns>
		public bool Intersects(Box3 box, out float dist)
		{
			// Per-axis slab test: dist tracks the latest entry and max_dist the earliest exit.
			// Starting dist at 0 means a box behind the origin is missed, and an origin inside the
			// box reports 0.
			const float epsilon = 0.000001f;
			dist = 0.0f;
			float max_dist = float.MaxValue;

			// check x slap.
			if (Math.Abs(Direction.X) < epsilon)
			{
				if (Origin.X < box.Min.X || Origin.X > box.Max.X)
					return false;
			}
			else
			{
				float d1 = (box.Min.X - Origin.X) / Direction.X;
				float d2 = (box.Max.X - Origin.X) / Direction.X;
				// With a negative direction component the Max plane is hit first; swapping keeps
				// d1 as entry and d2 as exit.
				if (d1 > d2)
				{
					float _tmp = d1; d1 = d2; d2 = _tmp;
				}
				dist = Math.Max(d1, dist);
				max_dist = Math.Min(d2, max_dist);
				// Once the latest entry passes the earliest exit, the slab intervals no longer
				// overlap and there is no hit.
				if (dist > max_dist) return false;
			}

			// check y slap.
			if (Math.Abs(Direction.Y) < epsilon)
			{
				if (Origin.Y < box.Min.Y || Origin.Y > box.Max.Y)
					return false;
			}
			else
			{
				float d1 = (box.Min.Y - Origin.Y) / Direction.Y;
				float d2 = (box.Max.Y - Origin.Y) / Direction.Y;
				if (d1 > d2)
				{
					float _tmp = d1; d1 = d2; d2 = _tmp;
				}
				dist = Math.Max(d1, dist);
				max_dist = Math.Min(d2, max_dist);
				if (dist > max_dist) return false;
			}

			// check z slap.
			if (Math.Abs(Direction.Z) < epsilon)
			{
				if (Origin.Z < box.Min.Z || Origin.Z > box.Max.Z)
					return false;
			}
			else
			{
				float d1 = (box.Min.Z - Origin.Z) / Direction.Z;
				float d2 = (box.Max.Z - Origin.Z) / Direction.Z;
				if (d1 > d2)
				{
					float _tmp = d1; d1 = d2; d2 = _tmp;
				}
				dist = Math.Max(d1, dist);
				max_dist = Math.Min(d2, max_dist);
				if (dist > max_dist) return false;
			}
			return true;
		}

		/// <summary>
		/// Does the ray intersect with with a bounding box.
		/// </summary>
		/// <param name="box">The bounding box.</param>
		/// <param name="dist">The distance of intersection or 0.</param>
		/// <returns>A value that indicates whether the ray intersects the box.</returns>
		public bool Intersects(Box3 box, Matrix boxAffineTransform, out float dist)
		{
			Matrix inv = Matrix.Invert(boxAffineTransform);

			Ray localRay;
			localRay.Origin = inv.Transform(Origin);
			localRay.Direction = inv.TransformNormal(Direction);
			// Normalizing keeps the local distance in box-space units, so scaling the direction by
			// it below gives the local hit offset.
			localRay.Direction.Normalize();

			if (localRay.Intersects(box, out dist))
			{
				localRay.Direction *= dist;
				// The local offset is mapped back through the transform so dist is measured in the
				// caller's space. For example, a uniform scale of 2 turns a local distance of 3
				// into 6.
				localRay.Direction = boxAffineTransform.TransformNormal(localRay.Direction);
				dist = localRay.Direction.Length();
				return true;
			}

			return false;
		}

		public bool Intersects(Sphere sphere)
		{
			Vector3 toCenter = sphere.Center - Origin;
			// Projects the centre offset onto the direction; this assumes Direction is unit
			// length. Because the projection may be negative, spheres behind the origin still
			// count as hit.
			Vector3 projection = Direction * Vector3.Dot(toCenter, Direction);

			float distSq = (toCenter - projection).LengthSquared();
			float radiusSq = sphere.Radius * sphere.Radius;

			return (distSq <= radiusSq);
		}

		public bool Intersects(Sphere sphere, out float dist)
		{
			Vector3 toCenter = sphere.Center - Origin;
			float tca = Vector3.Dot(toCenter, Direction);
			Vector3 projection = Direction * tca;

			float distSq = (toCenter - projection).LengthSquared();
			float radiusSq = sphere.Radius * sphere.Radius;

			if (distSq <= radiusSq)
			{
				// tca is the distance to the closest approach, and subtracting the half-chord
				// gives the near surface. For example, tca 5, radius² 4, distSq 0 gives 5 - 2 = 3.
				// The result is negative when the origin is inside.
				dist = tca - (float)Math.Sqrt(radiusSq - distSq);
				return true;
			}
			else
			{
				dist = 0;
				return false;
			}
		}


		public bool Intersects(Plane plane, out float dist)
		{
			float dot = Vector3.Dot(plane.Normal, Direction);
			// A direction parallel to the plane makes dot zero, which gives NaN or infinity, and
			// both are rejected below.
			dist = -Plane.Dot(plane, Origin) / dot;

			if (dist < 0.0f || float.IsNaN(dist) || float.IsInfinity(dist))
				return false;

			return true;
		}


		public bool IntersectsTriangle(ref Vector3 v0, ref Vector3 v1, ref Vector3 v2, out float distance)
		{
			// Compute the offset origin, edges, and normal.
			distance = 0.0f;
			Vector3 edge1;
			Vector3.Subtract(ref v1, ref v0, out edge1);
			Vector3 edge2;
			Vector3.Subtract(ref v2, ref v0, out edge2);
			Vector3 normal;
			Vector3.Cross(ref edge1, ref edge2, out normal);

			float rayDotNormal;
			// Degenerate triangles with collinear or coincident vertices have no normal and
			// are rejected.
			if (normal.X == 0 && normal.Y == 0 && normal.Z == 0)
				return false;

			Vector3 diff;
			Vector3.Subtract(ref Origin, ref v0, out diff);

			float qdotN;
			Vector3.Dot(ref normal, ref diff, out qdotN);
			qdotN = -qdotN;

			Vector3.Dot(ref normal, ref Direction, out rayDotNormal);

			// Only a ray travelling against the normal, winding v0, v1, v2, can hit. Back faces
			// and grazing rays are culled.
			if (rayDotNormal > -0.000001)
				return false;

			// Distance to plane, < 0 means no intersection.
			float t = qdotN / rayDotNormal;

			if (t < 0)
				return false;

			// Vector Q + tD.
			Vector3 Q;
			Q.X = Origin.X + Direction.X * t;
			Q.Y = Origin.Y + Direction.Y * t;
			Q.Z = Origin.Z + Direction.Z * t;

			float e1SqrLength;
			Vector3.Dot(ref edge1, ref edge1, out e1SqrLength);
			float e1DotE2;
			Vector3.Dot(ref edge1, ref edge2, out e1DotE2);
			float e2SqrLength;
			Vector3.Dot(ref edge2, ref edge2, out e2SqrLength);

			// Compute the barycentric coordinates of the closest point that meets the projection
			Vector3 diff2;
			Vector3.Subtract(ref Q, ref v0, out diff2);
			float diff2DotE1;
			Vector3.Dot(ref diff2, ref edge1, out diff2DotE1);
			float diff2DotE2;
			Vector3.Dot(ref diff2, ref edge2, out diff2DotE2);

			// Solves the 2x2 system for Q - v0 = b1*edge1 + b2*edge2. The denominator is zero only
			// for a degenerate triangle, which is already excluded above.
			float denominator = e1DotE2 * e1DotE2 - e1SqrLength * e2SqrLength;

			float b1 = (e1DotE2 * diff2DotE2 - e2SqrLength * diff2DotE1) / denominator;
			if (b1 < 0 || b1 > 1)
				return false;
			
			float b2 = (e1DotE2 * diff2DotE1 - e1SqrLength * diff2DotE2) / denominator;
			// Q lies inside when b1 ≥ 0, b2 ≥ 0 and b1 + b2 ≤ 1.
			if (b2 < 0 || b1 + b2 > 1)
				return false;

			// Point is on Ray.
			distance = t;

			return true;
		}

		public static Ray Transform(Ray ray, Matrix transform)
		{
			Ray result;
			Ray.Transform(ref ray, ref transform, out result);
			return result;
		}

		public static void Transform(ref Ray ray, ref Matrix transform, out Ray resultRay)
		{
			resultRay = new Ray();
			transform.Transform(ref ray.Origin, out resultRay.Origin);
			// The direction is transformed without translation and is not renormalized, so a
			// scaling matrix changes its length.
			transform.TransformNormal(ref ray.Direction, out resultRay.Direction);
		}

		/// <summary>
		/// Transforms the segment's end point rather than the direction so that resultLen reports
		/// the segment length in the new space. A zero len or a collapsing transform gives
		/// resultLen 0 and a non-finite direction.
		/// </summary>
		public static void Transform(ref Ray ray, float len, ref Matrix transform, out Ray resultRay, out float resultLen)
		{
			Vector3 end = ray.Origin + ray.Direction * len;

			transform.Transform(ref ray.Origin, out resultRay.Origin);
			transform.Transform(ref end, out end);

			resultRay.Direction = end - resultRay.Origin;
			resultLen = resultRay.Direction.Length();
			resultRay.Direction = resultRay.Direction * (1.0f / resultLen);
		}
	}
}
