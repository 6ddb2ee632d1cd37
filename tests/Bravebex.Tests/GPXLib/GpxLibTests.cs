/*
 * Checks the GPX library end to end. Each reading test writes GPX text built by GpxSamples into a
 * TempFiles directory, reads it with GPXReader and asserts on the Waypoints or Tracks it gets.
 * Reading covers child waypoints and their parents, filtering by type, bounds, thinning and
 * splitting of tracks, and XML without whitespace. Writing covers the three output types of
 * GPXWriter as a write-then-read round trip. The remaining tests parse coordinate text into
 * WGS84Coordinate, convert LV03 text to CH1903 and back, and measure distances and bearings.
 */
using System;
using System.IO;
using System.Linq;
using ch.taldevik.GPXLib;
using ch.taldevik.GPXLib.src;
using Xunit;

namespace Bravebex.Tests.GPXLib
{
    public class GpxLibTests
    {
        /// <summary>
        /// GC1 has two children that name it as GSAK parent: a parking area listed before it and a
        /// reference point listed after it. GC2 and GC3 are event types, so they also test the
        /// mapping of type names.
        /// </summary>
        private static string CachesWithChildren()
        {
            return GpxSamples.Header
                + GpxSamples.Wpt("PK1", 47.0, 8.0, "Parking Area", parent: "GC1")
                + GpxSamples.Wpt("GC1", 47.001, 8.001, "Traditional Cache")
                + GpxSamples.Wpt("RF1", 47.002, 8.002, "Reference Point", parent: "GC1")
                + GpxSamples.Wpt("GC2", 47.01, 8.01, "Mega-Event Cache")
                + GpxSamples.Wpt("GC3", 47.02, 8.02, "Cache In Trash Out Event")
                + GpxSamples.Footer;
        }

        [Fact]
        public void ReadWaypoints_KeepsCachesAndTheAdditionalTypesAsked()
        {
            using (var tmp = new TempFiles())
            {
                string path = tmp.Write("caches.gpx", CachesWithChildren());

                // A reader with default settings keeps all five waypoints, in file order, children
                // included.
                var all = new GPXReader().ReadWaypoints(path);
                Assert.Equal(new[] { "PK1", "GC1", "RF1", "GC2", "GC3" }, all.Select(wp => wp.Name));

                // With "PF" the parking waypoint PK1 is still kept but the reference point RF1 is
                // dropped, as the expected list shows.
                var some = new GPXReader { AdditionalWaypoints = "PF" }.ReadWaypoints(path);
                Assert.Equal(new[] { "PK1", "GC1", "GC2", "GC3" }, some.Select(wp => wp.Name));
                // The parent is named before it appears in the file.
                Assert.Same(some.GetWaypoint("GC1"), some.GetWaypoint("PK1").Parent);
                // "Mega-Event Cache" must map to MEGA_EVENT and "Cache In Trash Out Event" to
                // CITO.
                Assert.Equal(WAYPOINT_TYPE.MEGA_EVENT, some.GetWaypoint("GC2").WaypointType);
                Assert.Equal(WAYPOINT_TYPE.CITO, some.GetWaypoint("GC3").WaypointType);
                // The south-west latitude 47.0 comes from PK1 and the north-east longitude 8.02
                // from GC3, so children count toward the bounds.
                Assert.Equal(47.0, some.MaxSouthWest.Lat);
                Assert.Equal(8.02, some.MaxNorthEast.Lon);
            }
        }

