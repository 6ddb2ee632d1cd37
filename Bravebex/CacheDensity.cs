/*
 * Finds the smallest circle that holds a given number of cache coordinates. Compute takes every
 * cache as a centre, forms the group of that cache and its nearest neighbours, and keeps the group
 * whose farthest member is closest. It hands that group to SmallestEnclosingCircle. That method
 * projects the points onto a flat plane in metres around the group's first point and runs an
 * incremental enclosing-circle search with the Inside and Circle helpers. It then converts the
 * resulting centre back to latitude and longitude.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ch.taldevik.GPXLib;

namespace Bravebex
{
    /// <summary>
    /// Der kleinste Kreis, der Anzahl Caches enthält: Mittelpunkt und Radius in Meter.
    /// </summary>
    public class CacheDensity
    {
        public int Anzahl { get; set; }
        public WGS84Coordinate Center { get; set; }
        public double Radius { get; set; }

        /// <summary>
        /// Für jeden Cache die anzahl-1 nächsten; von der engsten Gruppe der kleinste umschliessende Kreis.
        /// Null, wenn es weniger Caches als anzahl gibt.
        /// </summary>
        public static CacheDensity Compute(IList<WGS84Coordinate> caches, int anzahl)
        {
            // Returns null for a non-positive count or too few caches. Otherwise the list holds at
            // least one cache, so the loop below runs at least once.
            if (anzahl < 1 || caches.Count < anzahl)
                return null;
            IList<WGS84Coordinate> tightest = null;
            double tightestRadius = double.MaxValue;
            foreach (WGS84Coordinate center in caches)
            {
                // The centre is at distance zero from itself, so it normally belongs to its own
                // group. With anzahl 3 the group is the centre plus its two nearest caches.
                // OrderBy is stable, so ties keep their list order.
                var nearest = caches.OrderBy(c => center.Distance(c)).Take(anzahl).ToList();
                // The last entry of the sorted list is the farthest member. This radius is only
                // the spread as seen from this centre; the exact circle is computed afterwards.
                double radius = center.Distance(nearest.Last());
                // Strict less-than keeps the first group found when two groups tie.
                if (radius < tightestRadius)
                {
                    tightestRadius = radius;
                    tightest = nearest;
                }
            }
            return SmallestEnclosingCircle(tightest, anzahl);
        }

        /// <summary>
        /// Kleinster Kreis um die Punkte (Welzl, in einer örtlichen Ebene in Meter)
        /// </summary>
        private static CacheDensity SmallestEnclosingCircle(IList<WGS84Coordinate> points, int anzahl)
        {
            WGS84Coordinate origin = points[0];
            // Equirectangular approximation on a 6371 km sphere: one degree of latitude is about
            // 111195 m. A degree of longitude shrinks by the cosine of the origin latitude, about
            // 0.68 at 47 degrees.
            double metresPerDegree = 6371000 * Math.PI / 180, cos = Math.Cos(origin.Lat * Math.PI / 180);
            // Item1 is east (x) and Item2 is north (y), both in metres from the origin point.
            var xy = points.Select(p => Tuple.Create((p.Lon - origin.Lon) * cos * metresPerDegree, (p.Lat - origin.Lat) * metresPerDegree)).ToList();
            // Starts with a zero-radius circle on the first point. After step i the circle holds
            // points 0 to i.
            Tuple<double, double, double> circle = Tuple.Create(xy[0].Item1, xy[0].Item2, 0.0);
            for (int i = 1; i < xy.Count; i++)
            {
                if (Inside(circle, xy[i]))
                    continue;
                // Point i lies outside, so it must be on the boundary of the circle for points 0
                // to i. The search restarts from point i alone and adds the earlier points again.
                circle = Tuple.Create(xy[i].Item1, xy[i].Item2, 0.0);
                for (int j = 0; j < i; j++)
                {
                    if (Inside(circle, xy[j]))
                        continue;
                    // Points i and j must both be on the boundary. The circle with them as
                    // diameter is the smallest such candidate, and the k loop widens it if needed.
                    circle = Circle(xy[i], xy[j]);
                    for (int k = 0; k < j; k++)
                    {
                        // A third point outside fixes the circle as the circumcircle of i, j and
                        // k.
                        if (!Inside(circle, xy[k]))
                            circle = Circle(xy[i], xy[j], xy[k]);
                    }
                }
            }
            return new CacheDensity
            {
                Anzahl = anzahl,
                Center = new WGS84Coordinate(origin.Lat + circle.Item2 / metresPerDegree, origin.Lon + circle.Item1 / metresPerDegree / cos),
                Radius = circle.Item3
            };
        }

        private static bool Inside(Tuple<double, double, double> c, Tuple<double, double> p)
        {
            // A tolerance of a micrometre lets points on the boundary, such as those that built
            // the circle, count as inside despite rounding.
            return Math.Sqrt((p.Item1 - c.Item1) * (p.Item1 - c.Item1) + (p.Item2 - c.Item2) * (p.Item2 - c.Item2)) <= c.Item3 + 1e-6;
        }

        private static Tuple<double, double, double> Circle(Tuple<double, double> a, Tuple<double, double> b)
        {
            double x = (a.Item1 + b.Item1) / 2, y = (a.Item2 + b.Item2) / 2;
            return Tuple.Create(x, y, Math.Sqrt((a.Item1 - x) * (a.Item1 - x) + (a.Item2 - y) * (a.Item2 - y)));
        }

        private static Tuple<double, double, double> Circle(Tuple<double, double> a, Tuple<double, double> b, Tuple<double, double> c)
        {
            // d is zero exactly when the three points lie on one line, because the circumcentre
            // formula below divides by it.
            double d = 2 * (a.Item1 * (b.Item2 - c.Item2) + b.Item1 * (c.Item2 - a.Item2) + c.Item1 * (a.Item2 - b.Item2));
            if (Math.Abs(d) < 1e-12)
            {
                // auf einer Linie: der Kreis um die beiden entferntesten
                var pairs = new[] { Circle(a, b), Circle(a, c), Circle(b, c) };
                // The widest of the three pair circles has the two farthest points as its
                // diameter, so it also covers the middle point of the line.
                return pairs.OrderByDescending(p => p.Item3).First();
            }
            double a2 = a.Item1 * a.Item1 + a.Item2 * a.Item2, b2 = b.Item1 * b.Item1 + b.Item2 * b.Item2, c2 = c.Item1 * c.Item1 + c.Item2 * c.Item2;
            // Circumcentre formula. All three points lie at the same distance from it, so the
            // radius is measured to a.
            double x = (a2 * (b.Item2 - c.Item2) + b2 * (c.Item2 - a.Item2) + c2 * (a.Item2 - b.Item2)) / d;
            double y = (a2 * (c.Item1 - b.Item1) + b2 * (a.Item1 - c.Item1) + c2 * (b.Item1 - a.Item1)) / d;
            return Tuple.Create(x, y, Math.Sqrt((a.Item1 - x) * (a.Item1 - x) + (a.Item2 - y) * (a.Item2 - y)));
        }
    }
}
