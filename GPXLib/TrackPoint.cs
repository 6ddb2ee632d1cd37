using System;

namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Ein Punkt eines Tracks mit Zeit und Höhe (0, wenn die GPX-Datei keine Höhe enthält).
    /// </summary>
    public class TrackPoint : WGS84Coordinate
    {
        public TrackPoint(double lat, double lon)
            : base(lat, lon)
        {
        }

        public DateTime Time { get; set; }

        public double Elevation { get; set; }
    }
}
