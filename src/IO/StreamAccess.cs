using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MyLib.IO
{
    static class StreamAccess
    {
        /// <summary>
        /// Reads exactly length bytes from the stream into ptr; throws EndOfStreamException when
        /// the stream ends first.
        /// </summary>
        public static unsafe void ReadNative(Stream stream, void* ptr, int length)
        {
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(buffer, read, length - read);
                if (n <= 0) throw new EndOfStreamException();
                read += n;
            }
            Marshal.Copy(buffer, 0, new IntPtr(ptr), length);
        }
    }
}
