/*
 * Loads an embedded image resource and prints its size and two of its pixels, then casts a ray
 * along +z at a sphere and a box and prints each result. The surface is only read inside the
 * callback that FromResource receives.
 */
using System;
using System.Reflection;
using MyLib.Pix32;
using MyLib.VectorMath;

namespace MyLib.Example
{
    /// <summary>
    /// Uses MyLib as a caller would: reads pixels of an embedded image and casts a ray.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            SurfaceLoader.FromResource(Assembly.GetExecutingAssembly(), "pixels.png", surface =>
            {
                Console.WriteLine($"image: {surface.Width}x{surface.Height}");
                Console.WriteLine($"pixel (0, 0): {surface[0, 0].ToColor()}");
                Console.WriteLine($"pixel (1, 1): {surface[1, 1].ToColor()}");
            });

            var ray = new Ray(new Vector3(0, 0, 0), new Vector3(0, 0, 1));
            float dist;
            // The sphere's centre is 10 along the ray and its radius is 2, so the ray enters at
            // distance 8. The box's near face at z = 4 gives 4.
            bool hit = ray.Intersects(new Sphere(new Vector3(0, 0, 10), 2), out dist);
            Console.WriteLine($"sphere: hit {hit}, distance {dist}");
            var box = new Box3 { Min = new Vector3(-1, -1, 4), Max = new Vector3(1, 1, 6) };
            hit = ray.Intersects(box, out dist);
            Console.WriteLine($"box: hit {hit}, distance {dist}");
        }
    }
}
