/*
 * Tests the ray, sphere and transform code in VectorMath. A fixed ray from the origin along +z is
 * cast at boxes, spheres, planes and triangles, checking both hits with their distances and
 * misses. ScaleAndMove builds a uniform scale-plus-translation matrix for the transform tests, and
 * AssertNear compares vectors within a small tolerance. The last tests cover sphere containment,
 * overlap, construction from boxes and transforms, and unions.
 */
using System;
using MyLib.VectorMath;
using Xunit;

namespace MyLib.Tests
{
    public class VectorMathTests
    {
        static readonly Ray Forward = new Ray(new Vector3(0, 0, 0), new Vector3(0, 0, 1));

        static Matrix ScaleAndMove(float scale, Vector3 move)
        {
            // Row-vector convention: the scale goes on the diagonal and the move in M41–M43, with
            // M44 = 1.
            return new Matrix { M11 = scale, M22 = scale, M33 = scale, M44 = 1, M41 = move.X, M42 = move.Y, M43 = move.Z };
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-5f, $"expected ({expected.X}, {expected.Y}, {expected.Z}), got ({actual.X}, {actual.Y}, {actual.Z})");
        }

        [Fact]
        public void RayHitsABoxASphereAPlaneAndATriangle()
        {
            float dist;
            var box = new Box3 { Min = new Vector3(-1, -1, 4), Max = new Vector3(1, 1, 6) };
            Assert.True(Forward.Intersects(box));
            Assert.True(Forward.Intersects(box, out dist));
            // The ray meets the box's near face at z = 4.
            Assert.Equal(4, dist, 5);
            // Scaled by 2 and moved 2 along z, the box starts at z = 10.
            Assert.True(Forward.Intersects(box, ScaleAndMove(2, new Vector3(0, 0, 2)), out dist));
            Assert.Equal(10, dist, 4);

            var sphere = new Sphere(new Vector3(0, 0, 10), 2);
            Assert.True(Forward.Intersects(sphere));
            Assert.True(Forward.Intersects(sphere, out dist));
            // The centre is at 10 with radius 2, so the ray enters at 10 − 2 = 8.
            Assert.Equal(8, dist, 5);

            // −z + 3 = 0 gives z = 3, so the hit is 3 along the ray.
            Assert.True(Forward.Intersects(new Plane { Normal = new Vector3(0, 0, -1), D = 3 }, out dist));
            Assert.Equal(3, dist, 5);

            Vector3 a = new Vector3(-1, -1, 5), b = new Vector3(0, 1, 5), c = new Vector3(1, -1, 5);
            Assert.True(Forward.IntersectsTriangle(ref a, ref b, ref c, out dist));
            Assert.Equal(5, dist, 5);
        }

        [Fact]
        public void RayMissesWhatItDoesNotReach()
        {
            float dist;
            Assert.False(Forward.Intersects(new Box3 { Min = new Vector3(2, -1, 4), Max = new Vector3(3, 1, 6) }));
            // The box lies wholly behind the origin, at negative z, so a ray that only goes
            // forward misses it.
            Assert.False(Forward.Intersects(new Box3 { Min = new Vector3(-1, -1, -6), Max = new Vector3(1, 1, -4) }));
            var diagonal = new Ray(new Vector3(0, 0, 0), new Vector3(1, 0, 1));
            // Along x = z, the ray reaches x = 4 at z = 4, which is above the box's z range of 0
            // to 1.
            Assert.False(diagonal.Intersects(new Box3 { Min = new Vector3(4, -1, 0), Max = new Vector3(6, 1, 1) }));
            Assert.True(Forward.Intersects(new Box3 { Min = new Vector3(-1, -1, -1), Max = new Vector3(1, 1, 1) }, out dist));
            // The origin is inside this box, and the reported distance is 0.
            Assert.Equal(0, dist);

            // The centre is 3 from the ray's line and the radius is 2, so the ray passes outside.
            Assert.False(Forward.Intersects(new Sphere(new Vector3(3, 0, 5), 2), out dist));
            // The plane x = 1 is parallel to the ray, whose direction is perpendicular to the
            // normal, so there is no crossing.
            Assert.False(Forward.Intersects(new Plane { Normal = new Vector3(1, 0, 0), D = -1 }, out dist));
            // Here z + 3 = 0 puts the plane at z = −3, behind the origin.
            Assert.False(Forward.Intersects(new Plane { Normal = new Vector3(0, 0, 1), D = 3 }, out dist));

            // Back face, a triangle beside the ray, and a degenerate one.
            Vector3 a = new Vector3(-1, -1, 5), b = new Vector3(0, 1, 5), c = new Vector3(1, -1, 5);
            // The same triangle that hits above, with b and c swapped, faces the other way and is
            // not reported.
            Assert.False(Forward.IntersectsTriangle(ref a, ref c, ref b, out dist));
            Vector3 a2 = new Vector3(1, 1, 5), b2 = new Vector3(2, 3, 5), c2 = new Vector3(3, 1, 5);
            Assert.False(Forward.IntersectsTriangle(ref a2, ref b2, ref c2, out dist));
            Assert.False(Forward.IntersectsTriangle(ref a, ref a, ref b, out dist));
        }

