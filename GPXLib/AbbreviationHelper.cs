namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Kürzel der Waypoint-Typen, nach denen GPXReader.AdditionalWaypoints die zusätzlichen Waypoints wählt:
    /// die Buchstaben, die das Eingabefeld des Programms anbietet (F, P, Q, R, S, T), für die übrigen Typen drei Buchstaben.
    /// </summary>
    public static class AbbreviationHelper
    {
        public static string GetAbbreviation(WAYPOINT_TYPE type)
        {
            switch (type)
            {
                case WAYPOINT_TYPE.FINAL:
                    return "F";
                case WAYPOINT_TYPE.PARKING:
                    return "P";
                case WAYPOINT_TYPE.VIRTUAL_STAGE:
                    return "Q";
                case WAYPOINT_TYPE.REFERENCE:
                    return "R";
                case WAYPOINT_TYPE.PHYSICAL_STAGE:
                case WAYPOINT_TYPE.MULTISTAGE_FIRST:
                case WAYPOINT_TYPE.MULTISTAGE_MIDDLE:
                case WAYPOINT_TYPE.MULTISTAGE_LAST:
                    return "S";
                case WAYPOINT_TYPE.TRAIL:
                    return "T";
                case WAYPOINT_TYPE.USER_WAYPOINT:
                    return "USR";
                case WAYPOINT_TYPE.OWNWAYPOINT:
                    return "OWN";
                case WAYPOINT_TYPE.WAYMARK:
                    return "WMK";
                case WAYPOINT_TYPE.WEGPUNKE:
                    return "WPT";
                case WAYPOINT_TYPE.NONE:
                    return "BLA";
                default:
                    return "GC" + (int)type;
            }
        }
    }
}
