using System;

namespace Bravebex.HGT
{
    /// <summary>
    ///     Exceptions thrown by an elevation model.
    /// </summary>
    public class DEMException : Exception
    {
        private readonly double lat;

        private readonly double lon;

        public DEMException(string message)
            : this(double.NaN, double.NaN, message, null)
        {
        }

        public DEMException(string message, Exception cause)
            : this(double.NaN, double.NaN, message, cause)
        {
        }

        public DEMException(double lat, double lon, string message)
            : this(lat, lon, message, null)
        {
        }

        public DEMException(double lat, double lon, string message, Exception cause)
            : base(message, cause)
        {
            // The coordinates are in degrees as passed in and are not checked.
            this.lat = lat;
            this.lon = lon;
        }

        /**
         * Returns the geographic latitude causing this exception, in degrees.
         *
         * @return The geographic latitude in degrees.
         */

        public double getLat()
        {
            return lat;
        }

        /**
         * Returns the geographic longitude causing this exception, in degrees.
         *
         * @return The geographic longitude in degrees.
         */

        public double getLon()
        {
            return lon;
        }
    }
}