        [Fact]
        public void ReadGPX_ReadsWaypointsAndTracks_ThinnedAndSplit()
        {
            using (var tmp = new TempFiles())
            {
                // The track points lie at 0, 10, 60, 120, 7200 and 7260 seconds after 10:00 UTC.
                string path = tmp.Write("mixed.gpx", GpxSamples.Header
                    + GpxSamples.Wpt("GC1", 47.0, 8.0, "Traditional Cache")
                    + GpxSamples.Trk("Ausflug",
                        (47.0, 8.0, 0), (47.00001, 8.0, 10), (47.001, 8.0, 60), (47.002, 8.0, 120),
                        (47.003, 8.0, 7200), (47.004, 8.0, 7260))
                    + GpxSamples.Footer);
                var waypoints = new Waypoints();
                var tracks = new Tracks();

                // ReadGPX fills both collections passed in; it does not return new ones.
                new GPXReader().ReadGPX(path, waypoints, tracks);

                Assert.Equal("GC1 desc", waypoints.Single().Description);
                Track track = Assert.Single(tracks);
                Assert.Equal("Ausflug", track.Name);
                // The second point lies 1 m from the first and is dropped; the two-hour pause splits the segment.
                Assert.Equal(new[] { 3, 2 }, track.Select(seg => seg.Count));
                // The points carry no ele element, and they read as 0 rather than NaN.
                Assert.All(track.SelectMany(seg => seg), p => Assert.Equal(0.0, p.Elevation));
                // The second segment starts with the point at 7200 s, so 10:00 + 2 h = 12:00. The
                // Z time compares equal to this local DateTime because DateTime equality ignores
                // Kind.
                Assert.Equal(new DateTime(2020, 5, 1, 12, 0, 0), track[1].MinDate);
                // Before 12:00:30: all of the first segment and the first point of the second.
                Assert.Equal(new[] { 3, 1 }, track.GetTrackSegmentsBeforeDate(new DateTime(2020, 5, 1, 12, 0, 30)).Select(seg => seg.Count));
            }
        }

        [Fact]
        public void ReadWaypoints_ReadsTheNumbers_AlsoWithoutWhitespaceBetweenTheElements()
        {
            using (var tmp = new TempFiles())
            {
                // Every element follows the previous one directly, so the reader must not depend
                // on whitespace text between elements. The values include ele 512, the Multi-cache
                // type, the GSAK coordinates before correction and the SmartName.
                string path = tmp.Write("dicht.gpx", GpxSamples.Header + "<wpt lat=\"47\" lon=\"8\"><name>GC1</name><ele>512</ele><type>Geocache|Multi-cache</type>"
                    + "<groundspeak:cache><groundspeak:difficulty>1.5</groundspeak:difficulty><groundspeak:terrain>2</groundspeak:terrain></groundspeak:cache><gsak:wptExtension>"
                    + "<gsak:LatBeforeCorrect>47.1</gsak:LatBeforeCorrect><gsak:LonBeforeCorrect>8.1</gsak:LonBeforeCorrect><gsak:SmartName>Eins</gsak:SmartName></gsak:wptExtension></wpt>" + GpxSamples.Footer);

                // Single also asserts that exactly one waypoint was read.
                Waypoint wp = new GPXReader().ReadWaypoints(path).Single();

                // The arrays are compared element by element with Equals, so each number must come
                // back as a double: 512.0, not 512.
                Assert.Equal(new object[] { 512.0, WAYPOINT_TYPE.MULTI, 1.5, 2.0, 47.1, 8.1, "Eins" },
                    new object[] { wp.Elevation, wp.WaypointType, wp.Difficulty, wp.Terrain, wp.CoordBeforeCorrection?.Lat, wp.CoordBeforeCorrection?.Lon, wp.SmartName });
            }
        }

        /// <summary>
        /// For each output type GC1 is written with a different coordinate: WORKING uses the
        /// override (47.5), CACHE the file's own (47.001) and PARKING the parking one (46.9).
        /// </summary>
        [Theory]
        [InlineData(GPXWriter.OUTPUT_TYPE.WORKING, 47.5)]
        [InlineData(GPXWriter.OUTPUT_TYPE.CACHE, 47.001)]
        [InlineData(GPXWriter.OUTPUT_TYPE.PARKING, 46.9)]
        public void WriteAllThree_ReadsBackWithTheChosenCoordinates(GPXWriter.OUTPUT_TYPE outputType, double expectedLat)
        {
            using (var tmp = new TempFiles())
            {
                var waypoints = new GPXReader().ReadWaypoints(tmp.Write("in.gpx", CachesWithChildren()));
                Waypoint gc1 = waypoints.GetWaypoint("GC1");
                // Only GC1 gets override and parking coordinates; the other waypoints have
                // neither.
                gc1.OverrideCoordinates = new WGS84Coordinate(47.5, 8.5);
                gc1.ParkingCoordinates = new WGS84Coordinate(46.9, 8.1);
                string path = Path.Combine(tmp.Dir, "out.gpx");

                new GPXWriter { OutputType = outputType }.WriteAllThree(path, waypoints);

                var back = new GPXReader().ReadWaypoints(path);
                // Names and types come back in the same order, so the writer keeps every waypoint,
                // children included.
                Assert.Equal(waypoints.Select(wp => wp.Name + wp.WaypointType), back.Select(wp => wp.Name + wp.WaypointType));
                Assert.Equal(expectedLat, back.GetWaypoint("GC1").Lat);
                // The fixed terrain 2 from GpxSamples must survive the write.
                Assert.Equal(2.0, back.GetWaypoint("GC2").Terrain);
            }
        }