        [Fact]
        public void RayTransformMovesOriginAndDirection()
        {
            var m = ScaleAndMove(2, new Vector3(1, 2, 3));
            // The origin maps to the move, (1, 2, 3). The direction is scaled by 2 without
            // translation and is not renormalized.
            var moved = Ray.Transform(Forward, m);
            AssertNear(new Vector3(1, 2, 3), moved.Origin);
            AssertNear(new Vector3(0, 0, 2), moved.Direction);

            var ray = Forward;
            Ray segment;
            float len;
            // This overload scales the length too: 3 × 2 = 6. It then returns a unit direction,
            // (0, 0, 1).
            Ray.Transform(ref ray, 3, ref m, out segment, out len);
            Assert.Equal(6, len, 5);
            AssertNear(new Vector3(1, 2, 3), segment.Origin);
            AssertNear(new Vector3(0, 0, 1), segment.Direction);
        }

        [Fact]
        public void SpheresTestPointsSpheresAndBoxes()
        {
            var sphere = new Sphere(new Vector3(0, 0, 0), 2);
            // (1, 1, 1) is √3 ≈ 1.73 from the centre, inside radius 2; (2, 1, 0) is √5 ≈ 2.24,
            // outside.
            Assert.True(sphere.Contains(new Vector3(1, 1, 1)));
            Assert.False(sphere.Contains(new Vector3(2, 1, 0)));
            // The inner sphere reaches x = 2 exactly, so touching the boundary still counts as
            // contained.
            Assert.True(sphere.Contains(new Sphere(new Vector3(1, 0, 0), 1)));
            Assert.False(sphere.Contains(new Sphere(new Vector3(0, 0, 0), 5)));

            // The centres are 3 apart and the radii sum to 3.5, so the spheres overlap. At 4
            // apart, the second pair does not.
            Assert.True(sphere.IntersectsWith(new Sphere(new Vector3(3, 0, 0), 1.5f)));
            Assert.False(sphere.IntersectsWith(new Sphere(new Vector3(4, 0, 0), 1.5f)));
            // The first box starts at x = 1, within radius 2; the second starts at x = 3, beyond
            // it.
            Assert.True(sphere.IntersectsWith(new Box3 { Min = new Vector3(1, -1, -1), Max = new Vector3(3, 1, 1) }));
            Assert.False(sphere.IntersectsWith(new Box3 { Min = new Vector3(3, -1, -1), Max = new Vector3(4, 1, 1) }));
        }

        [Fact]
        public void SpheresAreBuiltFromBoxesTransformsAndUnions()
        {
            // For the box 0 to 2 on each axis, the centre is (1, 1, 1) and the radius is the
            // half-diagonal, √3.
            var fromBox = Sphere.FromBox(new Box3 { Min = new Vector3(0, 0, 0), Max = new Vector3(2, 2, 2) });
            AssertNear(new Vector3(1, 1, 1), fromBox.Center);
            Assert.Equal((float)Math.Sqrt(3), fromBox.Radius, 5);

            // The centre (1, 0, 0) scales to (3, 0, 0) and moves to (3, 5, 0). The radius scales
            // from 1 to 3.
            var moved = Sphere.Transform(new Sphere(new Vector3(1, 0, 0), 1), ScaleAndMove(3, new Vector3(0, 5, 0)));
            AssertNear(new Vector3(3, 5, 0), moved.Center);
            Assert.Equal(3, moved.Radius, 5);

            var union = new Sphere(new Vector3(0, 0, 0), 1);
            // The union spans x = −1 to 5, giving centre 2 and radius 3.
            union.Union(new Sphere(new Vector3(4, 0, 0), 1));
            AssertNear(new Vector3(2, 0, 0), union.Center);
            Assert.Equal(3, union.Radius, 5);
        }

        [Fact]
        public void UnionKeepsTheSphereThatEnclosesTheOther()
        {
            var big = new Sphere(new Vector3(0, 0, 0), 5);
            // Whichever sphere Union is called on, the result is the enclosing sphere unchanged.
            big.Union(new Sphere(new Vector3(1, 0, 0), 1));
            AssertNear(new Vector3(0, 0, 0), big.Center);
            Assert.Equal(5, big.Radius);

            var small = new Sphere(new Vector3(1, 0, 0), 1);
            small.Union(new Sphere(new Vector3(0, 0, 0), 5));
            AssertNear(new Vector3(0, 0, 0), small.Center);
            Assert.Equal(5, small.Radius);
        }
    }
}
