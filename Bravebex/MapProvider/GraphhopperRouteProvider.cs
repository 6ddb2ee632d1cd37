/*
 * Requests routes between two points from the GraphHopper and BRouter web services, whose base
 * addresses come from WebServices. Each method builds a query URL with invariant-culture
 * coordinates at five decimals and fetches it through GoogleRouteProvider.GetURLContents. It then
 * reads the first path or feature of the JSON reply. Network errors and replies of unexpected
 * shape give a null result instead of an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Bravebex.Utils;
using GMap.NET;

namespace Bravebex.MapProvider
{
    /// <summary>
    /// Routen vom GraphHopper Routing-Dienst (Adresse aus der Einstellung WebServices/GraphHopper).
    /// </summary>
    public class GraphhopperRouteProvider
    {
        /// <returns>die Route, oder null, wenn der Dienst keine liefert</returns>
        public static MapRoute GetRoute(PointLatLng from, PointLatLng to, TRAVEL_MODE travelMode)
        {
            // Travel modes other than foot and bicycle are all sent as the car profile.
            string profile = travelMode.IsFoot() ? "foot" : travelMode.IsBicycle() ? "bike" : "car";
            string mapkey = "YOUR_GRAPHHOPPER_API_KEY";
            // GraphHopper takes latitude before longitude in each point. points_encoded asks for
            // the encoded polyline that is decoded below.
            string url = string.Format(CultureInfo.InvariantCulture, "{0}/route?point={1:f5},{2:f5}&point={3:f5},{4:f5}&profile={5}&points_encoded=true&locale=de&key={6}",
                WebServices.GraphHopper, from.Lat, from.Lng, to.Lat, to.Lng, profile, mapkey);
            try
            {
                // Only the first path of the reply is used.
                Hashtable path = (Hashtable)((ArrayList)((Hashtable)JSON.JsonDecode(GoogleRouteProvider.GetURLContents(url)))["paths"])[0];
                IEnumerable<PointLatLng> points = GooglePolyLine.DecodeLatLong((string)path["points"]).Select(c => new PointLatLng(c.Lat, c.Lon));
                return new MapRoute(points, "GraphHopper");
            }
            catch (Exception ex) when (ex is WebException || ex is NullReferenceException || ex is InvalidCastException || ex is ArgumentException)
            {
                // Covers an unreachable service, missing keys and values of an unexpected type;
                // any other exception reaches the caller.
                return null;
            }
        }
    }

    /// <summary>
    /// Routen vom BRouter (Adresse aus der Einstellung WebServices/BRouter), mit Profil, Alternative und No-Go-Punkten.
    /// </summary>
    public class BRouterRouteProvider
    {
        /// <returns>die Route, oder null, wenn der Dienst keine liefert</returns>
        public static GCRoute GetRoute(PointLatLng from, PointLatLng to, string profile, int alternative, ICollection<NoGoPoint> noGoPoints)
        {
            // BRouter takes longitude before latitude, the reverse of GraphHopper. alternativeidx
            // chooses which alternative route to return.
            string url = string.Format(CultureInfo.InvariantCulture, "{0}/brouter?lonlats={1:f5},{2:f5}|{3:f5},{4:f5}&profile={5}&alternativeidx={6}&format=geojson",
                WebServices.BRouter, from.Lng, from.Lat, to.Lng, to.Lat, profile, alternative);
            if (noGoPoints != null && noGoPoints.Count > 0)
                url += "&nogos=" + string.Join("|", noGoPoints.Select(p => string.Format(CultureInfo.InvariantCulture, "{0:f5},{1:f5},{2}", p.Lon, p.Lat, p.RadiusInMeter)));
            try
            {
                Hashtable feature = (Hashtable)((ArrayList)((Hashtable)JSON.JsonDecode(GoogleRouteProvider.GetURLContents(url)))["features"])[0];
                ArrayList coordinates = (ArrayList)((Hashtable)feature["geometry"])["coordinates"];
                // GeoJSON positions are ordered longitude then latitude, so the two indices are
                // swapped for PointLatLng.
                List<PointLatLng> points = coordinates.Cast<ArrayList>().Select(c => new PointLatLng((double)c[1], (double)c[0])).ToList();
                // A route needs at least two points; fewer give null.
                return points.Count < 2 ? null : new GCRoute(from, to, points, "BRouter", TRAVEL_MODE.BROUTER);
            }
            catch (Exception ex) when (ex is WebException || ex is NullReferenceException || ex is InvalidCastException || ex is ArgumentException)
            {
                // Covers an unreachable service, missing keys and values of an unexpected type;
                // any other exception reaches the caller.
                return null;
            }
        }
    }
}
