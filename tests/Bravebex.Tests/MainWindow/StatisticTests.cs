/*
 * Tests the track analysis and the difficulty/terrain statistic against GPX files written into a
 * temporary folder. The track test builds a synthetic track, runs the analysis, hands it to a
 * shown main window and then checks both the computed legs and the tooltip that a simulated mouse
 * move brings up. The statistic test reads back the HTML and filter files written next to its
 * input. The last test drives the menu with a dialog answerer, so that a file that is not GPX ends
 * in an error dialog with no route drawn.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bravebex.Statistic;
using Bravebex.Tests.GPXLib;
using GMap.NET.WindowsForms;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class StatisticTests
    {
        /// <summary>Ten minutes each of walking (1.4 m/s), standing, cycling (5 m/s) and driving (20 m/s) northwards, a point every 10 s.</summary>
        private static string Track(TempFiles tmp)
        {
            // Each tuple is latitude, longitude and seconds since the start. All points share
            // longitude 8.0, so the track runs due north.
            var points = new System.Collections.Generic.List<(double, double, int)>();
            double lat = 47.0;
            int secs = 0;
            foreach (double speed in new[] { 1.4, 0, 5, 20 })
            {
                for (int i = 0; i < 60; i++, secs += 10)
                {
                    points.Add((lat, 8.0, secs));
                    // 111195 m is roughly one degree of latitude, so each step moves speed × 10 s
                    // metres. For driving that is 20 × 10 = 200 m per step, about 0.0018°.
                    lat += speed * 10 / 111195.0;
                }
            }
            // The whole track is 240 points over 2390 s, written as one trk.
            return tmp.Write("track.gpx", GpxSamples.Header + GpxSamples.Trk("Ausfahrt", points.ToArray()) + GpxSamples.Footer);
        }

        [Fact]
        public void TrackAnalysis_SplitsTheTrackIntoLegsBySpeed_DrawsThem_WithTheSummaryAsTooltip()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                var analyse = new TrackAnalyse();
                // The analysis must run before ShowTracks, which draws the routes it has built.
                analyse.Run(new[] { Track(tmp) });
                form.ShowTracks(analyse);

                // Single() also checks that the one input track gives exactly one route.
                TrackGMapRoute route = (TrackGMapRoute)analyse.GMapRoutes.Single();
                foreach (var speedClass in new[] { Leg.SpeedClassEnum.FOOT, Leg.SpeedClassEnum.BICYCLE, Leg.SpeedClassEnum.MOTOR })
                    Assert.True(route.Legs.Distances[speedClass] > 0, speedClass.ToString());
                // The standing block spans 59 steps of 10 s (590 s) with no movement, so at least
                // 240 s must be classed as standing.
                Assert.True(route.Legs.Durations[Leg.SpeedClassEnum.STANDING] >= 240);
                // The driving block covers 59 steps of 200 m, about 11.8 km, plus the one 50 m
                // cycling step into it. The range leaves room for how the analysis draws the leg
                // boundaries.
                Assert.InRange(route.Legs.Distances[Leg.SpeedClassEnum.MOTOR], 9000, 12500);

                // The mouse over the route shows its summary.
                form.gMapControl.UpdateLocalPositions();
                // The middle point of the route, picked by index, lies on the drawn line, so a
                // move to it should hit the route.
                var onRoute = route.LocalPoints[route.LocalPoints.Count / 2];
                // OnMouseMove is protected, so reflection calls it to simulate the mouse without a
                // real input event.
                typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form.gMapControl, new object[] { new MouseEventArgs(MouseButtons.None, 0, (int)onRoute.X, (int)onRoute.Y, 0) });
                Assert.True(route.Hilighted);
                Assert.Contains("Motorfahrzeug", route.TooltipText);
                Assert.NotNull(route.Legs.ReferencePoint);
            }
        }

        [Fact]
        public void Statistic81_WritesTheDifficultyTerrainTables_AndTheFilterOfTheMissingCombinations()
        {
            using (var tmp = new TempFiles())
            {
                string gpx = tmp.Write("caches.gpx", GpxSamples.Header
                    + GpxSamples.Wpt("GC1", 47, 8, "Traditional Cache", difficulty: 1.5)
                    + GpxSamples.Wpt("GC2", 47, 8, "Traditional Cache", difficulty: 1.5)
                    + GpxSamples.Wpt("GC3", 47, 8, "Multi-cache", difficulty: 3)
                    + GpxSamples.Wpt("GC4", 47, 8, "Unknown Cache", difficulty: 5)
                    + GpxSamples.Footer);

                // The output files take the input's name with the extension changed, so they land
                // in the temporary folder.
                new Statistic813 { InputFile = gpx }.Run();

                string html = File.ReadAllText(Path.ChangeExtension(gpx, "html"));
                string filter = File.ReadAllText(Path.ChangeExtension(gpx, "txt"));
                // Splitting on "<table" yields one more piece than there are occurrences, so 3
                // pieces beyond the first mean three tables.
                Assert.Equal(3, html.Split(new[] { "<table" }, StringSplitOptions.None).Length - 1);
                // Each combination no cache of its type has is asked for; the mystery (U) D5/T2 is there.
                Assert.Contains("Difficulty = 1 AND Terrain = 1 AND g_Contains(CacheType,'T')", filter);
                // Both traditional caches are D1.5, so that combination is present and must not be
                // asked for.
                Assert.DoesNotContain("Difficulty = 1.5 AND Terrain = 2 AND g_Contains(CacheType,'T')", filter);
                // The one multi-cache covers D3 for its type, so that combination is excluded.
                Assert.DoesNotContain("Difficulty = 3 AND Terrain = 2 AND g_Contains(CacheType,'M')", filter);
                Assert.Contains("Difficulty = 5 AND Terrain = 1 AND g_Contains(CacheType,'U')", filter);
                Assert.DoesNotContain("Difficulty = 5 AND Terrain = 2 AND g_Contains(CacheType,'U')", filter);
            }
        }

        [Fact]
        public void AFileThatIsNoGpx_IsReported_AndNothingIsDrawn()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                string notGpx = tmp.Write("kein.gpx", "Das ist kein GPX.");

                // The answerer fills in the dialog that has an Open button. Every other modal
                // dialog is closed.
                var titles = Ui.AnsweringDialogs(() => Ui.ClickMenu(form, "statistikMenuItem", "tracksAnalysierenMenuItem"), dialog =>
                {
                    if (dialog.Controls.OfType<Button>().Any(b => b.Text == "Open"))
                    {
                        // The editable combo box is the file name field. The list-only boxes are
                        // skipped by their drop-down style.
                        dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = notGpx;
                        dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    }
                    else
                        dialog.Close();
                });

                // Exactly two modal windows must appear, in this order: the file dialog, then the
                // error dialog.
                Assert.Equal(new[] { "Open", "Fehler" }, titles);
                // The tracks overlay must exist but hold no route after the failed load.
                Assert.Empty(form.gMapControl.Overlays.Single(o => o.Id == "tracks").Routes);
            }
        }
    }
}
