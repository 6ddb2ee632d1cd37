/*
 * Turns directions responses into a route: a Google-encoded polyline decoded to GMap points, plus
 * a duration and, for the text format, a distance. DragDirParser scans loosely formatted text with
 * regular expressions. JsonDirParser reads the first route of a JSON reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Bravebex.Utils;
using GMap.NET;

namespace Bravebex
{
    /// <summary>
    /// Liest eine Route im alten "dragdir"-Format von Google, z.B.
    /// <c>{tooltipHtml:" (35.2\x26#160;km / 1 hour 5 mins)",polylines:[{id:"route0",points:"...",...}]}</c>.
    /// </summary>
    public class DragDirParser
    {
        /// <summary>
        /// Captures the quoted points string and allows backslash-escaped characters inside it.
        /// </summary>
        private static readonly Regex PointsRegex = new Regex(@"points:""((?:[^""\\]|\\.)*)""");
        /// <summary>
        /// Matches the first parenthesised number followed by km or m. For example,
        /// "(35.2\x26#160;km" gives 35.2 and km. The gap may be the escaped or plain non-breaking
        /// space or whitespace.
        /// </summary>
        private static readonly Regex DistanceRegex = new Regex(@"\(\s*([\d.,]+)(?:\\x26#160;|&#160;|\s)*(km|m)\b");
        private static readonly Regex HoursRegex = new Regex(@"(\d+)\s*(?:hour|Std)");
        private static readonly Regex MinutesRegex = new Regex(@"(\d+)\s*min");

        public DragDirParser(string dragDir)
        {
            Match points = PointsRegex.Match(dragDir);
            // Removes backslash escapes so the decoder sees the raw polyline characters. Without a
            // match, the polyline is empty.
            PolyLine = points.Success ? Regex.Replace(points.Groups[1].Value, @"\\(.)", "$1") : "";
            LatLngRoute = GooglePolyLine.DecodeLatLong(PolyLine).Select(c => new PointLatLng(c.Lat, c.Lon)).ToList();

            Match distance = DistanceRegex.Match(dragDir);
            if (distance.Success)
                Distance = double.Parse(distance.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture) * (distance.Groups[2].Value == "km" ? 1000 : 1);
            Match hours = HoursRegex.Match(dragDir);
            Match minutes = MinutesRegex.Match(dragDir);
            // Hours and minutes are matched separately anywhere in the text. "1 hour 5 mins" gives
            // 3600 + 300 = 3900 seconds, and a missing part counts as 0.
            Duration = (hours.Success ? int.Parse(hours.Groups[1].Value) * 3600 : 0) + (minutes.Success ? int.Parse(minutes.Groups[1].Value) * 60 : 0);
        }

        public List<PointLatLng> LatLngRoute { get; }
        public string PolyLine { get; }

        /// <summary>Meter</summary>
        public double Distance { get; }

        /// <summary>Sekunden</summary>
        public double Duration { get; }
    }

    /// <summary>
    /// Liest die Antwort der Google Directions API (JSON): die Übersichtslinie der ersten Route und ihre Dauer.
    /// </summary>
    public class JsonDirParser
    {
        public JsonDirParser(string json)
        {
            // Only the first route is used. A reply without routes throws an exception here.
            Hashtable route = (Hashtable)((ArrayList)((Hashtable)JSON.JsonDecode(json))["routes"])[0];
            PolyLine = (string)((Hashtable)route["overview_polyline"])["points"];
            LatLngRoute = GooglePolyLine.DecodeLatLong(PolyLine).Select(c => new PointLatLng(c.Lat, c.Lon)).ToList();
            // The duration is the sum of the duration.value of every leg, in seconds.
            Duration = ((ArrayList)route["legs"]).Cast<Hashtable>().Sum(leg => Convert.ToDouble(((Hashtable)leg["duration"])["value"], CultureInfo.InvariantCulture));
        }

        public List<PointLatLng> LatLngRoute { get; }
        public string PolyLine { get; }

        /// <summary>Sekunden</summary>
        public double Duration { get; }
    }
}
