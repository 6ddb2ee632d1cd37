using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AMS.Profile;
using Bravebex.HGT;
using Bravebex.Tests.GPXLib;
using GoogleMapsApi;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class ElevationTests
    {
        /// <summary>
        /// An HGT file of the cell with samples on the plane 1000 + column - 2·row (row 0 is the north edge);
        /// the sample at the cell's centre is void.
        /// </summary>
        private static void WriteHgt(string path, int size)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                for (int row = 0; row < size; row++)
                    for (int col = 0; col < size; col++)
                    {
                        // The centre sample is set to short.MinValue, the void value. Elsewhere
                        // the plane drops below zero for large rows: row 3000 at column 1800 gives
                        // -4200.
                        short sample = row == size / 2 && col == size / 2 ? short.MinValue : (short)(1000 + col - 2 * row);
                        // The high byte is written first, since HGT samples are big-endian.
                        writer.Write((byte)(sample >> 8));
                        writer.Write((byte)sample);
                    }
            }
        }

        [Fact]
        public void HgtFiles_GiveInterpolatedElevations_BelowSeaLevelToo()
        {
            using (var tmp = new TempFiles())
            {
                // A 1201-sample cell lies in the base folder and a 3601-sample cell in its srtm1
                // subfolder, so both resolutions and lookup in both places are tested.
                Directory.CreateDirectory(Path.Combine(tmp.Dir, "dem", "srtm1"));
                WriteHgt(Path.Combine(tmp.Dir, "dem", "N47E008.hgt"), 1201);
                WriteHgt(Path.Combine(tmp.Dir, "dem", "srtm1", "N46E007.hgt"), 3601);
                var model = new HgtElevationModel { BasePath = Path.Combine(tmp.Dir, "dem") };

                // The linear resolution is the number of samples per side of the cell found, or 0
                // where there is no file.
                Assert.Equal(1201, model.GetLinearResolution(47.3, 8.3));
                Assert.Equal(3601, model.GetLinearResolution(46.3, 7.3));
                Assert.Equal(0, model.GetLinearResolution(45.3, 7.3));
                // Between samples: row 300.5, column 900.25 of the 3" grid.
                Assert.Equal(1000 + 900.25 - 601, model.GetElevation(47 + (1200 - 300.5) / 1200, 8 + 900.25 / 1200), 6);
                // Latitude (3600 - 3000.5)/3600 above 46 is row 3000.5, and longitude 0.5 is
                // column 1800, so 1000 + 1800 - 6001 = -3201. Interpolation on a plane is exact.
                Assert.Equal(1000 + 1800 - 2 * 3000.5, model.GetElevation(46 + (3600 - 3000.5) / 3600, 7 + 1800.0 / 3600), 6);
                // 47.5, 8.5 falls on row 600, column 600: the void centre of the 1201 grid, which
                // gives NaN.
                Assert.True(double.IsNaN(model.GetElevation(47.5, 8.5)));
                model.Close();
                // On the north and the east edge: the samples of row 0 and of column 1200.
                var file = new HgtFile(Path.Combine(tmp.Dir, "dem", "N47E008.hgt"));
                // Latitude 48 is the north edge (row 0) and 8.5 is column 600, so 1000 + 600.
                Assert.Equal(1000 + 600, file.GetBicubicElevation(48, 8.5), 6);
                // Longitude 9 is the east edge (column 1200) and 47.75 is row 300, so 1000 + 1200
                // - 600.
                Assert.Equal(1000 + 1200 - 2 * 300, file.GetBilinearElevation(47.75, 9), 6);
                file.Close();
            }
        }

        [Fact]
        public void WithoutHgt_TheServiceGivesTheElevations_WhichAreKeptInTheCache()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (var tmp = new TempFiles())
            using (var webServices = new WebServicesStandIn())
            using (var form = Ui.NewForm())
            {
                // Under de-DE a decimal comma would spoil any number formatted with the current
                // culture on the way to or from the service.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                GoogleMaps.Elevation.Url = webServices.Url + "/maps/api/elevation/json";
                ElevationManager.Instance.OfflineMode = false;
                try
                {
                    form.Show();
                    Ui.AnsweringDialogs(() => form.OpenFromOtherInstance(tmp.Write("e.gpx", GpxSamples.Header
                        + GpxSamples.Wpt("GC1", 12.1, 34.2, "Traditional Cache") + GpxSamples.Wpt("GC2", 12.2, 34.3, "Traditional Cache") + GpxSamples.Footer) + "||||"));

                    // The stand-in computes 500 + 300·sin(7·lat)·cos(5·lon).
                    Assert.Equal(Math.Round(500 + 300 * Math.Sin(12.1 * 7) * Math.Cos(34.2 * 5), 1), form.Waypoints.GetWaypoint("GC1").Elevation);
                    // The cache database under FormHelper.DataPath is queried over a box that
                    // holds both waypoints. GC2's cached value must equal what the waypoint
                    // received.
                    var cached = new SQLiteElevationCache(Path.Combine(FormHelper.DataPath, "Cache", "Elevation.db3")).GetElevations(12.0, 34.0, 12.3, 34.4);
                    Assert.Contains(cached, e => e.Lat == 12.2 && e.Lon == 34.3 && e.Elevation == form.Waypoints.GetWaypoint("GC2").Elevation);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    ElevationManager.Instance.OfflineMode = true;
                }
            }
        }

        [Fact]
        public void PastTheLimitOfQueries_AWaypointKeepsItsElevation()
        {
            // totalQueries is private, so it is set through reflection and restored in finally. A
            // value of 1001 puts the manager past its limit before any query.
            FieldInfo totalQueries = typeof(ElevationManager).GetField("totalQueries", BindingFlags.NonPublic | BindingFlags.Instance);
            object queries = totalQueries.GetValue(ElevationManager.Instance);
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                totalQueries.SetValue(ElevationManager.Instance, 1001);
                ElevationManager.Instance.OfflineMode = false;
                try
                {
                    form.Show();
                    Ui.AnsweringDialogs(() => form.OpenFromOtherInstance(tmp.Write("e.gpx", GpxSamples.Header
                        + "<wpt lat=\"12.34\" lon=\"34.56\"><name>GC1</name><ele>512</ele><type>Geocache|Traditional Cache</type></wpt>" + GpxSamples.Footer) + "||||"));

                    // Past the limit the ele 512 from the file is kept.
                    Assert.Equal(512, form.Waypoints.GetWaypoint("GC1").Elevation);
                }
                finally
                {
                    totalQueries.SetValue(ElevationManager.Instance, queries);
                    ElevationManager.Instance.OfflineMode = true;
                }
            }
        }

        [Fact]
        public void AnUnreachableService_LeavesTheElevationOpen_WithoutError()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                // Nothing accepts connections on local port 9 here, so every query fails.
                GoogleMaps.Elevation.Url = "http://127.0.0.1:9/maps/api/elevation/json";
                ElevationManager.Instance.OfflineMode = false;
                try
                {
                    form.Show();
                    var titles = Ui.AnsweringDialogs(() => form.OpenFromOtherInstance(tmp.Write("e.gpx", GpxSamples.Header
                        + GpxSamples.Wpt("GC1", -33.1, 150.2, "Traditional Cache") + GpxSamples.Footer) + "||||"));

                    // No dialog may carry the title "Fehler", the one the unhandled-error box
                    // uses, so the failure is absorbed.
                    Assert.DoesNotContain("Fehler", titles);
                    // The waypoint has no ele in the file and gets none from the service, so it
                    // stays NaN.
                    Assert.True(double.IsNaN(form.Waypoints.GetWaypoint("GC1").Elevation));
                }
                finally
                {
                    ElevationManager.Instance.OfflineMode = true;
                }
            }
        }

        [Fact]
        public void LocationElevations_AreEqualByValue()
        {
            // Equal values must give equal objects and equal hash codes; a difference in elevation
            // alone must make them unequal.
            Assert.Equal(new LocationElevation(47.1, 8.2, 500, 30), new LocationElevation(47.1, 8.2, 500, 30));
            Assert.Equal(new LocationElevation(47.1, 8.2, 500, 30).GetHashCode(), new LocationElevation(47.1, 8.2, 500, 30).GetHashCode());
            Assert.NotEqual(new LocationElevation(47.1, 8.2, 501, 30), new LocationElevation(47.1, 8.2, 500, 30));
        }
    }
}
