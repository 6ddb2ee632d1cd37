/*
 * Converts positions between text and WGS84 latitude/longitude, measures distances and bearings on
 * the globe, and reads and writes GPX files of waypoints, routes and tracks. WGS84Coordinate
 * parses several text formats into decimal degrees and leaves NaN when none fits; it offers a
 * spherical haversine distance, an ellipsoidal Vincenty distance and a forward step along a
 * bearing. GPXReader walks one XmlReader forward. It collects wpt elements up to the first rte or
 * trk into a Waypoints collection, then builds every later trk into a Track that is split by time
 * and distance thresholds. GPXWriter opens a file with WriteXMLHeader and lets each Waypoint write
 * itself as wpt, rte or trk content. Every write must end with WriteFooter, which closes the
 * writer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Linq;
using System.Diagnostics;

namespace ch.taldevik.GPXLib
{
    #region Koordinaten

    /// <summary>
    /// Zweidimensionale Position auf der Erde (Längengrad, Breitengrad) im WGS84 Koordinaten System
    /// mit einer Methode zur Distanzberechnung.
    /// </summary>
    public class WGS84Coordinate : ICoordinate
    {
        /// <summary>
        /// Tolerance in degrees for the zero-coordinate test, and in DistanceAccurate for treating
        /// a sine as zero. It is public and not readonly, so changing it affects every instance at
        /// once.
        /// </summary>
        public static double EPSILON = 0.00000001d;
        /// <summary>
        /// Degrees, minutes and seconds with the hemisphere letter in front of each axis. Groups
        /// 1-4 hold N or S, degrees, minutes and seconds; groups 5-8 hold the same for longitude.
        /// Any run of characters that are neither digits nor dots separates the numbers, so spaces,
        /// ° and ' all work. This pattern is tried first because regexDegMin would also match such
        /// text and drop the seconds.
        /// </summary>
        protected static Regex regexDegMinSec = new Regex(@"([NS])\s*([0-9]+)[^0-9.]+([0-9]+)[^0-9.]+([0-9.]+).+?([OEW])\s*([0-9]+)[^0-9.]+([0-9]+)[^0-9.]+([0-9.]+).*");
        /// <summary>
        /// Degrees, minutes and seconds with the hemisphere letter after the numbers. Groups 1-3
        /// and 5-7 hold the numbers, group 4 holds N or S, and group 8 holds an optional O, E or W.
        /// When group 8 is absent its value is empty and the longitude stays positive.
        /// </summary>
        protected static Regex regexDegMinSecHemisphereAfter = new Regex(@"([0-9]+)[^0-9.]+([0-9]+)[^0-9.]+([0-9.]+)\D*([NS]).+?([0-9]+)[^0-9.]+([0-9]+)[^0-9.]+([0-9.]+)[^0-9OEW]*([OEW])*.*");
        /// <summary>
        /// Degrees with decimal minutes, hemisphere letter first. Groups 1-3 hold latitude (letter,
        /// degrees, minutes) and groups 4-6 hold longitude.
        /// </summary>
        protected static Regex regexDegMin = new Regex(@"([NS])\s*([0-9]+)[^0-9.]+([0-9.]+).+?([OEW])\s*([0-9]+)[^0-9.]+([0-9.]+).*");
        /// <summary>
        /// Decimal degrees, optionally signed, with optional hemisphere letters in groups 1 and 3
        /// and the numbers in groups 2 and 4. It is anchored at both ends, so the text may contain
        /// only the two numbers plus non-digit filler. It also reads back ToString output such as
        /// "N47.38193 E9.46908".
        /// </summary>
        protected static Regex regexDecimal = new Regex(@"^\D*?([NS]*)\s*(-?[0-9]+[.]?[0-9]*)\D+?([OEW]*)\s*(-?[0-9]+[.]?[0-9]*)\D*$");

        /// <summary>
        /// Latitude in decimal degrees; NaN after a failed text parse.
        /// </summary>
        private double lat;

        /// <summary>
        /// X-Koordinate (Längengrad)
        /// </summary>
        public double Lon
        {
            // DebuggerStepThrough makes the debugger step over these trivial accessors.
            [DebuggerStepThrough]
            get { return lon; }
            [DebuggerStepThrough]
            set { lon = value; }
        }
        /// <summary>
        /// Longitude in decimal degrees; NaN after a failed text parse.
        /// </summary>
        private double lon;

        /// <summary>
        /// X-Koordinate
        /// </summary>
        public double X
        {
            // X mirrors lon and Y mirrors lat, both read-only, so the same values can be used as
            // plane coordinates.
            get { return lon; }
        }

        /// <summary>
        /// Y-Koordinate
        /// </summary>
        public double Y
        {
            get { return lat; }
        }

        /// <summary>
        /// Y-Koordinate (Breitengrad)
        /// </summary>
        public double Lat
        {
            [DebuggerStepThrough]
            get { return lat; }
            [DebuggerStepThrough]
            set { lat = value; }
        }

        /// <summary>
        /// Sind die Koordinaten gültig?
        /// </summary>
        public bool IsValid
        {
            // NaN can come from a failed text parse, from copying an invalid coordinate or from a
            // setter. One NaN axis is enough to make the whole position invalid.
            get { return !(Double.IsNaN(lat) || Double.IsNaN(lon)); }
        }

        /// <summary>
        /// Hat das Objekt die Nullkoordinaten N000.00000 E000.00000?
        /// </summary>
        public bool IsAtZeroCoordinates
        {
            // Each axis must lie within EPSILON (1e-8 degrees) of zero. A NaN axis fails the
            // comparison, so an invalid coordinate never counts as being at 0/0.
            get { return (Math.Abs(lat - 0) < EPSILON) && (Math.Abs(lon - 0) < EPSILON); }
        }

        /// <summary>
        /// Sind die beiden Positionen praktisch an der selben Stelle? (gleicher CoordKey)
        /// </summary>
        /// <param name="otherCoord"></param>
        /// <returns></returns>
        public bool IsAtSameLocation(WGS84Coordinate otherCoord)
        {
            // Compares the five-decimal text keys. For example, 47.381931 and 47.381934 both
            // become 47.38193 and match. Values on either side of a rounding boundary, such as
            // 47.381934 and 47.381936, do not match even though they lie well under a metre apart.
            // A null argument throws.
            return CoordKey.Equals(otherCoord.CoordKey);
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WGS84Coordinate()
        {
            // The default position is 0/0, a valid point for which IsAtZeroCoordinates is true.
            lat = 0.0;
            lon = 0.0;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="lat">lat -90...90</param>
        /// <param name="lon">lon -360...360</param>
        public WGS84Coordinate(double lat, double lon)
        {
            // Longitude is accepted up to ±360 here, wider than the ±180 of the rounding and
            // degree/minute constructors. Peilen builds its result with this constructor, and that
            // result's longitude can exceed 180.
            if (lat < -90.0 || lat > 90.0) throw new ArgumentOutOfRangeException("lat", lat, "lat muss im Bereich -90...90 liegen!");
            if (lon < -360.0 || lon > 360.0) throw new ArgumentOutOfRangeException("lon", lon, "lon muss im Bereich -360...360 liegen!");

            this.lat = lat;
            this.lon = lon;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="other">Die zu kopierende Position</param>
        public WGS84Coordinate(WGS84Coordinate other)
        {
            // Copies without range checks, so an invalid (NaN) source yields an invalid copy. A
            // null argument throws NullReferenceException.
            this.lat = other.lat;
            this.lon = other.lon;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="lat">lat -90...90</param>
        /// <param name="lon">lon -180...180</param>
        /// <param name="roundTo">Auf wie viele Nachkommastellen soll die Zahl gerundet werden ?</param>
        public WGS84Coordinate(double lat, double lon, int roundTo)
        {
            // Rounding happens before the range checks, so 90.000004 with roundTo 5 becomes 90.0
            // and passes. Math.Round accepts roundTo only from 0 to 15 and throws otherwise.
            this.lat = Math.Round(lat, roundTo);
            this.lon = Math.Round(lon, roundTo);
            if (this.lat < -90.0 || this.lat > 90.0) throw new ArgumentOutOfRangeException("lat", this.lat, "lat muss im Bereich -90...90 liegen!");
            if (this.lon < -180.0 || this.lon > 180.0) throw new ArgumentOutOfRangeException("lon", this.lon, "lon muss im Bereich -180...180 liegen!");
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="latGrad">Breitengrad Grad</param>
        /// <param name="latMin">Breitengrad Bogenminuten</param>
        /// <param name="lonGrad">Längengrad Grad</param>
        /// <param name="lonMin">Längengrad Bogenminuten</param>
        public WGS84Coordinate(double latGrad, double latMin, double lonGrad, double lonMin)
        {
            // Minutes are added to the degrees, not matched to their sign. latGrad -47 with latMin
            // 30 gives -46.5, not -47.5, so southern or western values need negative minutes as
            // well. Example: 47 and 22.91453 give 47.381909.
            lat = latGrad + latMin / 60.0;
            lon = lonGrad + lonMin / 60.0;
            if (lat < -90.0 || lat > 90.0) throw new ArgumentOutOfRangeException("latGrad", lat, "lat muss im Bereich -90...90 liegen!");
            if (lon < -180.0 || lon > 180.0) throw new ArgumentOutOfRangeException("lonGrad", lon, "lon muss im Bereich -180...180 liegen!");
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="text">
        /// Eine textuelle Positionsangabe. Unterstützt werden:
        /// * Grad/Bogenminuten/Bogensekunden, z.B.:
        ///   N  47 22 58.87472 E  9 28 8.67156
        ///   47° 22' 58 N 9° 28' 8.67 E
        /// * Grad/Dezimalminuten, z.B.:
        ///   N  47 22.91453 E  9 28.14453
        /// * Dezimalgrad, z.B.:
        ///   -40.01229 -120.12339
        /// Zusätzlich werden sechsstellige Schweizer Landeskoordinaten (LV03) erkannt
        /// und nach WGS84 umgerechnet.
        /// Ist der Text nicht verwendbar, sind lat und lon NaN.
        /// </param>
        public WGS84Coordinate(string text)
        {
            // Both axes start as NaN. Any path that does not assign them stays invalid, which
            // IsValid then reports: no pattern matches, numbers out of range, or an exception.
            lat = Double.NaN;
            lon = Double.NaN;
            try
            {
                // Upper-casing lets lower-case hemisphere letters match. A null text throws here
                // and ends in the catch with NaN values.
                text = text.Trim().ToUpper();
                // The patterns are tried from most to least specific, and the first success wins.
                Match match = regexDegMinSec.Match(text);
                if (match.Success)
                {
                    //"N  47 22 58.87472 E  9 28 8.67156" 1-8
                    double latMul = (match.Groups[1].Value.Contains("S")) ? -1 : 1;
                    double latDeg = Double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
                    double latMin = Double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
                    double latSec = Double.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture);
                    lat = (latDeg + latMin / 60 + latSec / 3600) * latMul;
                    double lonMul = (match.Groups[5].Value.Contains("W")) ? -1 : 1;
                    double lonDeg = Double.Parse(match.Groups[6].Value, CultureInfo.InvariantCulture);
                    double lonMin = Double.Parse(match.Groups[7].Value, CultureInfo.InvariantCulture);
                    double lonSec = Double.Parse(match.Groups[8].Value, CultureInfo.InvariantCulture);
                    lon = (lonDeg + lonMin / 60 + lonSec / 3600) * lonMul;
                }
                else
                {
                    match = regexDegMinSecHemisphereAfter.Match(text);
                    if (match.Success)
                    {
                        //47° 22' 58 N 9° 28' 8.67 E
                        double latMul = (match.Groups[4].Value.Contains("S")) ? -1 : 1;
                        double latDeg = Double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                        double latMin = Double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
                        double latSec = Double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
                        lat = (latDeg + latMin / 60 + latSec / 3600) * latMul;
                        double lonMul = (match.Groups[8].Value.Contains("W")) ? -1 : 1;
                        double lonDeg = Double.Parse(match.Groups[5].Value, CultureInfo.InvariantCulture);
                        double lonMin = Double.Parse(match.Groups[6].Value, CultureInfo.InvariantCulture);
                        double lonSec = Double.Parse(match.Groups[7].Value, CultureInfo.InvariantCulture);
                        lon = (lonDeg + lonMin / 60 + lonSec / 3600) * lonMul;
                    }
                    else
                    {
                        match = regexDegMin.Match(text);
                        if (match.Success)
                        {
                            //"N 47°17.8569, E 009°15.5251" 1-6
                            //"N 47 22.91453 E  9 28.14453"
                            double latMul = (match.Groups[1].Value.Contains("S")) ? -1 : 1;
                            double latDeg = Double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
                            double latMin = Double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
                            lat = (latDeg + latMin / 60) * latMul;
                            double lonMul = (match.Groups[4].Value.Contains("W")) ? -1 : 1;
                            double lonDeg = Double.Parse(match.Groups[5].Value, CultureInfo.InvariantCulture);
                            double lonMin = Double.Parse(match.Groups[6].Value, CultureInfo.InvariantCulture);
                            lon = (lonDeg + lonMin / 60) * lonMul;
                        }
                        else
                        {
                            match = regexDecimal.Match(text);
                            if (match.Success)
                            {
                                // The letter group may be empty, and then the sign of the parsed
                                // number is kept as it is; S or W turn it.
                                double latMulDeg = ((match.Groups[1].Value.Contains("S")) ? -1.0 : 1.0) * Double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
                                // Example: "-40.01229 -120.12339" has empty letter groups and
                                // gives lat -40.01229 and lon -120.12339. "S40.01229 W120.12339"
                                // gives the same values.
                                double lonMulDeg = ((match.Groups[3].Value.Contains("W")) ? -1.0 : 1.0) * Double.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture);

                                // Sechsstellige Schweizer Landeskoordinaten (LV03) müssen erst nach WGS84 umgerechnet werden.
                                if ((latMulDeg >= 100000.0 && latMulDeg <= 999999.0)
                                    &&
                                    (lonMulDeg >= 100000.0 && lonMulDeg <= 999999.0))
                                {
                                    // Die grössere Zahl wird als erster Wert übergeben.
                                    double x, y;
                                    // This branch needs both values between 100000 and 999999. The
                                    // swap makes the order of the two numbers in the text
                                    // irrelevant: "200000 600000" and "600000 200000" both call
                                    // LV03toWGS84 with 600000 first and 200000 second.
                                    if (latMulDeg < lonMulDeg)
                                    {
                                        x = latMulDeg;
                                        y = lonMulDeg;
                                    }
                                    else
                                    {
                                        y = latMulDeg;
                                        x = lonMulDeg;
                                    }
                                    // The conversion writes straight into the lat and lon fields
                                    // through its out parameters.
                                    ApproxSwissProj.LV03toWGS84(y, x, out this.lat, out this.lon);
                                }
                                else if ((latMulDeg >= -90.0 && latMulDeg <= 90.0) && (lonMulDeg >= -360.0 && lonMulDeg <= 360.0))
                                {
                                    // Plain decimal degrees are kept only within -90..90 latitude
                                    // and -360..360 longitude, the same ranges as the two-argument
                                    // constructor. "95 10" therefore stays NaN. So does "600000
                                    // 10", where only one number has six digits and the other is
                                    // not a valid latitude pair.
                                    lat = latMulDeg;
                                    lon = lonMulDeg;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Nicht verwendbare Koordinate, als (NaN, NaN) lassen
            }
        }

        /// <summary>
        /// Liegt der aktuelle Koordinatenpunkt innerhalb des von den anderen zwei Parameter begrenzten Bereichs?
        /// </summary>
        /// <param name="obenLinks">Obere, linke Ecke</param>
        /// <param name="untenRechts">Untere, rechte Ecke</param>
        /// <returns>true, falls Koordinatenpunkt innerhalb des Bereichs</returns>
        public bool IsWithin(WGS84Coordinate obenLinks, WGS84Coordinate untenRechts)
        {
            // obenLinks supplies the maximum latitude and minimum longitude, and untenRechts the
            // minimum latitude and maximum longitude; all bounds are inclusive. Example: top-left
            // N48 E8 and bottom-right N47 E10 contain N47.5 E9. A box whose left longitude is
            // greater than its right longitude contains nothing.
            return (this.Lon >= obenLinks.Lon
                &&
                this.Lon <= untenRechts.Lon
                &&
                this.Lat >= untenRechts.Lat
                &&
                this.Lat <= obenLinks.Lat);
        }

        /// <summary>
        /// Sortiert die Koordinaten nach den Breitengraden (Latitude).
        /// </summary>
        public class LatitudeComparer : IComparer<WGS84Coordinate>
        {
            /// <summary>
            /// Orders by ascending latitude. Equal latitudes give 0, and so does any comparison
            /// involving NaN, because both greater-than tests are false.
            /// </summary>
            public int Compare(WGS84Coordinate x, WGS84Coordinate y)
            {
                if (x.Lat > y.Lat)
                    return +1;
                if (y.Lat > x.Lat)
                    return -1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Textdarstellung der Koordinaten in Dezimalgrad, z.B. "N47.38193 E9.46908"
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each axis is written as a hemisphere letter plus the absolute value with five
            // decimals in invariant culture, so the decimal separator is always a dot. A value of
            // exactly 0 gets S or W because the test is strictly greater than zero. A NaN axis
            // gets no letter and the text NaN.
            StringBuilder latLon = new StringBuilder(30);
            latLon.Append(Double.IsNaN(lat) ? "" : (lat > 0) ? "N" : "S");
            latLon.Append(Math.Abs(lat).ToString("f5", CultureInfo.InvariantCulture));
            latLon.Append(" ");
            latLon.Append(Double.IsNaN(lon) ? "" : (lon > 0) ? "E" : "W");
            latLon.Append(Math.Abs(lon).ToString("f5", CultureInfo.InvariantCulture));
            return latLon.ToString();
        }

        /// <summary>
        /// Formatiert die Koordinaten für Geocaching.com per Copy and Paste
        /// </summary>
        /// <returns></returns>
        public string ToGCString()
        {
            // Trace: lat 47.38193 and lon 9.46908 give "N47 22.916 E9 28.145", i.e. whole degrees,
            // a space and decimal minutes.
            StringBuilder latLon = new StringBuilder(30);
            latLon.Append((lat > 0) ? "N" : "S");
            latLon.Append(GCFormat(lat));
            latLon.Append(" ");
            latLon.Append((lon > 0) ? "E" : "W");
            latLon.Append(GCFormat(lon));
            return latLon.ToString();
        }

        /// <summary>
        /// Works on the absolute value; the caller adds the hemisphere letter. Truncation gives the
        /// whole degrees, and the fractional part times 60 gives the minutes with three decimals in
        /// invariant culture.
        /// </summary>
        private string GCFormat(double zahl)
        {
            zahl = Math.Abs(zahl);
            int grad = (int)zahl;
            double min = (zahl - grad) * 60;
            return (grad + " " + min.ToString("f3", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Degrees to radians, e.g. 180 gives π. Same result as DegreesToRadians, used by both
        /// distance methods.
        /// </summary>
        private static double ToRad(double d)
        { return d / (180 / Math.PI); }

        /// <summary>
        /// Berechnet die Distanz zwischen zwei Koordinaten in Meter
        /// </summary>
        /// <param name="coor">Koordinaten</param>
        /// <returns>Meter</returns>
        public virtual double Distance(ICoordinate coor)
        {
            // Haversine distance on a sphere with radius 6371 km. The cast throws
            // InvalidCastException for any other ICoordinate implementation.
            WGS84Coordinate other = (WGS84Coordinate)coor;
            double dLat = ToRad(other.lat - lat);
            double dLon = ToRad(other.lon - lon);

            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                Math.Cos(ToRad(lat)) * Math.Cos(ToRad(other.lat)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // Math.Min clamps rounding results just above 1, so Asin never gets an argument
            // outside its domain, which would yield NaN.
            double c = 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));

            // Trace: two points one degree of latitude apart on the same meridian give a ≈
            // 7.615e-5, c ≈ 0.0174533 rad and about 111195 m. Coincident points give 0.
            return 6371 * 1000 * c;  // In Meter
        }

        /// <summary>
        /// Berechnet die Distanz zwischen zwei Koordinaten in Meter
        /// </summary>
        public double DistanceAccurate(WGS84Coordinate coor)
        {
            //------ Vincenty's Formula for Distance -----

            // Ellipsoid equatorial radius semimajor axis in m 
            const double a = 6378137.0;
            // semiminor axis in m
            const double b = 6356752.314245;

            // Ellipsoid flattening
            const double f = 1d / 298.257223563d;

            // Compute the differences between the two points ' longitude and 
            // of the latitude . 
            double dLon = ToRad(coor.lon - this.lon);

            //-- For both the initial point (this) and the final point (coor):
            // Compute the parametric latitude / reduced latitude 
            double U1 = Math.Atan((1.0d - f) * Math.Tan(ToRad(this.lat)));
            // U2, like U1, is a reduced latitude on the ellipsoid: the flattening f shrinks the
            // tangent of the geodetic latitude. Unlike Distance, no cast is needed because the
            // argument is already a WGS84Coordinate.
            double U2 = Math.Atan((1.0d - f) * Math.Tan(ToRad(coor.lat)));

            double sinU1 = Math.Sin(U1);
            double cosU1 = Math.Cos(U1);
            double sinU2 = Math.Sin(U2);
            double cosU2 = Math.Cos(U2);

            // Compute the longitude difference . 
            double lamda = dLon;
            // Declared outside the loop because the series after the loop uses the values from the
            // last iteration.
            double sinSigma = 0;
            double cosSigma = 0;
            double cosSqAlpha = 0;
            double cosSigmaM = 0;
            double sigma = 0;
            const int MAX_NUMBER_OF_ITERATIONS = 100;
            int iter;
            // Iterates lamda, the longitude difference on the auxiliary sphere, starting from the
            // geodetic difference. iter counts down, so reaching 0 means no convergence within 100
            // rounds, while a break leaves it above 0.
            for (iter = MAX_NUMBER_OF_ITERATIONS; iter > 0; iter--)
            {
                double sinLamda1 = Math.Sin(lamda);
                double cosLamda1 = Math.Cos(lamda);

                sinSigma =
                    Math.Sqrt((cosU2 * sinLamda1) * (cosU2 * sinLamda1) +
                              ((cosU1 * sinU2 - sinU1 * cosU2 * cosLamda1) * (cosU1 * sinU2 - sinU1 * cosU2 * cosLamda1)));
                // A zero sine of the angular distance means both points coincide. Returning here
                // also avoids dividing by sinSigma two lines below.
                if (Math.Abs(sinSigma - 0) < EPSILON)
                {
                    return 0d;	 //-- co- located points
                }

                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLamda1;
                sigma = Math.Atan2(sinSigma, cosSigma);
                // sinAlpha is the sine of the azimuth where the geodesic crosses the equator.
                // cosSqAlpha feeds both the correction factor C and the final series.
                double sinAlpha = cosU1 * cosU2 * sinLamda1 / sinSigma;
                cosSqAlpha = 1d - sinAlpha * sinAlpha;

                // On the equator cosSqAlpha is 0. With both reduced latitudes zero the quotient is
                // 0/0, i.e. NaN, which the next line replaces by 0.
                cosSigmaM = cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha;
                if (Double.IsNaN(cosSigmaM))
                    cosSigmaM = 0;	//-- Equatorial line: cosSqAlpha is 0

                // C is the small correction factor for the longitude update, at most about f/16 ≈
                // 2.1e-4.
                double C = f / 16d * cosSqAlpha * (4d + f * (4d - 3d * cosSqAlpha));

                double lamdaPrev = lamda;
                lamda = dLon + (1d - C) * f * sinAlpha * (sigma + C * sinSigma * (cosSigmaM + C * cosSigma * (-1d + 2d * cosSigmaM * cosSigmaM)));
                // Written as a negated greater-than so that a NaN difference also ends the loop,
                // not only a change of at most 1e-12 radians.
                if (!(Math.Abs(lamda - lamdaPrev) > 1e-12))
                    break;
            }

            // This happens when the starting point is near the antipode.
            if (iter == 0)
                return Double.NaN;

            // uSq scales cosSqAlpha by the squared second eccentricity. A and B are the series
            // coefficients that turn the spherical angle sigma into an ellipsoidal distance.
            double uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            double A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double delta_sigma =
                B * sinSigma * (cosSigmaM + B / 4 * (cosSigma * (-1 + 2 * cosSigmaM
                                                                * cosSigmaM) - B / 6 * cosSigmaM * (-3 + 4 * sinSigma
                                                                                                    * sinSigma) * (-3 + 4 * cosSigmaM * cosSigmaM)));

            // The result is in metres: semiminor axis times A times the corrected angular
            // distance, roughly 111 km for one degree of latitude.
            return 6356752.3142 * A * (sigma - delta_sigma);
        }

        /// <summary>
        /// Public counterpart of ToRad, e.g. 90 gives π/2.
        /// </summary>
        public static double DegreesToRadians(double degrees)
        {
            return degrees * (Math.PI / 180);
        }

        /// <summary>
        /// The % 360 keeps results between -360 and 360 and keeps the sign. For example, 7 radians
        /// gives 401.07 % 360 = 41.07 degrees.
        /// </summary>
        public static double RadiansToDegrees(double radians)
        {
            // 57.2957795130823 = 180° / pi
            return radians * (180 / Math.PI) % 360;
        }

        /// <summary>
        /// Peilung von der aktuellen Position, neue Positionen zurückgeben
        /// </summary>
        /// <param name="distanceMetres">Distanz in Meter</param>
        /// <param name="angle">Winkel_von_Norden_im_Uhrzeigersinn[Degrees]</param>
        /// <returns>new WGS84Coordinate(lat, lon)</returns>
        public WGS84Coordinate Peilen(double distanceMetres, double angle)
        {
            // Forward step on a sphere with radius 6371010 m: from this point, move distanceMetres
            // along the initial bearing angle, measured in degrees clockwise from north.
            double brng = DegreesToRadians(angle);
            const double R = 6371010.0;
            // d is the angular distance in radians; 111195 m gives about 0.017453.
            double d = distanceMetres / R;
            double sinR_d = Math.Sin(d);
            double cosR_d = Math.Cos(d);

            double lat1 = DegreesToRadians(this.Lat);
            double lon1 = DegreesToRadians(this.Lon);

            double cosLat1 = Math.Cos(lat1);
            double sinLat1 = Math.Sin(lat1);

            // lat2 comes from Asin and so stays within ±90 degrees, the range the constructor
            // accepts.
            double lat2 = Math.Asin(sinLat1 * cosR_d + cosLat1 * sinR_d * Math.Cos(brng));
            // lon2 is not normalised. The % 360 in RadiansToDegrees keeps it within ±360, so
            // values past 180 are returned as they are. Trace: from 0/0 with 111195 m and angle 0,
            // the result is about N1.00000 at longitude 0.
            double lon2 = lon1 + Math.Atan2(
                Math.Sin(brng) * sinR_d * cosLat1,
                cosR_d - sinLat1 * Math.Sin(lat2));

            return new WGS84Coordinate(RadiansToDegrees(lat2), RadiansToDegrees(lon2));
        }

        /// <summary>
        /// Bereitet den Key für eine Entspracheungstabelle auf; Lat und Lon nur mit 5 Stellen hinter dem Dezimalpunkt
        /// </summary>
        public string CoordKey
        {
            get
            {
                // Rounded to five decimals, about 1.1 m of latitude. "f5" here uses the current
                // culture, so the decimal separator follows the thread's culture. IsAtSameLocation
                // compares these keys.
                return Lat.ToString("f5") + " " + Lon.ToString("f5");
            }
        }
    }
    #endregion

    #region GPXReader
    /// <summary>
    /// The four fields below configure every read: which extra waypoints are kept and how each
    /// track is thinned and split.
    /// </summary>
    public class GPXReader
    {
        /// <summary>
        /// Passed to each Track constructor. Per the MinDistance summary, points closer together
        /// than this are eliminated.
        /// </summary>
        protected double minDistance = 10; //Meter
        /// <summary>
        /// "*" keeps every waypoint. A list of abbreviations keeps caches plus the waypoints whose
        /// abbreviation occurs in it. Null or empty keeps caches only.
        /// </summary>
        protected string additionalWaypoints = "*";
        /// <summary>
        /// Both split thresholds are handed to Track.SplitSegments after each track has been read.
        /// </summary>
        protected int splitThresholdSecs = 3600; // seconds when splitting into different tracks
        protected int splitThresholdMeters = 10000; // meters when splitting into different tracks

        public int SplitThresholdMeters
        {
            [DebuggerStepThrough]
            get { return splitThresholdMeters; }
            [DebuggerStepThrough]
            set { splitThresholdMeters = value; }
        }

        public int SplitThresholdSecs
        {
            [DebuggerStepThrough]
            get { return splitThresholdSecs; }
            [DebuggerStepThrough]
            set { splitThresholdSecs = value; }
        }

        /// <summary>
        /// Punkte auf einer Kette mit weniger Meter Distanz zueinander werden eliminiert
        /// </summary>
        public double MinDistance
        {
            [DebuggerStepThrough]
            get { return minDistance; }
            [DebuggerStepThrough]
            set { minDistance = value; }
        }

        /// <summary>
        /// Abkürzungen der zusätzlichen Waypoint-Typen, welche neben den Caches gespeichert werden sollen.
        /// Standard ist "*", alle Waypoints werden gespeichert.
        /// Zum Beispiel "BLA,PRK,USR"
        /// </summary>
        public string AdditionalWaypoints
        {
            [DebuggerStepThrough]
            get { return additionalWaypoints; }
            [DebuggerStepThrough]
            set { additionalWaypoints = value; }
        }

        /// <summary>
        /// Pass null for waypoints or tracks to skip that kind of element. The reader is closed
        /// also if parsing throws.
        /// </summary>
        public void ReadGPX(string path, Waypoints waypoints, Tracks tracks)
        {
            // Opened from the file path. The finally block closes it both after success and after
            // any exception thrown by the helpers.
            XmlReader reader = XmlReader.Create(path);
            try
            {
                // One initial Read puts the reader on the first node. Afterwards each branch
                // either consumes nodes itself or calls Read, so every round moves the reader
                // forward.
                reader.Read();
                while (!reader.EOF)
                {
                    // When waypoints is null, a wpt falls into the last branch and is skipped node
                    // by node; the same holds for trk when tracks is null. When tracks is given,
                    // ReadTracks reads to the end, so wpt elements after the first trk are not
                    // collected.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "wpt" && waypoints != null)
                    {
                        // ReadWaypoints stops on the first rte or trk, which this loop then looks at.
                        ReadWaypoints(reader, waypoints);
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == "trk" && tracks != null)
                    {
                        // ReadTracks walks on to the end of the document.
                        ReadTracks(reader, tracks);
                    }
                    else
                    {
                        // rte elements and all other nodes are stepped over one at a time.
                        reader.Read();
                    }
                }
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Geocache Found - found=true
        /// fehlt in gpx - found=false
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Waypoints ReadWaypoints(string path)
        {
            // Reads waypoints only; rte and trk content is walked over and ignored.
            Waypoints waypoints = new Waypoints();
            var reader = XmlReader.Create(path);
            try
            {
                // After the helper returns on an rte or trk element, this Read moves past it. If
                // the helper reached the end of the document, Read returns false and the loop
                // ends.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "wpt")
                        {
                            ReadWaypoints(reader, waypoints);
                        }
                    }
                }
                // The collection is returned before finally closes the reader; closing does not
                // affect it.
                return waypoints;
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// A single pass collects all wpt elements up to the first rte or trk, or the end of the
        /// document. The fields of each waypoint are stored when the next wpt starts, and the last
        /// one after the loop ends.
        /// </summary>
        private void ReadWaypoints(XmlReader xmlReader, Waypoints waypoints)
        {
            // Fields of the waypoint currently being read. They are stored when the next wpt
            // starts or after the loop, and reset right after each store. Defaults: NaN numbers,
            // difficulty and terrain 1, available true, other flags false, strings null.
            Double lat = Double.NaN;
            Double lon = Double.NaN;
            Double ele = Double.NaN;
            double latBeforeCorrect = double.NaN;
            double lonBeforeCorrect = double.NaN;
            double difficulty = 1;
            double terrain = 1;
            string name = null; // Cache-Code
            // Set by urlname or, only while still null, by groundspeak:name. An urlname element
            // that comes after groundspeak:name overwrites it.
            string urlname = null;
            string smartName = null;
            string desc = null;
            string container = null;
            string shortDesc = null;
            string longDesc = null;
            string hint = null;
            string userData1 = null;
            string userData2 = null;
            string userData3 = null;
            string userData4 = null;
            string notes = null;
            bool available = true;
            bool archived = false;
            bool found = false;
            // Filled from gsak:CustomData; 0 remains when no value is found.
            double gcvAverageVote = 0;
            int gcvVoteCount = 0;

            bool tour1 = false;
            bool tour2 = false;
            bool tour3 = false;
            bool tour4 = false;
            bool tour5 = false;

            // These four come from CustomData or gsak:Parent. parent is passed to Waypoints.Add
            // instead of being set on the Waypoint.
            string gefundenVon = null;
            string meinKommentar = null;
            string ortschaft = null;
            string parent = null;

            // Default value
            WAYPOINT_TYPE waypointType = WAYPOINT_TYPE.NONE;

            // The loop starts on the current node, which both callers reach only on a wpt start
            // element. The first iteration therefore stores nothing and only reads lat and lon.
            do
            {
                // Each branch that calls ReadString consumes the element's text and leaves the
                // reader on its end tag, which the Read in the loop condition then steps past.
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.IsStartElement())
                {
                    // A new wpt closes the previous one: its collected fields are stored before
                    // they are overwritten.
                    if (xmlReader.Name == "wpt")
                    {
                        if (!string.IsNullOrEmpty(name)) // Bei erster start-Node gibt es noch nichts zu speichern
                        {
                            // A waypoint without a name element is dropped, because name stays
                            // null. CoordBeforeCorrection needs both gsak values and otherwise
                            // stays null; out-of-range values throw from the two-argument
                            // constructor.
                            Waypoint wp = new Waypoint(name, lat, lon, urlname, desc, waypointType)
                            {
                                SmartName = smartName,
                                Elevation = ele,
                                Difficulty = difficulty,
                                Terrain = terrain,
                                Container = container,
                                ShortDesc = shortDesc,
                                LongDesc = longDesc,
                                Hint = hint,
                                UserData1 = userData1,
                                UserData2 = userData2,
                                UserData3 = userData3,
                                UserData4 = userData4,
                                UserNotes = notes,
                                Available = available,
                                Archived = archived,
                                Found = found,
                                GcvAverageVote = gcvAverageVote,
                                GcvVoteCount = gcvVoteCount,
                                CoordBeforeCorrection = (double.IsNaN(latBeforeCorrect) || double.IsNaN(lonBeforeCorrect)) ? null : new WGS84Coordinate(latBeforeCorrect, lonBeforeCorrect),

                                Tour1 = tour1,
                                Tour2 = tour2,
                                Tour3 = tour3,
                                Tour4 = tour4,
                                Tour5 = tour5,

                                GefundenVon = gefundenVon,
                                MeinKommentar = meinKommentar,
                                Ortschaft = ortschaft
                            };

                            // Caches immer, andere Waypoints nur, wenn ihr Typ gewünscht ist
                            lock (waypoints)
                            {
                                // Operator precedence groups this as IsCache || (list non-empty &&
                                // ("*" || abbreviation found)). The list check is a substring
                                // test, so "BLA,PRK,USR" accepts the abbreviation PRK. The lock
                                // serialises access with any other code that locks the same
                                // collection.
                                if (wp.IsCache || !string.IsNullOrEmpty(additionalWaypoints) && (additionalWaypoints == "*" || additionalWaypoints.Contains(AbbreviationHelper.GetAbbreviation(wp.WaypointType))))
                                {
                                    // Waypoints at 0/0 are discarded, caches included.
                                    if (!wp.IsAtZeroCoordinates)
                                        waypoints.Add(wp, parent);
                                }
                            }
                        }
                        // lat and lon are attributes of wpt and are read before the element's
                        // children. A missing attribute yields null, so double.Parse throws and
                        // the whole read ends.
                        lat = double.Parse(xmlReader["lat"], CultureInfo.InvariantCulture);
                        lon = double.Parse(xmlReader["lon"], CultureInfo.InvariantCulture);

                        // Reset variables
                        name = null;
                        // Every field is reset so no value carries over into the next waypoint. A
                        // field added above must also be reset here and copied into both Waypoint
                        // initialisers.
                        urlname = null;
                        smartName = null;
                        desc = null;
                        waypointType = WAYPOINT_TYPE.NONE;
                        ele = double.NaN;
                        difficulty = 1;
                        terrain = 1;
                        container = null;
                        shortDesc = null;
                        longDesc = null;
                        hint = null;
                        userData1 = null;
                        userData2 = null;
                        userData3 = null;
                        userData4 = null;
                        notes = null;
                        available = true;
                        archived = false;
                        found = false;
                        gcvAverageVote = 0;
                        gcvVoteCount = 0;
                        latBeforeCorrect = double.NaN;
                        lonBeforeCorrect = double.NaN;

                        tour1 = false;
                        tour2 = false;
                        tour3 = false;
                        tour4 = false;
                        tour5 = false;

                        gefundenVon = null;
                        meinKommentar = null;
                        ortschaft = null;
                        parent = null;
                    }
                    else if (xmlReader.Name == "name")
                        name = xmlReader.ReadString();
                    else if (xmlReader.Name == "ele")
                        ele = XmlConvert.ToDouble(xmlReader.ReadString());
                    else if (xmlReader.Name == "sym")
                    {
                        // Found is true only for the exact symbol text "Geocache Found"; any other
                        // sym, or none, leaves it false.
                        string sym = xmlReader.ReadString();
                        found = sym.Equals("Geocache Found");
                    }
                    else if (xmlReader.Name == "urlname")
                        urlname = xmlReader.ReadString();
                    else if (xmlReader.Name == "groundspeak:container")
                        container = xmlReader.ReadString();
                    else if (xmlReader.Name == "groundspeak:cache")
                    {
                        // Boolean.Parse accepts True or False in any letter case. Other text
                        // throws FormatException, which is not caught here and ends the read.
                        string text = xmlReader.GetAttribute("available");
                        if (!string.IsNullOrEmpty(text))
                            available = Boolean.Parse(text);

                        text = xmlReader.GetAttribute("archived");
                        if (!string.IsNullOrEmpty(text))
                            archived = Boolean.Parse(text);
                    }
                    else if (urlname == null && xmlReader.Name == "groundspeak:name")
                        urlname = xmlReader.ReadString();
                    else if (xmlReader.Name == "groundspeak:difficulty")
                        difficulty = XmlConvert.ToDouble(xmlReader.ReadString());
                    else if (xmlReader.Name == "groundspeak:terrain")
                        terrain = XmlConvert.ToDouble(xmlReader.ReadString());
                    else if (xmlReader.Name == "groundspeak:encoded_hints")
                        hint = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "groundspeak:short_description")
                        shortDesc = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "groundspeak:long_description")
                        longDesc = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "groundspeak:text")
                        notes = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "gsak:UserData")
                        userData1 = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "gsak:User2")
                        userData2 = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "gsak:User3")
                        userData3 = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "gsak:User4")
                        userData4 = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "gsak:SmartName")
                        smartName = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "gsak:LatBeforeCorrect")
                        latBeforeCorrect = XmlConvert.ToDouble(xmlReader.ReadString());
                    else if (xmlReader.Name == "gsak:LonBeforeCorrect")
                        lonBeforeCorrect = XmlConvert.ToDouble(xmlReader.ReadString());
                    else if (xmlReader.Name == "gsak:Parent")
                        parent = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "gsak:CustomData")
                    {
                        // One CustomData block holds several keyed lines, and each key is looked
                        // up separately.
                        string customData = xmlReader.ReadString().Trim();
                        // A FormatException from any parse skips the remaining lookups, but values
                        // already assigned are kept.
                        try
                        {
                            // A missing key returns null and leaves the default of 0.
                            string value = ExtractFromCustomData(customData, "GCV_AverageVote");
                            if (!string.IsNullOrEmpty(value))
                            {
                                gcvAverageVote = Double.Parse(value, CultureInfo.InvariantCulture);
                            }

                            value = ExtractFromCustomData(customData, "GCV_VoteCount");
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Parsed with the current culture, unlike the average vote, which
                                // uses the invariant culture.
                                gcvVoteCount = Int32.Parse(value);
                            }

                            value = ExtractFromCustomData(customData, "Tour1");
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Any value other than "0" counts as true, e.g. "1" or "yes".
                                tour1 = !value.Equals("0");
                            }
                            value = ExtractFromCustomData(customData, "Tour2");
                            if (!string.IsNullOrEmpty(value))
                            {
                                tour2 = !value.Equals("0");
                            }
                            value = ExtractFromCustomData(customData, "Tour3");
                            if (!string.IsNullOrEmpty(value))
                            {
                                tour3 = !value.Equals("0");
                            }
                            value = ExtractFromCustomData(customData, "Tour4");
                            if (!string.IsNullOrEmpty(value))
                            {
                                tour4 = !value.Equals("0");
                            }
                            value = ExtractFromCustomData(customData, "Tour5");
                            if (!string.IsNullOrEmpty(value))
                            {
                                tour5 = !value.Equals("0");
                            }

                            // Text values are taken as returned; a missing or empty value leaves
                            // null.
                            value = ExtractFromCustomData(customData, "GefundenVon");
                            if (!string.IsNullOrEmpty(value))
                            {
                                gefundenVon = value;
                            }
                            value = ExtractFromCustomData(customData, "MeinKommentar");
                            if (!string.IsNullOrEmpty(value))
                            {
                                meinKommentar = value;
                            }
                            value = ExtractFromCustomData(customData, "Ortschaft");
                            if (!string.IsNullOrEmpty(value))
                            {
                                ortschaft = value;
                            }
                        }
                        catch (FormatException)
                        {
                            // Ungültige Werte im CustomData werden ignoriert
                        }
                    }
                    else if (xmlReader.Name == "desc")
                        desc = xmlReader.ReadString();
                    else if (xmlReader.Name == "type")
                        waypointType = Waypoint.WaypointTypeFromString(xmlReader.ReadString());
                }
            }
            while (xmlReader.Read() && !(xmlReader.NodeType == XmlNodeType.Element && (xmlReader.Name == "rte" || xmlReader.Name == "trk")));

            if (!string.IsNullOrEmpty(name)) // Letzten Waypoint ebenfalls speichern
            {
                // Same construction and filter as inside the loop; both copies must be kept in
                // step.
                Waypoint wp = new Waypoint(name, lat, lon, urlname, desc, waypointType)
                {
                    SmartName = smartName,
                    Elevation = ele,
                    Difficulty = difficulty,
                    Terrain = terrain,
                    Container = container,
                    ShortDesc = shortDesc,
                    LongDesc = longDesc,
                    Hint = hint,
                    UserData1 = userData1,
                    UserData2 = userData2,
                    UserData3 = userData3,
                    UserData4 = userData4,
                    UserNotes = notes,
                    Available = available,
                    Archived = archived,
                    Found = found,
                    GcvAverageVote = gcvAverageVote,
                    GcvVoteCount = gcvVoteCount,
                    CoordBeforeCorrection = (double.IsNaN(latBeforeCorrect) || double.IsNaN(lonBeforeCorrect)) ? null : new WGS84Coordinate(latBeforeCorrect, lonBeforeCorrect),

                    Tour1 = tour1,
                    Tour2 = tour2,
                    Tour3 = tour3,
                    Tour4 = tour4,
                    Tour5 = tour5,

                    GefundenVon = gefundenVon,
                    MeinKommentar = meinKommentar,
                    Ortschaft = ortschaft
                };

                // Caches immer, andere Waypoints nur, wenn ihr Typ gewünscht ist
                lock (waypoints)
                {
                    // Same rule as in the loop: caches always, other types by abbreviation, none
                    // at 0/0.
                    if (wp.IsCache || !string.IsNullOrEmpty(additionalWaypoints) && (additionalWaypoints == "*" || additionalWaypoints.Contains(AbbreviationHelper.GetAbbreviation(wp.WaypointType))))
                    {
                        if (!wp.IsAtZeroCoordinates)
                            waypoints.Add(wp, parent);
                    }
                }
            }
        }

        private static string ExtractFromCustomData(string customData, string key)
        {
            // Scans the lines split on '\n' in order and returns the value from the first line
            // that contains the key and both markers in the right order. Lines with the key but
            // without markers are skipped. The key may appear anywhere in the line. Returns null
            // when no line fits.
            foreach (String line in customData.Split('\n'))
            {
                if (line.IndexOf(key) != -1)
                {
                    // Wert zwischen "Custom_Data:" und "Custom_End"
                    int start = line.IndexOf("Custom_Data:");
                    int end = line.IndexOf("Custom_End");
                    if (start != -1 && end != -1 && end > start)
                    {
                        start += "Custom_Data:".Length;
                        // The length subtracts one more character, so the character just before
                        // "Custom_End" is never part of the value. Example: "Custom_Data:3.5
                        // Custom_End" gives "3.5", and "Custom_Data:Custom_End" an empty value.
                        return line.Substring(start, Math.Max(end - start - 1, 0));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Liest die Tracks aus dem GPX und fügt sie zu tracks hinzu
        /// </summary>
        private void ReadTracks(XmlReader xmlReader, Tracks tracks)
        {
            // Starts on the trk element where ReadGPX stopped and reads to the end of the
            // document.
            do
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.IsStartElement())
                {
                    if (xmlReader.Name == "trk")
                    {
                        // Each Track is built from the reader positioned on its trk, with
                        // minDistance. It is split with both thresholds before it is added under a
                        // lock on tracks.
                        Track track = new Track(xmlReader, minDistance);
                        track.SplitSegments(splitThresholdSecs, splitThresholdMeters);
                        lock (tracks)
                        {
                            tracks.Add(track);
                        }
                    }
                }
            }
            while (xmlReader.Read());
        }
    }
    #endregion

    #region GPXWriter
    /// <summary>
    /// Schreibt Waypoints als GPX-Datei (als Waypoints, Route und/oder Track).
    /// </summary>
    public class GPXWriter
    {
        /// <summary>
        /// Definition von den verschiedenen Output-Typen.
        /// </summary>
        public enum OUTPUT_TYPE
        {
            WORKING,
            CACHE,
            PARKING
        };

        /// <summary>
        /// Handed unchanged to every Waypoint write method; this class does not branch on it.
        /// </summary>
        private OUTPUT_TYPE outputType;

        public OUTPUT_TYPE OutputType
        {
            [DebuggerStepThrough]
            get { return outputType; }
            [DebuggerStepThrough]
            set { outputType = value; }
        }

        /// <summary>
        /// Als Waypoint, RTE und Track schreiben
        /// </summary>
        /// <param name="path">Absoluter Pfad zur Datei</param>
        /// <param name="waypoints">Die zu speicherde Waypoints mit den Subwaypoints</param>
        public void WriteAllThree(string path, Waypoints waypoints)
        {
            // Waypoints, then one route, then one track: the element order GPX expects inside gpx.
            // The same collection is iterated three times.
            XmlWriter writer = WriteXMLHeader(path);
            WriteWaypoint(writer, waypoints);
            WriteRoute(writer, waypoints);
            WriteTrack(writer, waypoints);
            WriteFooter(writer);
        }

        /// <summary>
        /// Als Waypoint GPX schreiben
        /// </summary>
        /// <param name="path">Absoluter Pfad zur Datei</param>
        /// <param name="waypoints">Die zu speicherde Waypoints mit den Subwaypoints</param>
        public void WriteGPXAsWaypoints(string path, Waypoints waypoints)
        {
            XmlWriter writer = WriteXMLHeader(path);
            WriteWaypoint(writer, waypoints);
            WriteFooter(writer);
        }

        private void WriteWaypoint(XmlWriter xmlWriter, IEnumerable<Waypoint> waypoints)
        {
            foreach (Waypoint wp in waypoints)
            {
                // Each Waypoint writes its own elements directly into the shared writer, in
                // collection order.
                wp.WriteXML(xmlWriter, outputType);
            }
        }

        /// <summary>
        /// Als Route GPX schreiben
        /// </summary>
        /// <param name="path">Absoluter Pfad zur Datei</param>
        /// <param name="waypoints">Die zu speicherde Waypoints mit den Subwaypoints</param>
        public void WriteGPXAsRoute(string path, Waypoints waypoints)
        {
            XmlWriter writer = WriteXMLHeader(path);
            WriteRoute(writer, waypoints);
            WriteFooter(writer);
        }

        private void WriteRoute(XmlWriter xmlWriter, IEnumerable<Waypoint> waypoints)
        {
            // All waypoints together form one rte element, in collection order.
            xmlWriter.WriteStartElement("rte");
            foreach (Waypoint wp in waypoints)
            {
                wp.WriteRouteXML(xmlWriter, outputType);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Als Track GPX schreiben
        /// </summary>
        /// <param name="path">Absoluter Pfad zur Datei</param>
        /// <param name="waypoints">Die zu speicherde Waypoints mit den Subwaypoints</param>
        public void WriteGPXAsTrack(string path, Waypoints waypoints)
        {
            XmlWriter writer = WriteXMLHeader(path);
            WriteTrack(writer, waypoints);
            WriteFooter(writer);
        }

        private void WriteTrack(XmlWriter xmlWriter, IEnumerable<Waypoint> waypoints)
        {
            // A single trk with one trkseg holds all points; the two end calls close trkseg and
            // then trk.
            xmlWriter.WriteStartElement("trk");
            xmlWriter.WriteStartElement("trkseg");
            foreach (Waypoint wp in waypoints)
            {
                wp.WriteTrackXML(xmlWriter, outputType);
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Erstellt die Datei und schreibt den GPX-Header.
        /// </summary>
        /// <param name="path">Absoluter Pfad zur Datei</param>
        public static XmlWriter WriteXMLHeader(string path)
        {
            // Output is indented. The caller owns the returned writer and must end it with
            // WriteFooter, which also closes the file.
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Indent = true;
            xmlSettings.CheckCharacters = false; // UserData kann Steuerzeichen wie \r enthalten
            XmlWriter writer = XmlWriter.Create(path, xmlSettings);
            // Writes the XML declaration with standalone="yes".
            writer.WriteStartDocument(true);

            // The gpx root uses the GPX 1.0 namespace as its default namespace and declares the
            // xsd and xsi prefixes. The version attribute below matches that namespace.
            writer.WriteStartElement("gpx", "http://www.topografix.com/GPX/1/0");
            writer.WriteAttributeString("xmlns", "xsd", "", "http://www.w3.org/2001/XMLSchema");
            writer.WriteAttributeString("xmlns", "xsi", "", "http://www.w3.org/2001/XMLSchema-instance");

            // creator is a fixed text for every file written.
            writer.WriteAttributeString("creator", "Jan Beispiel");
            writer.WriteAttributeString("version", "1.0");
            return writer;
        }

        public static void WriteFooter(XmlWriter xmlWriter)
        {
            // Closes the gpx root left open by WriteXMLHeader; WriteEndDocument closes any element
            // still open.
            xmlWriter.WriteEndElement();  // gpx

            xmlWriter.WriteEndDocument();
            // Close flushes and releases the file; the writer cannot be used afterwards.
            xmlWriter.Close();
        }
    }
    #endregion
}
