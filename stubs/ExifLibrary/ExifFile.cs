// Stand-in for the ExifLibrary (no package registry serves it here, nor another library that
// writes EXIF): only the members that SpoilerCopy calls. ReadWithoutEXIF loads a JPEG and drops
// its EXIF block; Save writes the Properties as a new EXIF block (APP1, TIFF little endian)
// with IFD0, the EXIF IFD and the GPS IFD, so that any EXIF reader finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ExifLibrary
{
    public class ExifFile
    {
        private readonly List<byte[]> segments = new List<byte[]>();
        private byte[] imageData;

        public Dictionary<ExifTag, ExifProperty> Properties { get; } = new Dictionary<ExifTag, ExifProperty>();

        /// <summary>
        /// Reads the JPEG's segments up to the image data, leaving out the EXIF segments.
        /// </summary>
        public static ExifFile ReadWithoutEXIF(string filename)
        {
            byte[] bytes = File.ReadAllBytes(filename);
            if (bytes.Length < 4 || bytes[0] != 0xFF || bytes[1] != 0xD8)
                throw new NotValidJPEGFileException();

            ExifFile file = new ExifFile();
            int pos = 2;
            while (pos + 4 <= bytes.Length && bytes[pos] == 0xFF && bytes[pos + 1] != 0xDA)
            {
                int length = (bytes[pos + 2] << 8) | bytes[pos + 3];
                byte[] segment = new byte[length + 2];
                Array.Copy(bytes, pos, segment, 0, Math.Min(segment.Length, bytes.Length - pos));
                bool isExif = bytes[pos + 1] == 0xE1 && length >= 8 && Encoding.ASCII.GetString(segment, 4, 4) == "Exif";
                if (!isExif)
                    file.segments.Add(segment);
                pos += length + 2;
            }
            if (pos >= bytes.Length)
                throw new NotValidJPEGFileException();
            file.imageData = new byte[bytes.Length - pos];
            Array.Copy(bytes, pos, file.imageData, 0, file.imageData.Length);
            return file;
        }

        /// <summary>
        /// Writes the JPEG with the Properties as its EXIF block, after a leading JFIF segment.
        /// </summary>
        public void Save(string filename, bool preserveMakerNote)
        {
            // preserveMakerNote is ignored here and no maker note is written, whereas the
            // ExifLibrary uses the flag to keep the original maker note at its offset.
            using (FileStream stream = File.Create(filename))
            {
                stream.WriteByte(0xFF);
                stream.WriteByte(0xD8);
                int i = segments.Count > 0 && segments[0][1] == 0xE0 ? 1 : 0;
                if (i == 1)
                    stream.Write(segments[0], 0, segments[0].Length);
                if (Properties.Count > 0)
                {
                    byte[] app1 = BuildApp1();
                    stream.Write(app1, 0, app1.Length);
                }
                for (; i < segments.Count; i++)
                    stream.Write(segments[i], 0, segments[i].Length);
                stream.Write(imageData, 0, imageData.Length);
            }
        }

        private class Entry
        {
            public ushort Tag;
            public ushort Type;
            public uint Count;
            public byte[] Data;

            public int DataSize => Data.Length > 4 ? (Data.Length + 1) & ~1 : 0;
        }

        private static int IfdSize(List<Entry> entries)
        {
            return 2 + 12 * entries.Count + 4 + entries.Sum(e => e.DataSize);
        }

        private List<Entry> EntriesOf(int ifd)
        {
            return Properties.Values.Where(p => (int)p.Tag / 100000 == ifd)
                .Select(p => new Entry { Tag = (ushort)((int)p.Tag % 100000), Type = p.Type, Count = p.Count, Data = p.Data })
                .OrderBy(e => e.Tag).ToList();
        }

        private byte[] BuildApp1()
        {
            List<Entry> ifd0 = EntriesOf(1), exif = EntriesOf(2), gps = EntriesOf(3);
            Entry exifPointer = new Entry { Tag = 0x8769, Type = 4, Count = 1, Data = new byte[4] };
            Entry gpsPointer = new Entry { Tag = 0x8825, Type = 4, Count = 1, Data = new byte[4] };
            if (exif.Count > 0) ifd0.Add(exifPointer);
            if (gps.Count > 0) ifd0.Add(gpsPointer);

            int exifOffset = 8 + IfdSize(ifd0);
            int gpsOffset = exifOffset + (exif.Count > 0 ? IfdSize(exif) : 0);
            exifPointer.Data = BitConverter.GetBytes((uint)exifOffset);
            gpsPointer.Data = BitConverter.GetBytes((uint)gpsOffset);

            MemoryStream tiff = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(tiff);
            writer.Write(new byte[] { (byte)'I', (byte)'I', 0x2A, 0x00 });
            writer.Write((uint)8);
            WriteIfd(writer, ifd0, 8);
            if (exif.Count > 0) WriteIfd(writer, exif, exifOffset);
            if (gps.Count > 0) WriteIfd(writer, gps, gpsOffset);
            writer.Flush();

            byte[] body = tiff.ToArray();
            int length = 2 + 6 + body.Length;
            MemoryStream app1 = new MemoryStream();
            app1.Write(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }, 0, 4);
            app1.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
            app1.Write(body, 0, body.Length);
            return app1.ToArray();
        }

        private static void WriteIfd(BinaryWriter writer, List<Entry> entries, int offset)
        {
            int dataOffset = offset + 2 + 12 * entries.Count + 4;
            writer.Write((ushort)entries.Count);
            foreach (Entry entry in entries)
            {
                writer.Write(entry.Tag);
                writer.Write(entry.Type);
                writer.Write(entry.Count);
                if (entry.Data.Length <= 4)
                {
                    writer.Write(entry.Data);
                    writer.Write(new byte[4 - entry.Data.Length]);
                }
                else
                {
                    writer.Write((uint)dataOffset);
                    dataOffset += entry.DataSize;
                }
            }
            writer.Write((uint)0);
            foreach (Entry entry in entries.Where(e => e.DataSize > 0))
            {
                writer.Write(entry.Data);
                writer.Write(new byte[entry.DataSize - entry.Data.Length]);
            }
        }
    }

    public class NotValidJPEGFileException : Exception
    {
        public NotValidJPEGFileException() : base("Keine gültige JPEG-Datei") { }
    }
}
