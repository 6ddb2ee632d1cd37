using AMS.Profile;

namespace Bravebex.Utils
{
    /// <summary>
    /// Die Adressen der Webdienste aus dem Profil-Abschnitt "WebServices"; ohne Eintrag gilt die echte Adresse.
    /// </summary>
    public static class WebServices
    {
        public static string Get(string name, string defaultAddress)
        {
            return FormHelper.GetProfile().GetValue("WebServices", name, defaultAddress).TrimEnd('/');
        }

        /// <summary>Google Directions und Elevation</summary>
        public static string GoogleMapsApis => Get("GoogleMapsApis", "https://maps.googleapis.com");

        /// <summary>Google Geocoding</summary>
        public static string GoogleMaps => Get("GoogleMaps", "https://maps.google.com");

        /// <summary>GraphHopper Routing</summary>
        public static string GraphHopper => Get("GraphHopper", "https://graphhopper.com/api/1");

        /// <summary>BRouter Routing</summary>
        public static string BRouter => Get("BRouter", "https://brouter.de");
    }
}
