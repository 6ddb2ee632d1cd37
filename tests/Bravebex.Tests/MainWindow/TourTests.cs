using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AMS.Profile;
using Bravebex.Tests.GPXLib;
using Bravebex.Tests.ProgramTests;
using ch.taldevik.GPXLib;
using GMap.NET;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class TourTests
    {
        /// <summary>
        /// These are the profile entry names under the WebServices section that RouteServices
        /// overrides.
        /// </summary>
        private static readonly string[] Services = { "GoogleMapsApis", "GraphHopper", "BRouter" };

        /// <summary>Points the route services at the address for the test.</summary>
        private sealed class RouteServices : IDisposable
        {
            /// <summary>
            /// The profile is shared by the whole process, so the setting holds for every route
            /// call until Dispose.
            /// </summary>
            public RouteServices(string url)
            {
                foreach (string service in Services)
                    FormHelper.GetProfile().SetValue("WebServices", service, url);
            }

            public void Dispose()
            {
                foreach (string service in Services)
                    FormHelper.GetProfile().RemoveEntry("WebServices", service);
            }
        }

        /// <summary>Loads caches on a small circle (so the best round trip goes round it), takes them into the tour and plans it.</summary>
        private static BravebexForm PlanTour(TempFiles tmp, TRAVEL_MODE mode, int caches)
        {
            // Cache i sits at angle 360° × (5i mod n) / n. With six caches, GC21 is at 300° and
            // GC22 at 240°. The longitude radius is 0.015° against 0.01° of latitude, because at
            // 47° a degree of longitude is only about 0.68 as long. The ring is therefore nearly
            // circular, about 1.1 km across each radius.
            string gpx = tmp.Write("tour.gpx", GpxSamples.Header + string.Concat(Enumerable.Range(0, caches).Select(i =>
                GpxSamples.Wpt("GC" + (20 + i), 47.0 + 0.01 * Math.Sin(2 * Math.PI * (i * 5 % caches) / caches), 8.0 + 0.015 * Math.Cos(2 * Math.PI * (i * 5 % caches) / caches), "Traditional Cache"))) + GpxSamples.Footer);
            var form = Ui.NewForm();
            form.Show();
            // The string appended to the file path is passed exactly as the other-instance
            // argument requires.
            form.OpenFromOtherInstance(gpx + "||||");
            // The travel mode has to be set before planning starts, because it decides which
            // services route the legs.
            form.TravelMode = mode;
            Ui.ClickMenu(form, "tourMenuItem", "sichtbareCachesMenuItem");
            Ui.ClickMenu(form, "tourMenuItem", "tourBerechnenMenuItem");
            // Planning finishes in the background and only then sets Tour. DoEvents keeps the
            // window's message loop running while the test waits, for up to 120 s.
            for (DateTime end = DateTime.Now.AddSeconds(120); form.Tour == null && DateTime.Now < end; Thread.Sleep(20))
                Application.DoEvents();
            Assert.NotNull(form.Tour);
            return form;
        }

        private static void AssertRoundTripThroughAll(Tour tour, int caches)
        {
            var legs = tour.Legs;
            Assert.Equal(caches, legs.Count);
            // Comparing the sorted start names with the sorted end names shows that every cache is
            // left and reached equally often.
            Assert.Equal(legs.Select(l => l.Item1.Name).OrderBy(n => n), legs.Select(l => l.Item2.Name).OrderBy(n => n));
            // Distinct start names equal to the cache count mean that no cache is started from
            // twice.
            Assert.Equal(caches, legs.Select(l => l.Item1.Name).Distinct().Count());
            // The end of each leg must be the start of the next. The modulo makes the last leg
            // close back to the first; with 4 legs, leg 3's end must equal leg 0's start.
            for (int i = 0; i < legs.Count; i++)
                Assert.Equal(legs[i].Item2, legs[(i + 1) % legs.Count].Item1);
        }

        [Fact]
        public void Beeline_RoundTripThroughEveryCache_IsDrawnWithItsLength()
        {
            using (var tmp = new TempFiles())
            using (var form = PlanTour(tmp, TRAVEL_MODE.BEELINE, 6))
            {
                AssertRoundTripThroughAll(form.Tour, 6);
                // Round the hexagon: six sides of about 1.1 km, beelines counted 1.5 times.
                Assert.InRange(form.Tour.TourDistance, 9500, 10700);
                Assert.Contains("km", Ui.Control<StatusStrip>(form, "statusStrip").Items[0].Text);
                // Each of the six legs is drawn as its own route.
                Assert.Equal(6, form.gMapControl.Overlays.Single(o => o.Id == "routes").Routes.Count);
            }
        }

        [Theory]
        [InlineData(TRAVEL_MODE.GOOGLE_WALK)]
        [InlineData(TRAVEL_MODE.OSM_BICYCLE)]
        [InlineData(TRAVEL_MODE.BING_CAR)]
        [InlineData(TRAVEL_MODE.GRAPHHOPPER_FOOT)]
        [InlineData(TRAVEL_MODE.BROUTER)]
        [InlineData(TRAVEL_MODE.CAR_OPTIMUM)]
        public void RoutedModes_PlanTheTour_AndKeepTheRoutesInTheDatabase(TRAVEL_MODE mode)
        {
            using (var tmp = new TempFiles())
            using (var webServices = new WebServicesStandIn())
            using (new RouteServices(webServices.Url))
            using (var form = PlanTour(tmp, mode, 4))
            {
                AssertRoundTripThroughAll(form.Tour, 4);
                Assert.All(form.Tour.Legs, leg => Assert.NotEqual(TRAVEL_MODE.BEELINE_ERROR, form.Tour.Cities.GetRoute(leg.Item1, leg.Item2).TravelMode));

                // The next run reads them from RouteDBV3.db3.
                var leg0 = form.Tour.Legs[0];
                GCRoute route = form.Tour.Cities.GetRoute(leg0.Item1, leg0.Item2);
                // The test reads the database file the route cache uses and queries it directly,
                // checking what was stored rather than what the cache returns.
                using (var connection = new SQLiteConnection("Data Source=" + RouteManager.Instance.sqLiteRouteCache.databasePath))
                {
                    connection.Open();
                    var command = new SQLiteCommand("SELECT polyLine FROM Route WHERE travelMode = @mode AND startLat = @lat AND startLon = @lon AND endLat = @toLat", connection);
                    command.Parameters.AddWithValue("@mode", (int)route.TravelMode);
                    // The coordinates are rounded to 5 decimals so that they match the stored key
                    // values; the unrounded ring values would find no row.
                    command.Parameters.AddWithValue("@lat", Math.Round(leg0.Item1.Lat, 5));
                    command.Parameters.AddWithValue("@lon", Math.Round(leg0.Item1.Lon, 5));
                    command.Parameters.AddWithValue("@toLat", Math.Round(leg0.Item2.Lat, 5));
                    // ExecuteScalar returns the first row's polyLine, or null if no row matches,
                    // so a missing route fails here.
                    Assert.Equal(route.PolyLine, command.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void CachedRoutes_ArePreloadedForAnArea_AndDeletedInTheVisibleArea()
        {
            using (var tmp = new TempFiles())
            using (var webServices = new WebServicesStandIn())
            using (new RouteServices(webServices.Url))
            using (var form = PlanTour(tmp, TRAVEL_MODE.GOOGLE_DRIVE, 3))
            {
                // The preload runs first, so the routes are loaded before the delete that follows.
                Ui.ClickMenu(form, "tourMenuItem", "routenMenuItem", "routenLadenMenuItem");
                Assert.True(RouteManager.Instance.Preloaded);

                Ui.ClickMenu(form, "tourMenuItem", "routenMenuItem", "routenLoeschenMenuItem");

                string status = Ui.Control<StatusStrip>(form, "statusStrip").Items[0].Text;
                Assert.EndsWith(" gespeicherte Routen gelöscht", status);
                // The count is the first space-separated word of the status text, and it must be
                // at least six.
                Assert.True(int.Parse(status.Split(' ')[0]) >= 6);
                var leg = form.Tour.Legs[0];
                // After the delete, the first leg's route is no longer found in the cache for the
                // mode it was planned with.
                Assert.Null(RouteManager.Instance.sqLiteRouteCache.GetRoute(leg.Item1.ToPointLatLng(), leg.Item2.ToPointLatLng(), TRAVEL_MODE.GOOGLE_DRIVE, 1));
            }
        }

        [Fact]
        public void RouteImporter_ImportsOldRouteFiles()
        {
            using (var run = new ProgramRun())
            {
                string folder = Path.Combine(run.DataPath, "Cache", "RouteCache");
                Directory.CreateDirectory(folder);
                // The file name carries the start point 47.0,8.0 and the end point 47.1,8.1. The
                // content holds the tooltip with distance and time, and the encoded polyline.
                File.WriteAllText(Path.Combine(folder, "saddr=@47.0,8.0&daddr=@47.1,8.1.drag"),
                    "{tooltipHtml:\" (12.3\\x26#160;km / 1 hour 5 mins)\",polylines:[{id:\"route0\",points:\"_ajgHo}|o@_pR_pR\",levels:\"BB\",numLevels:4,zoomFactor:16}]}");

                // The program is run as its own process with the importer argument, and it must
                // exit within 30 s.
                Assert.True(run.Start("routeimporter").WaitForExit(30000));

                // The importer writes to RouteDB.db3, not to the RouteDBV3.db3 used above.
                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(run.DataPath, "Cache", "RouteDB.db3")))
                {
                    connection.Open();
                    var reader = new SQLiteCommand("SELECT startLat, endLon, travelMode, polyLine, distance, duration FROM Route", connection).ExecuteReader();
                    Assert.True(reader.Read());
                    // 12.3 km gives 12300 m, and 1 hour 5 mins gives 3600 + 300 = 3900 s. The
                    // start latitude comes from saddr and the end longitude from daddr, while the
                    // polyline is stored unchanged.
                    Assert.Equal(new object[] { 47.0, 8.1, 30L, "_ajgHo}|o@_pR_pR", 12300.0, 3900.0 }, Enumerable.Range(0, 6).Select(reader.GetValue));
                }
            }
        }

        [Fact]
        public void AFailingRouteService_GivesBeelineErrorLegs_AndTheTourIsPlanned()
        {
            using (var tmp = new TempFiles())
            using (new RouteServices("http://127.0.0.1:9"))
            using (var form = PlanTour(tmp, TRAVEL_MODE.GRAPHHOPPER_BICYCLE, 6))
            {
                // Every leg of the final order was routed (2-opt runs before).
                AssertRoundTripThroughAll(form.Tour, 6);
                // Every leg of the planned tour carries BEELINE_ERROR, yet the tour is still
                // planned.
                Assert.All(form.Tour.Legs, leg => Assert.Equal(TRAVEL_MODE.BEELINE_ERROR, form.Tour.Cities.GetRoute(leg.Item1, leg.Item2).TravelMode));
            }
        }

        [Fact]
        public void Stop_EndsTheRoutingOfTheLegs()
        {
            // Port 0 lets the system pick a free port, and LocalEndpoint then gives the address
            // and port for the service URL.
            var service = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            service.Start();
            using (var tmp = new TempFiles())
            using (new RouteServices("http://" + service.LocalEndpoint))
            using (var form = Ui.NewForm())
            {
                form.Show();
                // Six caches at distinct points form the tour that is about to be stopped.
                form.OpenFromOtherInstance(tmp.Write("tour.gpx", GpxSamples.Header + string.Concat(Enumerable.Range(0, 6).Select(i => GpxSamples.Wpt("GC" + i, 46.3 + 0.01 * (i % 3), 7.1 + 0.01 * i, "Traditional Cache"))) + GpxSamples.Footer) + "||||");
                form.TravelMode = TRAVEL_MODE.GRAPHHOPPER_CAR;
                Ui.ClickMenu(form, "tourMenuItem", "sichtbareCachesMenuItem");
                Ui.ClickMenu(form, "tourMenuItem", "tourBerechnenMenuItem");
                // Stop while the first leg is routed; the service answers each request with an error.
                int requests = 0;
                Func<string> status = () => Ui.Control<StatusStrip>(form, "statusStrip").Items[0].Text;
                // The loop stops as soon as the status reports the abort, or after 60 s.
                for (DateTime end = DateTime.Now.AddSeconds(60); !status().Contains("abgebrochen") && DateTime.Now < end; Thread.Sleep(20))
                {
                    // The message loop must keep running so that the background planning and the
                    // stop click can be processed.
                    Application.DoEvents();
                    // AcceptTcpClient blocks, so a connection is only taken when one is waiting;
                    // otherwise the window would freeze.
                    if (!service.Pending())
                        continue;
                    // Stop is clicked before the first request is answered, so routing is
                    // cancelled while that leg is still in flight.
                    if (requests++ == 0)
                        Ui.ClickMenu(form, "tourMenuItem", "stoppMenuItem");
                    // A bare HTTP 503 is written and the connection closed, so each request fails
                    // quickly instead of hanging.
                    byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 503 Service Unavailable\r\n\r\n");
                    using (var client = service.AcceptTcpClient())
                        client.GetStream().Write(answer, 0, answer.Length);
                }
                service.Stop();

                Assert.Equal("Die Berechnung der Tour wurde abgebrochen.", status());
                // A second request would mean that routing went on to another leg after the stop.
                Assert.Equal(1, requests);
            }
        }

        [Fact]
        public void Optimum_TakesTheBestRouteOfTheServices()
        {
            using (var webServices = new WebServicesStandIn())
            using (new RouteServices(webServices.Url))
            {
                FormHelper.GetProfile().SetValue("WebServices", "GraphHopper", "http://127.0.0.1:9");
                var from = new PointLatLng(46.5, 7.5);
                var to = new PointLatLng(46.51, 7.53);
                // Routes stored by earlier runs are dropped, so that none is found.
                RouteManager.Instance.sqLiteRouteCache.CleanUpDB(-1);
                // Without leave to generate, or offline, a beeline stands in; it is not kept for the routed calls after.
                Assert.Equal(TRAVEL_MODE.BEELINE, RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.FOOT_OPTIMUM, false).TravelMode);
                // Offline mode is reset before the assert, so a failing assert does not leave the
                // shared singleton offline for later tests.
                RouteManager.Instance.OfflineMode = true;
                TRAVEL_MODE offline = RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.GOOGLE_WALK, true).TravelMode;
                RouteManager.Instance.OfflineMode = false;
                Assert.Equal(TRAVEL_MODE.BEELINE, offline);

                GCRoute best = RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.FOOT_OPTIMUM, true);

                // GraphHopper fails and gives a beeline at ten times its length; Google or Bing wins.
                Assert.Contains(best.TravelMode, new[] { TRAVEL_MODE.GOOGLE_WALK, TRAVEL_MODE.BING_FOOT });
                // Each service's own result is also checked: Google routes, while GraphHopper
                // yields the error beeline.
                Assert.Equal(TRAVEL_MODE.GOOGLE_WALK, RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.GOOGLE_WALK, true).TravelMode);
                Assert.Equal(TRAVEL_MODE.BEELINE_ERROR, RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.GRAPHHOPPER_FOOT, true).TravelMode);
            }
        }

        [Fact]
        public void OptimumWithoutGenerating_TakesAStoredRouteOutsideThePreloadedArea_AndRoutesNoOther()
        {
            var from = new PointLatLng(46.2, 7.2);
            var to = new PointLatLng(46.21, 7.23);
            // Preloading an area far from the two points, around 45°/6°, puts them outside the
            // preloaded area.
            RouteManager.Instance.LoadRoutes(new PointLatLng(45, 6), new PointLatLng(45.1, 6.1), TRAVEL_MODE.GOOGLE_WALK);
            // The route is stored by hand for the walking mode only, so any other mode's route
            // would have to be generated.
            RouteManager.Instance.sqLiteRouteCache.InsertRoute(from.Lat, from.Lng, to.Lat, to.Lng, TRAVEL_MODE.GOOGLE_WALK,
                Bravebex.Utils.GooglePolyLine.EncodeLatLong(new[] { new WGS84Coordinate(from.Lat, from.Lng), new WGS84Coordinate(to.Lat, to.Lng) }), 3000, 2400, 1);

            // The false argument is what the earlier test calls leave to generate. Without it, the
            // stored route must be taken.
            GCRoute best = RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.FOOT_OPTIMUM, false);

            Assert.Equal(TRAVEL_MODE.GOOGLE_WALK, best.TravelMode);
            // Nothing was stored for OSM walking, so that service was not called.
            Assert.Null(RouteManager.Instance.sqLiteRouteCache.GetRoute(from, to, TRAVEL_MODE.OSM_FOOT, 1));
        }

        [Fact]
        public void AServiceThatThrows_LetsTheNextCallForTheRouteGoOnAtOnce()
        {
            using (new RouteServices("http://127.0.0.1:9"))
            {
                var from = new PointLatLng(46.3, 7.3);
                var to = new PointLatLng(46.31, 7.33);
                // The service address is expected to fail, so the call throws rather than
                // returning a beeline.
                Assert.ThrowsAny<System.Net.WebException>(() => RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.GOOGLE_DRIVE, true));

                // The second call is timed to check that it is not held up by the first failure.
                // It must still throw, and within 5 s.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Assert.ThrowsAny<System.Net.WebException>(() => RouteManager.Instance.GetRoute(from, to, 15, TRAVEL_MODE.GOOGLE_DRIVE, true));
                Assert.True(watch.ElapsedMilliseconds < 5000);
            }
        }

        [Fact]
        public void ElevationProfile_ShowsDistanceElevationsAndWalkingTime_AndPrints()
        {
            using (var tmp = new TempFiles())
            using (var form = PlanTour(tmp, TRAVEL_MODE.BEELINE, 4))
            {
                Ui.ClickMenu(form, "tourMenuItem", "hoehenprofilMenuItem");
                // The profile window is found among the open forms by its title prefix, since the
                // menu click does not return it.
                Form profile = Application.OpenForms.Cast<Form>().Single(f => f.Text.StartsWith("Höhenprofil"));
                try
                {
                    Assert.Equal("Höhenprofil (Luftlinie)", profile.Text);
                    // Four legs round the circle, each about 1.6 km as beeline.
                    Assert.InRange(double.Parse(Ui.Control<TextBox>(profile, "textBoxDistanz").Text.TrimEnd('k', 'm')), 4.0, 8.0);
                    // The text has the form +ascent m/-descent m, for example "+12m/-12m".
                    Assert.Matches(@"^\+\d+m/-\d+m$", Ui.Control<TextBox>(profile, "textBoxHoehenmeter").Text);
                    // The walking time has the form hours:minutes, with two minute digits.
                    Assert.Matches(@"^\d+:\d\d$", Ui.Control<TextBox>(profile, "textBoxWanderzeit").Text);
                    // The chart has more points than there are caches, so it plots more than the
                    // legs' endpoints.
                    Assert.True(Ui.Control<System.Windows.Forms.DataVisualization.Charting.Chart>(profile, "elevationChart").Series[0].Points.Count > 4);

                    // The print command is reached through the profile's own menu. The dialogs it
                    // opens are closed, and their titles are collected.
                    var titles = Ui.AnsweringDialogs(() => ((ToolStripMenuItem)((MenuStrip)profile.Controls.Find("menuStripElevationForm", true).Single()).Items[0]).DropDownItems["druckenMenuItem"].PerformClick());
                    Assert.NotEmpty(titles);
                }
                finally
                {
                    // The profile window is closed even when an assert fails, so it does not stay
                    // open for later tests.
                    profile.Close();
                }
            }
        }
    }
}
