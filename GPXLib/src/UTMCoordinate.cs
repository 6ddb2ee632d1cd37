/*
 * Holds a fixed UTM position as northing, easting and a zone label. It gives value equality over
 * all three fields and a straight-line distance between two positions. Distance compares the raw
 * coordinates without looking at the zone.
 */
namespace ch.taldevik.GPXLib.src
{
    public class UTMCoordinate
    {
        #region Private fields

        protected readonly double northing;
        protected readonly double easting;
        protected readonly string zone;

        #endregion

        #region Properties and Constructors

        /// <summary>
        /// Leaves every field at its default: zero northing and easting and a null zone, which
        /// GetHashCode and string.Equals both tolerate.
        /// </summary>
        public UTMCoordinate()
        {
        }

        public UTMCoordinate(double utmNorthing, double utmEasting, string zone)
        {
            this.northing = utmNorthing;
            this.easting  = utmEasting;
            this.zone     = zone;
        }

        public double Distance(UTMCoordinate otherCoord)
        {
            // Euclidean distance in the coordinates' own units, e.g. points 3 apart in northing
            // and 4 in easting give 5.
            return System.Math.Sqrt((northing-otherCoord.northing)*(northing-otherCoord.northing) + (easting-otherCoord.easting)*(easting-otherCoord.easting));
        }

        public double Northing
        {
            get { return this.northing; }
        }
        public double Easting
        {
            get { return this.easting; }
        }

        public string Zone
        {
            get { return this.zone; }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Zone first, then easting and northing rounded to whole units, e.g. easting 500000.4
            // and northing 5200000.6 in zone "32T" give "32T 500000 5200001".
            return Zone + " " + Easting.ToString("f0") + " " + Northing.ToString("f0");
        }

        #endregion

        #region Overrides

        protected bool Equals(UTMCoordinate other)
        {
            return northing.Equals(other.northing) && easting.Equals(other.easting) && string.Equals(zone, other.zone);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance with the same values.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((UTMCoordinate) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = northing.GetHashCode();
                // Multiplying by 397 before each xor mixes the fields, so swapped northing and
                // easting usually hash differently. The unchecked block lets the product wrap on
                // overflow.
                hashCode = (hashCode * 397) ^ easting.GetHashCode();
                hashCode = (hashCode * 397) ^ (zone != null ? zone.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion
    }
}
