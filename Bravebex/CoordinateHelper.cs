/*
 * Extension methods that convert between the GPX library's coordinate types and GMap.NET's
 * PointLatLng, and measure distances between points.
 */
using ch.taldevik.GPXLib;
using ch.taldevik.GPXLib.src;
using GMap.NET;
using GMap.NET.MapProviders;
using System;
using System.Collections.Generic;

namespace Bravebex
{
    public static class CoordinateHelper
    {
        public static PointLatLng ToPointLatLng(this ICoordinate coordinate)
        {
            // Y becomes latitude and X longitude, each rounded to five decimals with midpoints
            // away from zero, e.g. 8.1234567 becomes 8.12346.
            return new PointLatLng(Math.Round(coordinate.Y, 5, MidpointRounding.AwayFromZero),
                Math.Round(coordinate.X, 5, MidpointRounding.AwayFromZero));
        }

        public static WGS84Coordinate ToWGS84(this PointLatLng pointLatLng)
        {
            return new WGS84Coordinate(Math.Round(pointLatLng.Lat, 5, MidpointRounding.AwayFromZero),
                Math.Round(pointLatLng.Lng, 5, MidpointRounding.AwayFromZero));
        }

        public static IList<WGS84Coordinate> ToWGS84(this IList<PointLatLng> pointLatLngs)
        {
            // One converted coordinate per input point, in the same order.
            List<WGS84Coordinate> result = new List<WGS84Coordinate>(pointLatLngs.Count);
            foreach (PointLatLng pointLatLng in pointLatLngs)
            {
                result.Add(pointLatLng.ToWGS84());
            }

            return result;
        }

        public static CH1903Coordinate ToCH1903(this PointLatLng pointLatLng)
        {
            return CH1903Coordinate.FromWGS84Coordinate(pointLatLng.Lat, pointLatLng.Lng);
        }

        public static double Distancekm(this PointLatLng fromLatLng, PointLatLng toLatLng)
        {
            // The empty provider's projection is used only for its distance formula, which
            // GMap.NET gives in kilometres.
            return GMapProviders.EmptyProvider.Projection.GetDistance(fromLatLng, toLatLng);
        }

        public static double Distance(this PointLatLng fromLatLng, PointLatLng toLatLng)
        {
            // Same distance scaled by 1000, so it is in metres.
            return GMapProviders.EmptyProvider.Projection.GetDistance(fromLatLng, toLatLng) * 1000.0;
        }
    }
}
