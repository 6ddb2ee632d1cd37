namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Waypoint-Typen. Caches haben die Werte 1 bis 18 (siehe Waypoint.IsCache), alle anderen
    /// Typen 19 und mehr; die Reihenfolge der Werte ist die Sortierreihenfolge (WpTypeComparer).
    /// Die zweiten Namen (MYSTERY, EARTHCACHE, ...) stehen für dieselben Typen.
    /// </summary>
    public enum WAYPOINT_TYPE
    {
        NONE = 0,

        TRADITIONAL = 1,
        MULTI = 2,
        UNKNOWN = 3,
        EARTH = 4,
        LETTERBOX = 5,
        WEBCAM = 6,
        EVENT = 7,
        WHERIGO = 8,
        VIRTUAL_CACHE = 9,
        MEGA_EVENT = 10,
        GIGA_EVENT = 11,
        CITO = 12,

        PARKING = 19,
        REFERENCE = 20,
        PHYSICAL_STAGE = 21,
        VIRTUAL_STAGE = 22,
        TRAIL = 23,
        FINAL = 24,
        MULTISTAGE_FIRST = 25,
        MULTISTAGE_MIDDLE = 26,
        MULTISTAGE_LAST = 27,
        USER_WAYPOINT = 28,
        OWNWAYPOINT = 29,
        WAYMARK = 30,
        WEGPUNKE = 31,

        MYSTERY = UNKNOWN,
        EARTHCACHE = EARTH,
        MEGAEVENT = MEGA_EVENT,
        VIRTUAL = VIRTUAL_CACHE,
        PARKINGAREA = PARKING,
        STAGES = PHYSICAL_STAGE,
        QUESTION = VIRTUAL_STAGE
    }
}
