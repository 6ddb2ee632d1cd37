/*
 * Fetches routes and place coordinates from the Google Maps web services with plain HTTP GET
 * requests. GetRoute and Search each build a query URL and pass it to GetURLContents, which
 * returns the whole response body as one string. GetRoute hands that raw text to GCRoute, while
 * Search decodes the JSON itself and reads only the first result's location. GetRoute lets request
 * errors reach its caller, whereas Search catches every exception and returns an empty point.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using GMap.NET.WindowsForms.Markers;
using Bravebex.Utils;

namespace Bravebex.MapProvider
{
    public class GoogleRouteProvider
    {
        /// <summary>
        /// Milliseconds allowed to obtain the response (30 s); reading the body has its own, longer
        /// limit, set in GetURLContents.
        /// </summary>
        private const int timeout = 30000;
        /// <summary>
        /// Built once, when the class is first used; it ends with the short date of the calling
        /// assembly's build time, so the date follows the current culture's format.
        /// </summary>
        private static readonly string UserAgent = @"Mozilla/5.0 (Windows; U; Windows NT 6.0; en-US; rv:1.9.1.7) Gecko/20190124 Firefox/67 GCRouter " + BravebexForm.GetBuildDateTime(Assembly.GetCallingAssembly()).ToShortDateString();
        
        /// <summary>
        /// Hole die Route von      <paramref name="from"/>
        /// zu         <paramref name="to"/>
        /// <para>Wenn keine Route gefunden wurde, wird null zurückgeliefert.</para>
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static GCRoute GetRoute(PointLatLng from, PointLatLng to, TRAVEL_MODE travelMode)
        {
            // Highways are avoided when the route manager asks for it, and always for bicycle and
            // foot modes, whatever that setting says.
            string AVOID_MOTORWAY = (RouteManager.Instance.AvoidHighways || travelMode.IsBicycle() || travelMode.IsFoot()) ? "&avoid=highways" : "";

            // Link ist dokumentiert unter  https://developers.google.com/maps/documentation/directions/#RequestUrl
            string mapkey = "YOUR_GOOGLE_MAPS_API_KEY";
            // Invariant culture with five decimals keeps a dot as the separator under any locale,
            // so the comma between latitude and longitude stays unambiguous; 47.123456 becomes
            // "47.12346".
            string fromStr = from.Lat.ToString("f5", CultureInfo.InvariantCulture) + "," + from.Lng.ToString("f5", CultureInfo.InvariantCulture);
            string toStr = to.Lat.ToString("f5", CultureInfo.InvariantCulture) + "," + to.Lng.ToString("f5", CultureInfo.InvariantCulture);
            string url = null;
            // Only the three Google modes produce a URL; any other mode leaves url null, and the
            // method returns null without sending a request.
            switch (travelMode)
            {
                case TRAVEL_MODE.GOOGLE_DRIVE:
                    url = string.Format(WebServices.GoogleMapsApis + "/maps/api/directions/json?origin={0}&destination={1}&mode=driving&language={2}{3}&key={4}",
                                        fromStr, toStr, "en", AVOID_MOTORWAY, mapkey);
                    break;
                case TRAVEL_MODE.GOOGLE_WALK:
                    url =
                        string.Format(
                            WebServices.GoogleMapsApis + "/maps/api/directions/json?origin={0}&destination={1}&mode=walking&language={2}{3}&key={4}",
                            fromStr, toStr, "en", AVOID_MOTORWAY, mapkey);
                    break;
                case TRAVEL_MODE.GOOGLE_BICYCLE:
                    url =
                        string.Format(
                            WebServices.GoogleMapsApis + "/maps/api/directions/json?origin={0}&destination={1}&mode=bicycling&language={2}{3}&key={4}",
                            fromStr, toStr, "en", AVOID_MOTORWAY, mapkey);
                    break;
            }
            if (url == null) return null;

            string result = GetURLContents(url);
            // A response without a points entry, in either spacing, holds no encoded route line,
            // so it is treated as no route found.
            if (result == null || !(result.Contains("points:") || result.Contains(@"""points"" :")))
            {
                return null;
            }
            return new GCRoute(from, to, travelMode, result);
        }


        /// <summary>
        /// Liefert die Koordinaten des in <paramref name="searchText"/> angegebenen Ortsnamen von Google.
        /// Verwendet die Google Geocoding-API <see href="https://developers.google.com/maps/documentation/geocoding/intro#Geocoding"/>
        /// </summary>
        /// <param name="searchText">Ortssuche in Google, z.B. <c>Bern</c></param>
        /// <returns>Koordinaten des Suchziels, ein leerer Punkt bei Fehler</returns>
        public static PointLatLng Search(string searchText)
        {
            PointLatLng p = new PointLatLng();

            try
            {
                // The search text goes into the query escaped.
                var url = string.Format(WebServices.GoogleMaps + @"/maps/api/geocode/json?address={0}&sensor=false", Uri.EscapeDataString(searchText));
                // The key is appended only when the Google map provider has one configured.
                if (!string.IsNullOrEmpty(GoogleMapProvider.Instance.ApiKey))
                {
                    url += @"&key=" + GoogleMapProvider.Instance.ApiKey;
                }

                var result = GetURLContents(url);
                // Short bodies are skipped, so an empty or minimal reply leaves p as the default
                // point.
                if (result.Length > 100)
                {
                    var geoFeed = Bravebex.Utils.JSON.JsonDecode(result) as Hashtable;
                    //only first is necessary, other results with worse accuracy (like zip code)
                    if (geoFeed != null)
                    {
                        // The first result is taken; an empty results list throws here, and the
                        // catch below then returns the empty point.
                        geoFeed = (Hashtable)((ArrayList)geoFeed[@"results"])[0];
                        geoFeed = (Hashtable)geoFeed[@"geometry"];
                        geoFeed = (Hashtable)geoFeed[@"location"];
                        double lat = double.Parse(geoFeed[@"lat"].ToString());
                        double lng = double.Parse(geoFeed[@"lng"].ToString());

                        p = new PointLatLng(lat, lng);
                    }
                }
            }
            catch (Exception)
            {
            }

            return p;
        }

        /// <summary>
        /// Holt die angegebene Webseite
        /// </summary>
        /// <param name="url">Die anzufragenden Seite</param>
        /// <returns></returns>
        public static string GetURLContents(string url)
        {
            var c = (HttpWebRequest)WebRequest.Create(url);
            // This limit applies to the service point shared by all requests to the host, not only
            // to this request.
            c.ServicePoint.ConnectionLimit = 50;
            c.Proxy = WebRequest.DefaultWebProxy;

            c.UserAgent = UserAgent;
            c.Timeout = timeout;
            // Three minutes for reading the body, separate from the 30 s response timeout.
            c.ReadWriteTimeout = 180000;
            // The connection is closed after each call instead of being kept open for reuse.
            c.KeepAlive = false;
            string result;
            // An HTTP error status or a network failure throws a WebException from GetResponse;
            // nothing in this method catches it.
            using (var response = (c.GetResponse() as HttpWebResponse))
            {
                using (var s = response.GetResponseStream())
                {
                    using (var read = new StreamReader(s))
                    {
                        result = read.ReadToEnd();
                    }
                }
            }

            return result;
        }
    }
}
