/*
 * Produces GPX 1.0 text with the Groundspeak and GSAK namespaces for the tests: Header, then any
 * number of Wpt and Trk fragments, then Footer, joined into one document. Wpt gives each waypoint
 * a desc (by default its name plus " desc"), a Geocache type, an optional GSAK parent and a cache
 * element with a fixed terrain of 2. Trk writes one segment of timed points without elevations.
 */
using System.Globalization;
using System.Text;

namespace Bravebex.Tests.GPXLib
{
    /// <summary>Builds Groundspeak/GSAK GPX text for the tests.</summary>
    public static class GpxSamples
    {
        public const string Header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<gpx xmlns=\"http://www.topografix.com/GPX/1/0\" version=\"1.0\" creator=\"test\" xmlns:groundspeak=\"http://www.groundspeak.com/cache/1/0\" xmlns:gsak=\"http://www.gsak.net/xmlv1/5\">\n";
        public const string Footer = "</gpx>\n";

        public static string Wpt(string name, double lat, double lon, string type, string parent = null, double difficulty = 1, string desc = null, string longDesc = null)
        {
            var sb = new StringBuilder();
            // The invariant culture keeps a decimal point in lat and lon even when a test has
            // switched the thread to de-DE before writing.
            sb.AppendFormat(CultureInfo.InvariantCulture, "  <wpt lat=\"{0}\" lon=\"{1}\">\n", lat, lon);
            // Name, desc and type are inserted without escaping, so they must not contain XML
            // markup.
            sb.AppendFormat("    <name>{0}</name>\n    <desc>{1}</desc>\n    <type>Geocache|{2}</type>\n", name, desc ?? name + " desc", type);
            if (parent != null)
                sb.AppendFormat("    <gsak:wptExtension>\n      <gsak:Parent>{0}</gsak:Parent>\n    </gsak:wptExtension>\n", parent);
            sb.AppendFormat(CultureInfo.InvariantCulture, "    <groundspeak:cache available=\"True\" archived=\"False\">\n      <groundspeak:difficulty>{0}</groundspeak:difficulty>\n      <groundspeak:terrain>2</groundspeak:terrain>\n      <groundspeak:container>Small</groundspeak:container>\n", difficulty);
            if (longDesc != null)
                sb.AppendFormat("      <groundspeak:long_description html=\"True\">{0}</groundspeak:long_description>\n", System.Security.SecurityElement.Escape(longDesc));
            sb.Append("    </groundspeak:cache>\n");
            sb.Append("  </wpt>\n");
            return sb.ToString();
        }

        /// <summary>A track of points (lat, lon, seconds from 10:00 UTC) without elevations.</summary>
        public static string Trk(string name, params (double lat, double lon, int secs)[] points)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("  <trk>\n    <name>{0}</name>\n    <type>Walk</type>\n    <trkseg>\n", name);
            foreach (var p in points)
                sb.AppendFormat(CultureInfo.InvariantCulture, "      <trkpt lat=\"{0}\" lon=\"{1}\">\n        <time>{2:yyyy-MM-ddTHH:mm:ss}Z</time>\n      </trkpt>\n",
                    p.lat, p.lon, new System.DateTime(2020, 5, 1, 10, 0, 0).AddSeconds(p.secs));
            sb.Append("    </trkseg>\n  </trk>\n");
            return sb.ToString();
        }
    }
}
