/*
 * Tests of loading caches into the main form from a GPX file or from a GSAK database, through
 * OpenFromOtherInstance. That method takes an argument of three fields separated by "||": a path,
 * a filter and a third field. The tests check the markers, tooltips, label priorities and parent
 * links that result. They also check that a missing file or a faulty filter is reported and that
 * the caches already shown stay.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AMS.Profile;
using Bravebex.Tests.GPXLib;
using Bravebex.Tests.ProgramTests;
using ch.taldevik.GPXLib;
using GMap.NET;
using LabelPlacement;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class LoadCachesTests
    {
        /// <summary>
        /// Three caches and one parking waypoint whose parent is GC1. Only the written path is
        /// returned, so callers add the remaining fields.
        /// </summary>
        private static string Gpx(TempFiles tmp)
        {
            return tmp.Write("caches.gpx", GpxSamples.Header
                + GpxSamples.Wpt("GC1", 47.0, 8.0, "Traditional Cache", difficulty: 1)
                + GpxSamples.Wpt("GC2", 47.01, 8.02, "Event Cache", difficulty: 3)
                + GpxSamples.Wpt("GC3", 47.02, 8.04, "Multi-cache", difficulty: 4)
                + GpxSamples.Wpt("PK1", 47.005, 8.01, "Parking Area", parent: "GC1")
                + GpxSamples.Footer);
        }

        [Fact]
        public void GpxFile_ShowsItsCachesAsMarkers_WithLabelsAndTooltips()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                form.OpenFromOtherInstance(Gpx(tmp) + "||||*");
                Ui.WaitForLabels(form);

                // All four waypoints become markers, the parking waypoint included. Names are
                // sorted because the order of the dictionary's keys is not checked.
                Assert.Equal(new[] { "GC1", "GC2", "GC3", "PK1" }, form.WpToMarker.Keys.Select(wp => wp.Name).OrderBy(n => n));
                GCMarker gc2 = form.WpToMarker.Values.Single(m => m.Waypoint.Name == "GC2");
                Assert.Equal(new PointLatLng(47.01, 8.02), gc2.Position);
                // The tooltip must be a GCTooltip, and its text must begin with the cache's name.
                Assert.IsType<GCTooltip>(gc2.ToolTip);
                Assert.StartsWith("GC2 GC2 desc", gc2.ToolTipText);
                Assert.All(form.WpToMarker.Values, m => Assert.False(PlacementManager.Instance.GetLabelPos(m).Unplacable));
                // Labels take their priority from the waypoint type: parking 2, events 5, the others 1.
                Assert.Equal(new[] { 1, 5, 1, 2 }, new[] { "GC1", "GC2", "GC3", "PK1" }.Select(n => PlacementManager.Instance.GetLabelPos(form.WpToMarker.Values.Single(m => m.Waypoint.Name == n)).Priority));
            }
        }

        [Fact]
        public void GsakDatabase_WithFilter_ShowsTheMatchingCachesAndTheirAskedWaypoints()
        {
            using (var run = new ProgramRun())
            using (var form = Ui.NewForm())
            {
                // GC1 has difficulty 1, GC2 has 2.5 and GC3 has 4. GC1 and GC2 each have a parking
                // waypoint, and GC2 also has a reference point.
                string db = run.MakeGsakDatabase(
                    "INSERT INTO Caches(Code, Name, CacheType, Difficulty, Terrain, Latitude, Longitude) VALUES "
                    + "('GC1', 'Eins', 'T', 1, 1, 47.0, 8.0), ('GC2', 'Zwei', 'M', 2.5, 1, 47.01, 8.01), ('GC3', 'Drei', 'U', 4, 1, 47.02, 8.02)",
                    "INSERT INTO Waypoints VALUES ('GC2', 'PK2', 'Parkplatz', 'Parking Area', 47.011, 8.011), ('GC2', 'RF2', 'Referenz', 'Reference Point', 47.012, 8.012),"
                    + " ('GC1', 'PK1', 'Parkplatz', 'Parking Area', 47.001, 8.001)");
                form.Show();

                // The filter "Difficulty >= 2" keeps GC2 and GC3 only. With "P" as the third
                // field, GC2's parking waypoint PK2 is loaded, but its reference point RF2 is not.
                // PK1 is dropped as well, because its cache GC1 is filtered out.
                form.OpenFromOtherInstance(db + "||Difficulty >= 2||P");

                Assert.Equal(new[] { "GC2", "GC3", "PK2" }, form.Waypoints.Select(wp => wp.Name).OrderBy(n => n));
                // The CacheType code "M" is loaded as a multi-cache.
                Assert.Equal(WAYPOINT_TYPE.MULTI, form.Waypoints.GetWaypoint("GC2").WaypointType);
                // The loaded PK2 must point to the very GC2 object in the list, not to a copy of
                // it.
                Assert.Same(form.Waypoints.GetWaypoint("GC2"), form.Waypoints.GetWaypoint("PK2").Parent);
            }
        }

        [Theory]
        [InlineData("missing.gpx||||")]
        [InlineData("gsak||Difficulty >>> 2||")]
        public void AFileThatIsMissing_OrAFilterThatIsNoSql_IsReported_AndTheMapStays(string argument)
        {
            using (var tmp = new TempFiles())
            using (var run = new ProgramRun())
            using (var form = Ui.NewForm())
            {
                string db = run.MakeGsakDatabase();
                form.Show();
                // Four markers are loaded first, so the test can tell that the failed second load
                // left them in place.
                form.OpenFromOtherInstance(Gpx(tmp) + "||||*");

                var titles = Ui.AnsweringDialogs(() => form.OpenFromOtherInstance(argument.Replace("missing.gpx", Path.Combine(tmp.Dir, "missing.gpx")).Replace("gsak", db)));

                // Each failing argument must raise exactly one dialog, titled "Fehler".
                Assert.Equal(new[] { "Fehler" }, titles);
                Assert.Equal(4, form.WpToMarker.Count);
            }
        }
    }
}
