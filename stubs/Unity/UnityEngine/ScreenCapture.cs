// Stand-in for Unity's UnityEngine.ScreenCapture: there is no renderer, so a screenshot is a black PNG of the screen's size.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        /// <summary>
        /// Writes a black grayscale PNG at once; Unity saves the rendered frame at the end of the
        /// current frame.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            int width = Screen.width, height = Screen.height;
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[width + 1];
                for (int y = 0; y < height; y++)
                {
                    z.Write(row);
                }
            }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            using (FileStream file = File.Create(filename))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                Chunk(file, "IHDR", header);
                Chunk(file, "IDAT", pixels.ToArray());
                Chunk(file, "IEND", new byte[0]);
            }
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buffer = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(buffer, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
            data.CopyTo(buffer, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= buffer[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(buffer.AsSpan(data.Length + 8), ~crc);
            s.Write(buffer);
        }
    }
}
