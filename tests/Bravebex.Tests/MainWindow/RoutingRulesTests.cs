/*
 * Tests of the routing helpers: the polyline codec, Douglas-Peucker reduction, the two direction
 * parsers, the SQLite route cache and the tour optimisation. Most tests build small inputs by hand
 * and check the exact numbers. The two tour tests fill each city's Fitnesses row themselves after
 * InitAll, so the optimiser only sees the distances given. The population test runs on a task with
 * a timeout, so a creation that does not end fails the test instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravebex.Utils;
using ch.taldevik.GPXLib;
using GMap.NET;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class RoutingRulesTests
    {
        [Fact]
        public void PolyLine_EncodesAndDecodesGooglesExample()
        {
            var points = new[] { new WGS84Coordinate(38.5, -120.2), new WGS84Coordinate(40.7, -120.95), new WGS84Coordinate(43.252, -126.453) };

            // The decoded points are compared through ToString, which checks them to the precision
            // that ToString prints rather than as exact doubles.
            Assert.Equal("_p~iF~ps|U_ulLnnqC_mqNvxq`@", GooglePolyLine.EncodeLatLong(points));
            Assert.Equal(points.Select(p => p.ToString()), GooglePolyLine.DecodeLatLong("_p~iF~ps|U_ulLnnqC_mqNvxq`@").Select(p => p.ToString()));
        }

        [Fact]
        public void DouglasPeucker_DropsPointsCloserThanTheToleranceToTheLine()
        {
            // 0.00005° of latitude is about 5.5 m.
            var line = new List<PointLatLng> { new PointLatLng(47, 8), new PointLatLng(47.00005, 8.001), new PointLatLng(46.99995, 8.002), new PointLatLng(47, 8.003) };

            // Both middle points lie about 5.5 m off the line from the first point to the last. A
            // tolerance of 20 removes them, while 3 keeps all four points, so the tolerance acts
            // in metres here.
            Assert.Equal(new[] { line[0], line[3] }, new DouglasPeuckerReduction().Reduce(line, 20));
            Assert.Equal(line, new DouglasPeuckerReduction().Reduce(line, 3));
        }

        [Fact]
        public void DirectionParsers_ReadPointsDistanceAndDuration()
        {
            var dragDir = new DragDirParser("{tooltipHtml:\" (1.5\\x26#160;km / 1 hour 12 mins)\",polylines:[{id:\"route0\",points:\"_p~iF~ps|U_ulLnnqC\",levels:\"BB\"}]}");
            Assert.Equal(new[] { new PointLatLng(38.5, -120.2), new PointLatLng(40.7, -120.95) }, dragDir.LatLngRoute);
            // "1.5 km" becomes 1500 m, and "1 hour 12 mins" becomes (60 + 12) · 60 = 4320 s.
            Assert.Equal((1500.0, 4320.0), (dragDir.Distance, dragDir.Duration));

            var json = new JsonDirParser("{ \"routes\" : [ { \"legs\" : [ { \"duration\" : { \"value\" : 600 } }, { \"duration\" : { \"value\" : 90 } } ], "
                + "\"overview_polyline\" : { \"points\" : \"_p~iF~ps|U\" } } ], \"status\" : \"OK\" }");
            // Only the first point of the overview polyline is given, so one point is decoded.
            Assert.Equal(new[] { new PointLatLng(38.5, -120.2) }, json.LatLngRoute);
            // The durations of the legs are summed: 600 + 90 = 690 s.
            Assert.Equal(690, json.Duration);
            // Truncated JSON decodes to null instead of throwing.
            Assert.Null(JSON.JsonDecode("{ \"a\" : "));
        }

        [Fact]
        public void RouteCache_FindsRoutesByRoundedKey_AndDropsOldOnes()
        {
            using (var tmp = new TempFiles())
            {
                var cache = new SQLiteRouteCache(System.IO.Path.Combine(tmp.Dir, "routes.db3"));
                cache.InsertRoute(47.123456, 8.5, 47.2, 8.6, TRAVEL_MODE.OSM_FOOT, "_p~iF~ps|U_ulLnnqC", 1234.56, 600, 1);

                // A start latitude 0.000005° off the stored one is still found, while one
                // 0.000014° off is not. A lookup with the last argument 0 instead of 1 finds
                // nothing.
                Assert.NotNull(cache.GetRoute(new PointLatLng(47.123461, 8.5), new PointLatLng(47.2, 8.6), TRAVEL_MODE.OSM_FOOT, 1));
                Assert.Null(cache.GetRoute(new PointLatLng(47.12347, 8.5), new PointLatLng(47.2, 8.6), TRAVEL_MODE.OSM_FOOT, 1));
                Assert.Null(cache.GetRoute(new PointLatLng(47.123456, 8.5), new PointLatLng(47.2, 8.6), TRAVEL_MODE.OSM_FOOT, 0));
                // CleanUpDB(1) removes nothing just after the insert. CleanUpDB(-1) removes the
                // one route.
                Assert.Equal(0, cache.CleanUpDB(1));
                Assert.Equal(1, cache.CleanUpDB(-1));
            }
        }

        [Fact]
        public void TwoOpt_UncrossesATour_AndTheFitnessIsTheSumOfItsEdges()
        {
            // Four corners of a square; the tour 0-2-1-3 crosses itself.
            var cities = new Cities();
            foreach (var p in new[] { (0, 0), (0, 1), (1, 1), (1, 0) })
                cities.Add(new Waypoint("WP" + p, 47 + p.Item1 * 0.01, 8 + p.Item2 * 0.01, 0));
            cities.InitAll();
            foreach (City from in cities)
                foreach (City to in cities)
                    from.Fitnesses[to.CityIndex] = (float)CoordinateHelper.Distance(from.Waypoint.ToPointLatLng(), to.Waypoint.ToPointLatLng());
            var tour = new Tour(cities);
            int[] crossing = { 0, 2, 1, 3 };
            for (int k = 0; k < 4; k++)
            {
                // Links each city in the order 0-2-1-3 to the next one in the array, in both
                // directions. This closes the tour, with 0→2 and 1→3 as crossing diagonals.
                tour[crossing[k]].ConnectionPrev = crossing[(k + 1) % 4];
                tour[crossing[(k + 1) % 4]].ConnectionNext = crossing[k];
            }
            tour.DetermineTourFitness(false);
            double crossed = tour.TourFitness;

            // The Random is seeded with 1, so the same 2-opt moves are tried on every run.
            tour.Opt2(2, new Random(1), false);
            tour.DetermineTourFitness(false);

            Assert.True(tour.TourFitness < crossed);
            // 0.01° is 1112 m north-south and 758 m east-west here.
            Assert.Equal(2 * 1112 + 2 * 758, tour.TourFitness, 60.0);
            // Each city must still be the next one of the city before it, so the move left the
            // links consistent.
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(i, tour[tour[i].ConnectionPrev].ConnectionNext));
        }

        [Fact]
        public void APopulation_ThatTakesOnlyCloseCities_IsBuiltWhenTheyAreUsedUp()
        {
            // Six cities in a row, each with its next neighbour as its only close city.
            var cities = new Cities();
            for (int i = 0; i < 6; i++)
                cities.Add(new Waypoint("WP" + i, 47 + i * 0.01, 8, 0));
            cities.InitAll();
            foreach (City from in cities)
            {
                foreach (City to in cities)
                    from.Fitnesses[to.CityIndex] = Math.Abs(from.CityIndex - to.CityIndex);
                from.FindClosestCities(1);
            }
            // The type is loaded by name from the assembly that holds Tour and created with its
            // parameterless constructor.
            object population = Activator.CreateInstance(typeof(Tour).Assembly.GetType("Bravebex.Population"));

            var create = System.Threading.Tasks.Task.Run(() => population.GetType().GetMethod("CreateRandomPopulation")
                .Invoke(population, new object[] { 4, cities, new ThreadSafeRandom(1), 100, 0 }));

            // Creation must finish within 10 s.
            Assert.True(create.Wait(10000));
        }
    }
}
