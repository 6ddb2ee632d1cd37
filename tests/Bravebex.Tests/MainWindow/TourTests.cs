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
        private static readonly string[] Services = { "GoogleMapsApis", "GraphHopper", "BRouter" };

        /// <summary>Points the route services at the address for the test.</summary>
        private sealed class RouteServices : IDisposable
        {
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
            string gpx = tmp.Write("tour.gpx", GpxSamples.Header + string.Concat(Enumerable.Range(0, caches).Select(i =>
                GpxSamples.Wpt("GC" + (20 + i), 47.0 + 0.01 * Math.Sin(2 * Math.PI * (i * 5 % caches) / caches), 8.0 + 0.015 * Math.Cos(2 * Math.PI * (i * 5 % caches) / caches), "Traditional Cache"))) + GpxSamples.Footer);
            var form = new BravebexForm { CommandLineArgument = "" };
            form.Show();
            form.OpenFromOtherInstance(gpx + "||||");
            form.TravelMode = mode;
            Ui.ClickMenu(form, "tourMenuItem", "sichtbareCachesMenuItem");
            Ui.ClickMenu(form, "tourMenuItem", "tourBerechnenMenuItem");
            for (DateTime end = DateTime.Now.AddSeconds(120); form.Tour == null && DateTime.Now < end; Thread.Sleep(20))
                Application.DoEvents();
            Assert.NotNull(form.Tour);
            return form;
        }

        private static void AssertRoundTripThroughAll(Tour tour, int caches)
        {
            var legs = tour.Legs;
            Assert.Equal(caches, legs.Count);
            Assert.Equal(legs.Select(l => l.Item1.Name).OrderBy(n => n), legs.Select(l => l.Item2.Name).OrderBy(n => n));
            Assert.Equal(caches, legs.Select(l => l.Item1.Name).Distinct().Count());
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
                using (var connection = new SQLiteConnection("Data Source=" + RouteManager.Instance.sqLiteRouteCache.databasePath))
                {
                    connection.Open();
                    var command = new SQLiteCommand("SELECT polyLine FROM Route WHERE travelMode = @mode AND startLat = @lat AND startLon = @lon AND endLat = @toLat", connection);
                    command.Parameters.AddWithValue("@mode", (int)route.TravelMode);
                    command.Parameters.AddWithValue("@lat", Math.Round(leg0.Item1.Lat, 5));
                    command.Parameters.AddWithValue("@lon", Math.Round(leg0.Item1.Lon, 5));
                    command.Parameters.AddWithValue("@toLat", Math.Round(leg0.Item2.Lat, 5));
                    Assert.Equal(route.PolyLine, command.ExecuteScalar());
                }
            }
        }
    }
}
