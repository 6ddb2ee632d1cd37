// Stand-in for the ExifLibrary's property types (see ExifFile.cs): each knows its TIFF type,
// count and bytes (little endian).
using System;
using System.Linq;
using System.Text;

namespace ExifLibrary
{
    /// <summary>
    /// The tags SpoilerCopy writes; the value is the IFD times 100000 plus the TIFF tag number
    /// (1: IFD0, 2: EXIF IFD, 3: GPS IFD).
    /// </summary>
    public enum ExifTag
    {
        DateTime = 100000 + 0x0132,
        UserComment = 200000 + 0x9286,
        GPSVersionID = 300000 + 0x0000,
        GPSLatitudeRef = 300000 + 0x0001,
        GPSLatitude = 300000 + 0x0002,
        GPSLongitudeRef = 300000 + 0x0003,
        GPSLongitude = 300000 + 0x0004,
        GPSAltitudeRef = 300000 + 0x0005,
        GPSAltitude = 300000 + 0x0006,
    }

    public enum GPSLatitudeRef { North = 'N', South = 'S' }
    public enum GPSLongitudeRef { East = 'E', West = 'W' }
    public enum GPSAltitudeRef { AboveSeaLevel = 0, BelowSeaLevel = 1 }

    public static class MathEx
    {
        public struct UFraction32
        {
            public uint Numerator { get; private set; }
            public uint Denominator { get; private set; }

            public void Set(uint numerator, uint denominator)
            {
                Numerator = numerator;
                Denominator = denominator;
            }
        }
    }

    public abstract class ExifProperty
    {
        protected ExifProperty(ExifTag tag)
        {
            Tag = tag;
        }

        public ExifTag Tag { get; }

        internal abstract ushort Type { get; }
        internal abstract byte[] Data { get; }
        internal virtual uint Count => (uint)Data.Length;

        protected static byte[] Rationals(params MathEx.UFraction32[] fractions)
        {
            return fractions.SelectMany(f => BitConverter.GetBytes(f.Numerator).Concat(BitConverter.GetBytes(f.Denominator))).ToArray();
        }
    }

    public class ExifByteArray : ExifProperty
    {
        private readonly byte[] value;

        public ExifByteArray(ExifTag tag, byte[] value) : base(tag)
        {
            this.value = value;
        }

        internal override ushort Type => 1;
        internal override byte[] Data => value;
    }

    /// <summary>
    /// The GPS references: the altitude one as a byte, the others as a one-letter text.
    /// </summary>
    public class ExifEnumProperty<T> : ExifProperty where T : struct
    {
        private readonly T value;

        public ExifEnumProperty(ExifTag tag, T value) : base(tag)
        {
            this.value = value;
        }

        private bool IsByte => Tag == ExifTag.GPSAltitudeRef;
        internal override ushort Type => (ushort)(IsByte ? 1 : 2);
        internal override byte[] Data => IsByte ? new[] { Convert.ToByte(value) } : new[] { Convert.ToByte(value), (byte)0 };
    }

    public class GPSLatitudeLongitude : ExifProperty
    {
        private readonly MathEx.UFraction32[] value;

        public GPSLatitudeLongitude(ExifTag tag, MathEx.UFraction32[] value) : base(tag)
        {
            this.value = value;
        }

        internal override ushort Type => 5;
        internal override uint Count => (uint)value.Length;
        internal override byte[] Data => Rationals(value);
    }

    public class ExifURational : ExifProperty
    {
        private readonly MathEx.UFraction32 value;

        public ExifURational(ExifTag tag, uint numerator, uint denominator) : base(tag)
        {
            value.Set(numerator, denominator);
        }

        internal override ushort Type => 5;
        internal override uint Count => 1;
        internal override byte[] Data => Rationals(value);
    }

    /// <summary>
    /// A text behind the eight-byte code of its character set.
    /// </summary>
    public class ExifEncodedString : ExifProperty
    {
        private readonly string value;
        private readonly Encoding encoding;

        public ExifEncodedString(ExifTag tag, string value, Encoding encoding) : base(tag)
        {
            this.value = value;
            this.encoding = encoding;
        }

        internal override ushort Type => 7;
        internal override byte[] Data
        {
            get
            {
                string code = encoding is ASCIIEncoding ? "ASCII\0\0\0" : encoding is UnicodeEncoding ? "UNICODE\0" : "\0\0\0\0\0\0\0\0";
                return Encoding.ASCII.GetBytes(code).Concat(encoding.GetBytes(value)).ToArray();
            }
        }
    }

    public class ExifDateTime : ExifProperty
    {
        private readonly DateTime value;

        public ExifDateTime(ExifTag tag, DateTime value) : base(tag)
        {
            this.value = value;
        }

        internal override ushort Type => 2;
        internal override byte[] Data => Encoding.ASCII.GetBytes(value.ToString("yyyy:MM:dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\0");
    }
}
