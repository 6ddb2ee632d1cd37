// Stand-in for the GoogleMapsApi library, which no package registry serves here: only the
// synchronous elevation query that ElevationManager calls. It asks the elevation service at
// GoogleMaps.Elevation.Url (the program sets it from its settings) and reads its JSON answer.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Authentication;
using GoogleMapsApi.Entities.Common;
using GoogleMapsApi.Entities.Elevation.Request;
using GoogleMapsApi.Entities.Elevation.Response;

namespace GoogleMapsApi
{
    public static class GoogleMaps
    {
        public static ElevationEngine Elevation { get; } = new ElevationEngine();
    }

    public class ElevationEngine
    {
        public string Url { get; set; } = "https://maps.googleapis.com/maps/api/elevation/json";

        /// <summary>
        /// Blocking GET of the elevations of the request's locations.
        /// </summary>
        /// <exception cref="AuthenticationException">the service answers 401, 403 or 407</exception>
        public ElevationResponse Query(ElevationRequest request)
        {
            string locations = string.Join("|", request.Locations.Select(l => l.ToString()));
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Url + "?locations=" + locations);
            try
            {
                using (WebResponse response = webRequest.GetResponse())
                {
                    return (ElevationResponse)new DataContractJsonSerializer(typeof(ElevationResponse)).ReadObject(response.GetResponseStream());
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse http
                && (http.StatusCode == HttpStatusCode.Unauthorized || http.StatusCode == HttpStatusCode.Forbidden || http.StatusCode == HttpStatusCode.ProxyAuthenticationRequired))
            {
                throw new AuthenticationException(ex.Message, ex);
            }
        }
    }
}

namespace GoogleMapsApi.Entities.Common
{
    [DataContract]
    public class Location
    {
        public Location(double lat, double lng)
        {
            Latitude = lat;
            Longitude = lng;
        }

        [DataMember(Name = "lat")]
        public double Latitude { get; set; }

        [DataMember(Name = "lng")]
        public double Longitude { get; set; }

        public override string ToString()
        {
            return Latitude.ToString("R", CultureInfo.InvariantCulture) + "," + Longitude.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}

namespace GoogleMapsApi.Entities.Elevation.Request
{
    public class ElevationRequest
    {
        public IList<Location> Locations { get; set; }
    }
}

namespace GoogleMapsApi.Entities.Elevation.Response
{
    [DataContract]
    public class ElevationResponse
    {
        /// <summary>
        /// Unlike the library's response, which also carries the status of the answer, this one
        /// holds only the results.
        /// </summary>
        [DataMember(Name = "results")]
        public List<Result> Results { get; set; } = new List<Result>();
    }

    [DataContract]
    public class Result
    {
        [DataMember(Name = "location")]
        public Location Location { get; set; }

        [DataMember(Name = "elevation")]
        public double Elevation { get; set; }

        [DataMember(Name = "resolution")]
        public double Resolution { get; set; }
    }
}
