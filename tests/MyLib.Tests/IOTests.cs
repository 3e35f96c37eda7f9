/*
 * Tests the I/O helpers. BinaryStreamAccessor reads primitives and vectors from a byte array, with
 * optional byte-order flipping, and throws at the end of the data. SaveAndBackup, ReplaceAndBackup
 * and SafeLoad write and read through callbacks, keep a .bak of the previous file and report
 * errors to a handler. Each file test works in its own fresh temporary directory. The remaining
 * tests cover PathUtil's path splitting and relating and the byte-order-mark detection in
 * ReadTextEncoding.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MyLib.IO;
using Xunit;

namespace MyLib.Tests
{
    public class IOTests
    {
        /// <summary>
        /// A GUID name gives each test a directory of its own, so tests never see one another's
        /// files.
        /// </summary>
        static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public unsafe void BinaryStreamAccessorReadsValuesInOrder()
        {
            // The layout is 2 bytes of ushort, 4 of int, 4 of uint, 4 of float and 1 for the
            // boolean. Nine floats 1 to 9 follow: Vector2 takes 1–2, Vector3 takes 3–5 and
            // Quaternion takes 6–9. The last three bytes are two to skip and 42. BitConverter
            // writes in machine order, which matches reading without flipping.
            byte[] data = BitConverter.GetBytes((ushort)0x1234)
                .Concat(BitConverter.GetBytes(-5))
                .Concat(BitConverter.GetBytes(7u))
                .Concat(BitConverter.GetBytes(1.5f))
                .Concat(new byte[] { 1 })
                .Concat(Enumerable.Range(1, 9).SelectMany(i => BitConverter.GetBytes((float)i)))
                .Concat(new byte[] { 9, 9, 42 })
                .ToArray();
            var reader = new BinaryStreamAccessor(data);
            Assert.Equal(0x1234, reader.ReadUInt16());
            Assert.Equal(-5, reader.ReadInt32());
            Assert.Equal(7u, reader.ReadUInt32());
            Assert.Equal(1.5f, reader.ReadSingle());
            Assert.True(reader.ReadBoolean());
            var v2 = reader.ReadVector2();
            Assert.Equal(new[] { 1f, 2f }, new[] { v2.X, v2.Y });
            var v3 = reader.ReadVector3();
            Assert.Equal(new[] { 3f, 4f, 5f }, new[] { v3.X, v3.Y, v3.Z });
            var q = reader.ReadQuaternion();
            Assert.Equal(new[] { 6f, 7f, 8f, 9f }, new[] { q.X, q.Y, q.Z, q.W });
            // Skipping the two 9s leaves one byte, so the reader is not yet at the end.
            reader.Skip(2);
            Assert.False(reader.Eof);
            byte b;
            // Reads the final byte straight into the local through its address, after which Eof is
            // true.
            reader.ReadArray(&b, 1, 1);
            Assert.Equal(42, b);
            Assert.True(reader.Eof);
        }

        [Fact]
        public void FlipsEndianReversesEachElementInItsPlace()
        {
            // The bytes are big-endian: 12 34 is 0x1234, 00 00 00 01 is 1, and 3f 80 00 00 and 40
            // 00 00 00 are the IEEE 754 floats 1 and 2.
            var reader = new BinaryStreamAccessor(new byte[] { 0x12, 0x34, 0, 0, 0, 1, 0x3f, 0x80, 0, 0, 0x40, 0, 0, 0 });
            reader.FlipsEndian = true;
            Assert.Equal(0x1234, reader.ReadUInt16());
            Assert.Equal(1, reader.ReadInt32());
            // Getting (1, 2) shows each float of the vector is reversed on its own. Reversing all
            // eight bytes as one block would swap X and Y.
            var v = reader.ReadVector2();
            Assert.Equal(new[] { 1f, 2f }, new[] { v.X, v.Y });
        }

        [Fact]
        public void ReadingPastTheEndThrows()
        {
            var reader = new BinaryStreamAccessor(new byte[] { 1, 2 });
            Assert.Throws<EndOfStreamException>(() => reader.ReadInt32());
            // The two bytes could serve a one-byte read, so this second throw shows the failed
            // four-byte read left none for ReadBoolean.
            Assert.Throws<EndOfStreamException>(() => reader.ReadBoolean());
        }

        [Fact]
        public void SaveAndBackupKeepsThePreviousFileAsBak()
        {
            string target = Path.Combine(NewDirectory(), "a.txt");
            // The error handler rethrows, so any failure fails the test. The first save creates
            // the file; the second moves the earlier contents to a.txt.bak.
            Assert.True(FileSystem.SaveAndBackup(target, p => File.WriteAllText(p, "one"), ex => throw ex));
            Assert.True(FileSystem.SaveAndBackup(target, p => File.WriteAllText(p, "two"), ex => throw ex));
            Assert.Equal("two", File.ReadAllText(target));
            Assert.Equal("one", File.ReadAllText(target + ".bak"));

            string temp = target + ".new";
            File.WriteAllText(temp, "three");
            // The prepared file replaces the target, the replaced contents become the new .bak,
            // and the prepared file is gone afterwards.
            FileSystem.ReplaceAndBackup(temp, target);
            Assert.Equal("three", File.ReadAllText(target));
            Assert.Equal("two", File.ReadAllText(target + ".bak"));
            Assert.False(File.Exists(temp));
        }

        [Fact]
        public void AFailedSaveLeavesTheTargetAndReportsTheError()
        {
            string target = Path.Combine(NewDirectory(), "a.txt");
            File.WriteAllText(target, "one");
            Exception seen = null;
            // The write callback throws, so the handler records the exception and SaveAndBackup
            // returns false. The target keeps "one", and no .bak appears.
            Assert.False(FileSystem.SaveAndBackup(target, p => throw new IOException("disk full"), ex => seen = ex));
            Assert.IsType<IOException>(seen);
            Assert.Equal("one", File.ReadAllText(target));
            Assert.False(File.Exists(target + ".bak"));
        }

        [Fact]
        public void SafeLoadLoadsAnExistingFileAndReportsItsErrors()
        {
            string path = Path.Combine(NewDirectory(), "a.txt");
            File.WriteAllText(path, "data");
            string loaded = null;
            Assert.True(FileSystem.SafeLoad(path, p => loaded = File.ReadAllText(p), ex => throw ex));
            Assert.Equal("data", loaded);

            Exception seen = null;
            Assert.False(FileSystem.SafeLoad(path, p => throw new InvalidDataException(), ex => seen = ex));
            Assert.IsType<InvalidDataException>(seen);
            // Both callbacks throw here, so a false result with no exception shows that a missing
            // file is refused without either callback's exception reaching the test.
            Assert.False(FileSystem.SafeLoad(path + ".missing", p => throw new InvalidDataException(), ex => throw ex));
        }

        [Fact]
        public void PathUtilSplitsAndRelatesPaths()
        {
            string file = Path.Combine("a", "b.txt");
            Assert.Equal(Path.Combine("a", "b"), PathUtil.GetPathWithoutExtension(file));
            Assert.Equal(Path.Combine("a", "b_1.txt"), PathUtil.AddFileNameSuffix(file, "_1"));

            string dir = Path.GetFullPath("root");
            // The file's path under dir comes back relative, and dir relative to itself is the
            // empty string.
            Assert.Equal(file, PathUtil.GetRelativePathToDirectory(Path.Combine(dir, file), dir));
            Assert.Equal("", PathUtil.GetRelativePathToDirectory(dir, dir));
            Assert.Null(PathUtil.GetRelativePathToDirectory(Path.GetFullPath("other"), dir));
            // "rootbar" shares its text prefix with "root" but is not inside it, so the match must
            // end at a separator.
            Assert.Null(PathUtil.GetRelativePathToDirectory(dir + "bar", dir));
            // A trailing separator on the directory gives the same result as none.
            Assert.Equal(file, PathUtil.GetRelativePathToDirectory(Path.Combine(dir, file), dir + Path.DirectorySeparatorChar));

            Assert.Equal("a/b/c.txt", PathUtil.ToUriPath("a\\b\\c.txt"));
        }

        [Fact]
        public void ReadTextEncodingSkipsTheByteOrderMark()
        {
            // The cases are the marks for UTF-8 (3 bytes), UTF-32 little- and big-endian (4), and
            // UTF-16 big-endian (2). With no mark, the result is Encoding.Default and the position
            // stays at 0.
            var cases = new (byte[] bytes, Encoding encoding, long position)[]
            {
                (new byte[] { 0xef, 0xbb, 0xbf, 0x41 }, Encoding.UTF8, 3),
                (new byte[] { 0xff, 0xfe, 0, 0 }, Encoding.UTF32, 4),
                (new byte[] { 0, 0, 0xfe, 0xff }, new UTF32Encoding(true, true), 4),
                (new byte[] { 0xfe, 0xff, 0, 0x41 }, Encoding.BigEndianUnicode, 2),
                // Three bytes are too few for the UTF-32LE mark that they begin.
                (new byte[] { 0xff, 0xfe, 0 }, Encoding.Unicode, 2),
                (new byte[] { 0x41, 0x42 }, Encoding.Default, 0),
            };
            foreach (var c in cases)
            {
                var stream = new MemoryStream(c.bytes);
                // ReadTextEncoding is a Stream extension. Besides returning the encoding, it must
                // leave the stream just past the mark, which the position check confirms.
                Assert.Equal(c.encoding, stream.ReadTextEncoding());
                Assert.Equal(c.position, stream.Position);
            }
        }
    }
}
