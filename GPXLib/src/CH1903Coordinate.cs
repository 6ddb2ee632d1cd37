/*
 * Converts WGS84 latitude and longitude in degrees into approximate Swiss LV03 east and north
 * metres with polynomial formulas, returning a read-only coordinate.
 */
namespace ch.taldevik.GPXLib.src
{
    /// <summary>
    /// Schweizer Landeskoordinaten (LV03): East (y) und North (x) in Meter.
    /// </summary>
    public class CH1903Coordinate
    {
        public CH1903Coordinate(double east, double north)
        {
            East = east;
            North = north;
        }

        public double East { get; }
        public double North { get; }

        /// <summary>
        /// Näherungsformeln von swisstopo (Umkehrung von ApproxSwissProj.LV03toWGS84).
        /// </summary>
        public static CH1903Coordinate FromWGS84Coordinate(double lat, double lon)
        {
            // Degrees times 3600 gives arcseconds; shifting and dividing by 10000 yields small
            // auxiliary values that keep the polynomial terms well scaled.
            double phi = (lat * 3600 - 169028.66) / 10000;
            double lambda = (lon * 3600 - 26782.5) / 10000;

            // Both results come from the same two auxiliary values; lambda drives east, phi drives
            // north.
            double east = 600072.37 + 211455.93 * lambda - 10938.51 * lambda * phi - 0.36 * lambda * phi * phi - 44.54 * lambda * lambda * lambda;
            double north = 200147.07 + 308807.95 * phi + 3745.25 * lambda * lambda + 76.63 * phi * phi - 194.56 * lambda * lambda * phi + 119.79 * phi * phi * phi;
            return new CH1903Coordinate(east, north);
        }
    }
}
