using System.ComponentModel;

namespace Bravebex
{
    /// <summary>
    /// Wie eine Route berechnet wird. Die Zahlen stehen in RouteDBV3.db3 (Spalte travelMode) und bleiben daher fest:
    /// je Anbieter ein Zehner, die Einer 0 Auto, 1 zu Fuss, 2 Velo.
    /// </summary>
    public enum TRAVEL_MODE
    {
        [Description("Luftlinie")]
        BEELINE = 0,
        [Description("Luftlinie (Route nicht gefunden)")]
        BEELINE_ERROR = 1,
        [Description("OpenStreetMap Auto")]
        OSM_CAR = 10,
        [Description("OpenStreetMap zu Fuss")]
        OSM_FOOT = 11,
        [Description("OpenStreetMap Velo")]
        OSM_BICYCLE = 12,
        [Description("Bing Auto")]
        BING_CAR = 20,
        [Description("Bing zu Fuss")]
        BING_FOOT = 21,
        [Description("Bing Velo")]
        BING_BICYCLE = 22,
        [Description("Google Auto")]
        GOOGLE_DRIVE = 30,
        [Description("Google zu Fuss")]
        GOOGLE_WALK = 31,
        [Description("Google Velo")]
        GOOGLE_BICYCLE = 32,
        [Description("GraphHopper Auto")]
        GRAPHHOPPER_CAR = 40,
        [Description("GraphHopper zu Fuss")]
        GRAPHHOPPER_FOOT = 41,
        [Description("GraphHopper Velo")]
        GRAPHHOPPER_BICYCLE = 42,
        [Description("BRouter")]
        BROUTER = 52,
        [Description("Auto (beste Route)")]
        CAR_OPTIMUM = 60,
        [Description("Zu Fuss (beste Route)")]
        FOOT_OPTIMUM = 61,
        [Description("Velo (beste Route)")]
        BICYCLE_OPTIMUM = 62
    }

    /// <summary>
    /// Woher eine Route stammt
    /// </summary>
    public enum ROUTE_SOURCE
    {
        MEMORY,
        CALCULATED,
        WEB_SERVICE,
        DATABASE
    }
}