        /// <summary>
        /// The cases cover degrees-minutes-seconds with hemisphere letters before or after, degrees
        /// and decimal minutes, signed decimals, a missing hemisphere letter (read as east), and
        /// LV03 grid numbers in either order. Worked example: 47 + 22/60 + 58.87472/3600 =
        /// 47.38302.
        /// </summary>
        [Theory]
        [InlineData("N  47 22 58.87472 E  9 28 8.67156", 47.38302, 9.46908)]
        [InlineData("47° 22' 58.87472 N 9° 28' 8.67156 E", 47.38302, 9.46908)]
        [InlineData("S 47 22.91453 W 9 28.14453", -47.38191, -9.46908)]
        [InlineData("-40.01229 -120.12339", -40.01229, -120.12339)]
        [InlineData("47 22 58 N 9 28 8 W", 47.38278, -9.46889)]
        [InlineData("47 22 58 N 9 28 8", 47.38278, 9.46889)]
        [InlineData("N47.38193 W9.46908", 47.38193, -9.46908)]
        [InlineData("600000 200000", 46.95108, 7.43864)]
        [InlineData("200000 600000", 46.95108, 7.43864)]
        public void ParseCoordinateText(string text, double lat, double lon)
        {
            var coordinate = new WGS84Coordinate(text);
            Assert.True(coordinate.IsValid);
            // The comparison uses 4 decimal places.
            Assert.Equal(lat, coordinate.Lat, 4);
            Assert.Equal(lon, coordinate.Lon, 4);
        }

        [Theory]
        [InlineData("Hallo Welt")]
        [InlineData("47.1 8.2 9.3")]
        public void ParseCoordinateText_NoCoordinate(string text)
        {
            // Plain words fail, and so do three numbers, which are not taken as a pair.
            Assert.False(new WGS84Coordinate(text).IsValid);
        }

        [Fact]
        public void CH1903_FromWGS84_IsTheInverseOfTheLV03Parse()
        {
            // LV03 text is parsed to WGS84 and then converted back with FromWGS84Coordinate.
            var wgs84 = new WGS84Coordinate("746000 254000");

            var ch = CH1903Coordinate.FromWGS84Coordinate(wgs84.Lat, wgs84.Lon);

            // Precision 0 rounds both sides to whole metres, so the round trip must land within
            // rounding of the original grid values.
            Assert.Equal(746000, ch.East, 0);
            Assert.Equal(254000, ch.North, 0);
        }

        [Fact]
        public void DistancesAndBearings()
        {
            var zuerich = new WGS84Coordinate(47.3769, 8.5417);
            var bern = new WGS84Coordinate(46.9480, 7.4474);

            // The distance between the two cities is about 95.5 km, and the two distance methods
            // must agree within 500 m.
            Assert.Equal(95500, zuerich.Distance(bern), 500.0);
            Assert.Equal(zuerich.Distance(bern), zuerich.DistanceAccurate(bern), 500.0);
            // Moving 1000 at 90 must give a point 1000 m away, at the same latitude to 4 decimals,
            // with a larger longitude: that is, due east.
            WGS84Coordinate east = zuerich.Peilen(1000, 90);
            Assert.Equal(1000, zuerich.Distance(east), 0);
            Assert.Equal(zuerich.Lat, east.Lat, 4);
            Assert.True(east.Lon > zuerich.Lon);
        }
    }
}
