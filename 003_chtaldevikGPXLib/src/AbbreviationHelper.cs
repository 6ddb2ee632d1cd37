namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Dreibuchstabige Abkürzungen der Waypoint-Typen, wie sie GPXReader.AdditionalWaypoints verwendet (z.B. "BLA,PRK,USR").
    /// </summary>
    public static class AbbreviationHelper
    {
        public static string GetAbbreviation(WAYPOINT_TYPE type)
        {
            switch (type)
            {
                case WAYPOINT_TYPE.NONE:
                    return "BLA";
                case WAYPOINT_TYPE.PARKING:
                    return "PRK";
                case WAYPOINT_TYPE.REFERENCE:
                    return "REF";
                case WAYPOINT_TYPE.PHYSICAL_STAGE:
                case WAYPOINT_TYPE.MULTISTAGE_FIRST:
                case WAYPOINT_TYPE.MULTISTAGE_MIDDLE:
                case WAYPOINT_TYPE.MULTISTAGE_LAST:
                    return "STG";
                case WAYPOINT_TYPE.VIRTUAL_STAGE:
                    return "QST";
                case WAYPOINT_TYPE.TRAIL:
                    return "TRH";
                case WAYPOINT_TYPE.FINAL:
                    return "FIN";
                case WAYPOINT_TYPE.USER_WAYPOINT:
                    return "USR";
                case WAYPOINT_TYPE.OWNWAYPOINT:
                    return "OWN";
                case WAYPOINT_TYPE.WAYMARK:
                    return "WMK";
                case WAYPOINT_TYPE.WEGPUNKE:
                    return "WPT";
                default:
                    return "GC" + (int)type;
            }
        }
    }
}
