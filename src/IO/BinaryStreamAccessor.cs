/*
 * Reads binary values from a stream into local variables through raw pointers, and can reverse the
 * byte order of each element. Every multi-byte reader fills its target through ReadNative. When
 * FlipsEndian is set, each element is then byte-reversed in place. Vectors and quaternions are
 * treated as runs of floats, so each component is flipped on its own rather than the whole struct.
 */
using System.IO;
using MyLib.VectorMath;

namespace MyLib.IO
{
    public class BinaryStreamAccessor
    {
        Stream stream;
        /// <summary>
        /// False by default, so values keep the machine's own byte order until FlipsEndian is set;
        /// it can be changed between reads.
        /// </summary>
        bool flipEndian;

        public BinaryStreamAccessor(Stream stream)
        {
            this.stream = stream;
        }

        public BinaryStreamAccessor(byte[] buffer)
        {
            stream = new MemoryStream(buffer);
        }

        public bool FlipsEndian
        {
            get { return flipEndian; }
            set { flipEndian = value; }
        }

        public Stream Stream
        {
            get { return stream; }
        }

        public bool Eof
        {
            // Relies on Stream.Length, which non-seekable streams don't support.
            get { return stream.Position >= stream.Length; }
        }

        public void Skip(long byteCount)
        {
            stream.Seek(byteCount, SeekOrigin.Current);
        }

        public unsafe ushort ReadUInt16()
        {
            ushort v;
            ReadNative(&v, 2);
            if (flipEndian) FlipEndian(&v, 2);
            return v;
        }

        public unsafe int ReadInt32()
        {
            int v;
            ReadArray(&v, sizeof(int), 1);
            return v;
        }

        public unsafe uint ReadUInt32()
        {
            uint v;
            ReadArray(&v, sizeof(uint), 1);
            return v;
        }

        public unsafe float ReadSingle()
        {
            float v;
            ReadArray(&v, sizeof(float), 1);
            return v;
        }

        public bool ReadBoolean()
        {
            // Reads one byte directly and never flips it; any nonzero byte counts as true.
            int v = Stream.ReadByte();
            if (v == -1) throw new EndOfStreamException();
            return v != 0;
        }

        public unsafe Vector3 ReadVector3()
        {
            Vector3 v;
            ReadArray(&v, sizeof(float), 3);
            return v;
        }

        public unsafe Vector2 ReadVector2()
        {
            Vector2 v;
            ReadArray(&v, sizeof(float), 2);
            return v;
        }

        public unsafe Quaternion ReadQuaternion()
        {
            Quaternion v;
            ReadArray(&v, sizeof(float), 4);
            return v;
        }

        public unsafe void ReadArray(void* ptr, int elementSize, int count)
        {
            // elementSize is the unit of reversal, not the total: ReadVector3 passes 4 and 3, so
            // 12 bytes are read and each float is reversed separately. Single-byte elements skip
            // the flip.
            ReadNative(ptr, elementSize * count);
            if (flipEndian && elementSize > 1) FlipEndian(ptr, elementSize, count);
        }

        unsafe void ReadNative(void* ptr, int length)
        {
            StreamAccess.ReadNative(stream, ptr, length);
        }

        static unsafe void FlipEndian(void* ptr, int size, int count)
        {
            for (int i = 0; i < count; i++)
            {
                FlipEndian(ptr, size);
                ptr = ((byte*)ptr + size);
            }
        }

        static unsafe void FlipEndian(void* ptr, int size)
        {
            // Reverses size bytes in place by swapping from both ends: for size 4, bytes 0 and 3
            // swap, then 1 and 2. With an odd size the middle byte stays.
            byte* p = (byte*)ptr;
            for (int i = 0; i < size / 2; i++)
            {
                byte t = p[i];
                p[i] = p[size - i - 1];
                p[size - i - 1] = t;
            }
        }
    }
}
