/*
 * Enum extensions: a display text from the Description attribute, and four tests that sort
 * TRAVEL_MODE values into foot, bicycle, car and beeline, with each defined TRAVEL_MODE member in
 * exactly one group.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Bravebex.Utils
{
    public static class EnumHelper
    {
        /// <summary>
        /// Der Text des [Description]-Attributs des Werts, sonst sein Name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            // Looks up the enum field named by ToString; an undefined value such as (TRAVEL_MODE)5
            // gives "5", no field matches, and "5" is returned, while OSM_FOOT yields its
            // attribute text.
            DescriptionAttribute description = value.GetType().GetField(value.ToString())?
                .GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return description?.Description ?? value.ToString();
        }

        public static bool IsFoot(this TRAVEL_MODE travelMode)
        {
            // Values not listed, including undefined numbers, return false here, as in the other
            // three tests.
            return travelMode == TRAVEL_MODE.OSM_FOOT || travelMode == TRAVEL_MODE.BING_FOOT || travelMode == TRAVEL_MODE.GOOGLE_WALK
                || travelMode == TRAVEL_MODE.GRAPHHOPPER_FOOT || travelMode == TRAVEL_MODE.FOOT_OPTIMUM;
        }

        /// <summary>
        /// BRouter rechnet mit seinem Vorgabeprofil "trekking" fürs Velo.
        /// </summary>
        public static bool IsBicycle(this TRAVEL_MODE travelMode)
        {
            return travelMode == TRAVEL_MODE.OSM_BICYCLE || travelMode == TRAVEL_MODE.BING_BICYCLE || travelMode == TRAVEL_MODE.GOOGLE_BICYCLE
                || travelMode == TRAVEL_MODE.GRAPHHOPPER_BICYCLE || travelMode == TRAVEL_MODE.BICYCLE_OPTIMUM || travelMode == TRAVEL_MODE.BROUTER;
        }

        public static bool IsCar(this TRAVEL_MODE travelMode)
        {
            return travelMode == TRAVEL_MODE.OSM_CAR || travelMode == TRAVEL_MODE.BING_CAR || travelMode == TRAVEL_MODE.GOOGLE_DRIVE
                || travelMode == TRAVEL_MODE.GRAPHHOPPER_CAR || travelMode == TRAVEL_MODE.CAR_OPTIMUM;
        }

        public static bool IsBeeline(this TRAVEL_MODE travelMode)
        {
            return travelMode == TRAVEL_MODE.BEELINE || travelMode == TRAVEL_MODE.BEELINE_ERROR;
        }
    }
}
