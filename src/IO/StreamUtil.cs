/*
 * Detects a text encoding from the byte order mark at the stream's current position. It leaves the
 * stream just past the mark, or rewinds it to where it started when no mark is recognized.
 */
using System.IO;
using System.Text;

namespace MyLib.IO
{
    public static class StreamUtil
    {
        /// <summary>
        /// 从文件流中读取文本文件编码，并将文件流指针移至 BOM 之后。
        /// </summary>
        public static Encoding ReadTextEncoding(this Stream stream)
        {
            byte[] bom = new byte[4];
            // The stream must be seekable, since Position is set on every return path.
            long position = stream.Position;
            // n counts the bytes actually read; only the UTF-32 checks use it. The buffer starts
            // zeroed, and zeros match none of the shorter marks.
            int n = stream.Read(bom, 0, bom.Length);

            // Analyze the BOM
            if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf)
            {
                stream.Position = position + 3;
                return Encoding.UTF8;
            }
            // UTF-32LE is tested before UTF-16LE because its mark begins with the same FF FE
            // bytes; in the other order it would be reported as UTF-16LE.
            if (n >= 4 && bom[0] == 0xff && bom[1] == 0xfe && bom[2] == 0 && bom[3] == 0)
            {
                stream.Position = position + 4;
                return Encoding.UTF32; //UTF-32LE
            }
            if (n >= 4 && bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff)
            {
                stream.Position = position + 4;
                return new UTF32Encoding(bigEndian: true, byteOrderMark: true); // UTF-32BE
            }
            if (bom[0] == 0xfe && bom[1] == 0xff) //UTF-16BE
            {
                stream.Position = position + 2;
                return Encoding.BigEndianUnicode;
            }
            if (bom[0] == 0xff && bom[1] == 0xfe)
            {
                stream.Position = position + 2;
                return Encoding.Unicode; //UTF-16LE
            }
            stream.Position = position;
            return Encoding.Default;    //可以访问默认编码页
        }
    }
}
