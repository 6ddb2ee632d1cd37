/*
 * Simplifies a polyline of latitude/longitude points by the Douglas-Peucker method. The public
 * Reduce marks both endpoints in a keep array, and the recursive Reduce marks every further point
 * that must stay. DistanceToSegment measures the metres from a point to a chord in a flat local
 * approximation. The kept points come back in their original order.
 */
using System;
using System.Collections.Generic;
using GMap.NET;

namespace Bravebex.Utils
{
    /// <summary>
    /// Vereinfacht eine Linie nach Douglas-Peucker: Punkte, die weniger als die Toleranz (Meter) von der
    /// Verbindung ihrer Nachbarn abweichen, fallen weg. Anfang und Ende bleiben immer.
    /// </summary>
    public class DouglasPeuckerReduction
    {
        public List<PointLatLng> Reduce(List<PointLatLng> points, double tolerance)
        {
            // Fewer than three points leave nothing to drop; a copy is returned, so the caller
            // never shares the input list.
            if (points.Count < 3)
                return new List<PointLatLng>(points);
            bool[] keep = new bool[points.Count];
            keep[0] = keep[points.Count - 1] = true;
            Reduce(points, 0, points.Count - 1, tolerance, keep);
            List<PointLatLng> result = new List<PointLatLng>();
            for (int i = 0; i < points.Count; i++)
            {
                if (keep[i])
                    result.Add(points[i]);
            }
            return result;
        }

        private static void Reduce(List<PointLatLng> points, int first, int last, double tolerance, bool[] keep)
        {
            double maxDistance = 0;
            int farthest = 0;
            // Finds the interior point farthest from the chord first–last; a span with no interior
            // point does nothing.
            for (int i = first + 1; i < last; i++)
            {
                double distance = DistanceToSegment(points[i], points[first], points[last]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farthest = i;
                }
            }
            // If even the farthest point lies within the tolerance, every point between first and
            // last is dropped; otherwise it stays and both halves are handled the same way,
            // sharing it as an endpoint.
            if (maxDistance > tolerance)
            {
                keep[farthest] = true;
                Reduce(points, first, farthest, tolerance, keep);
                Reduce(points, farthest, last, tolerance, keep);
            }
        }

        /// <summary>
        /// Abstand in Metern, in einer örtlichen Ebene um den Anfang der Strecke
        /// </summary>
        private static double DistanceToSegment(PointLatLng p, PointLatLng a, PointLatLng b)
        {
            // About 111195 m per degree on a sphere of radius 6371 km; longitude differences are
            // shortened by the cosine of a's latitude.
            const double metresPerDegree = 6371000 * Math.PI / 180;
            double cos = Math.Cos(a.Lat * Math.PI / 180);
            double px = (p.Lng - a.Lng) * cos * metresPerDegree, py = (p.Lat - a.Lat) * metresPerDegree;
            double bx = (b.Lng - a.Lng) * cos * metresPerDegree, by = (b.Lat - a.Lat) * metresPerDegree;
            double length2 = bx * bx + by * by;
            // t projects p onto a→b, clamped to the segment, so points past an end measure to that
            // end, and a zero-length segment gives the distance to a. Example: a = (0, 0), b = (0,
            // 1), p = (0.001, 0.5) as lat/lng give t = 0.5 and about 111 m.
            double t = length2 == 0 ? 0 : Math.Max(0, Math.Min(1, (px * bx + py * by) / length2));
            double dx = px - t * bx, dy = py - t * by;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
