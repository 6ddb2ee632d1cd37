/*
 * Converts between coordinate lists and Google's encoded polyline text. DecodeLatLong reads signed
 * deltas in pairs with NextValue and adds them to running totals. EncodeLatLong rounds each point
 * to 1e-5 degrees and writes its difference to the previous rounded point with AppendValue. Both
 * start from 0/0, so the first point is written as its full value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ch.taldevik.GPXLib;

namespace Bravebex.Utils
{
    /// <summary>
    /// Googles "encoded polyline": Breiten- und Längengrad auf fünf Nachkommastellen, als Differenz zum vorigen Punkt,
    /// je in 5-Bit-Gruppen zu Zeichen ab '?' codiert.
    /// </summary>
    public static class GooglePolyLine
    {
        public static IList<WGS84Coordinate> DecodeLatLong(string polyLine)
        {
            List<WGS84Coordinate> result = new List<WGS84Coordinate>();
            int index = 0;
            long lat = 0, lon = 0;
            while (index < polyLine.Length)
            {
                lat += NextValue(polyLine, ref index);
                lon += NextValue(polyLine, ref index);
                result.Add(new WGS84Coordinate(lat / 1e5, lon / 1e5));
            }
            return result;
        }

        private static long NextValue(string polyLine, ref int index)
        {
            long value = 0;
            int shift = 0;
            int chunk;
            do
            {
                // Each character minus 63 carries five data bits, lowest group first; bit 0x20 set
                // means another character follows.
                chunk = polyLine[index++] - 63;
                value |= (long)(chunk & 0x1f) << shift;
                shift += 5;
            } while (chunk >= 0x20);
            // The low bit holds the sign: 3 becomes ~1 = -2, and 4 becomes 2.
            return (value & 1) != 0 ? ~(value >> 1) : value >> 1;
        }

        public static string EncodeLatLong(IList<WGS84Coordinate> points)
        {
            StringBuilder result = new StringBuilder();
            long lastLat = 0, lastLon = 0;
            foreach (WGS84Coordinate point in points)
            {
                // Deltas are taken between rounded values, so the decoder's running sum lands on
                // exactly these rounded coordinates without drift.
                long lat = (long)Math.Round(point.Lat * 1e5), lon = (long)Math.Round(point.Lon * 1e5);
                AppendValue(result, lat - lastLat);
                AppendValue(result, lon - lastLon);
                lastLat = lat;
                lastLon = lon;
            }
            return result.ToString();
        }

        private static void AppendValue(StringBuilder result, long value)
        {
            // Doubling with a complement for negatives makes the sign the low bit: 2 becomes 4,
            // and -2 becomes ~(-4) = 3.
            value = value < 0 ? ~(value << 1) : value << 1;
            while (value >= 0x20)
            {
                // Example for 40: 40 & 0x1f = 8, with the continuation bit 40, plus 63 gives 'g';
                // then 40 >> 5 = 1, plus 63 gives '@'.
                result.Append((char)((0x20 | (value & 0x1f)) + 63));
                value >>= 5;
            }
            result.Append((char)(value + 63));
        }
    }
}
