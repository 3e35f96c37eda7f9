/*
 * Builds and compares path strings. It strips an extension or adds a suffix before it, expresses a
 * path relative to a directory, and turns backslashes into forward slashes.
 */
using System;
using System.IO;

namespace MyLib.IO
{
    public static class PathUtil
    {
        /// <summary>
        /// 获得省略路径扩展名的路径。
        /// </summary>
        public static string GetPathWithoutExtension(string path)
        {
            return Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
        }

        public static string AddFileNameSuffix(string path, string suffix)
        {
            // Inserts suffix before the extension, e.g. "a\b.txt" with "_1" gives "a\b_1.txt".
            return GetPathWithoutExtension(path) + suffix + Path.GetExtension(path);
        }

        /// <summary>
        /// 获得路径对应于目录的相对路径。
        /// </summary>
        public static string GetRelativePathToDirectory(string path, string dir)
        {
            path = Path.GetFullPath(path);
            dir = Path.GetFullPath(dir);
            // The prefix check is case-insensitive; a prefix that ends inside a name, as "C:\\foo" in
            // "C:\\foobar", gives null.
            if (path.StartsWith(dir, StringComparison.InvariantCultureIgnoreCase))
            {
                // p starts right after dir. A separator there is skipped so the result has no
                // leading separator, e.g. dir C:\a and path C:\a\b\c give b\c.
                int p = dir.Length;
                if (path.Length > dir.Length && path[p] == Path.DirectorySeparatorChar)
                {
                    ++p;
                }
                else if (path.Length > p && dir[p - 1] != Path.DirectorySeparatorChar)
                {
                    return null;
                }
                // An identical path gives the empty string. A dir ending in a separator, such as
                // C:\, is cut at its own length, so C:\a gives a.
                return path.Substring(p);
            }
            return null;
        }

        /// <summary>
        /// 将Windows路径转为Uri路径。
        /// </summary>
        public static string ToUriPath(string path)
        {
            return path.Replace('\\', '/');
        }
    }
}
