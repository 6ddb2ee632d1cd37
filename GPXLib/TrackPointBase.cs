using System;

namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Gemeinsame Basis von Track und TrackSegment: eine Position (Mittelpunkt) und der Zeitraum der Punkte.
    /// </summary>
    public class TrackPointBase : WGS84Coordinate
    {
        private DateTime minDate = DateTime.MaxValue;
        private DateTime maxDate = DateTime.MinValue;

        public DateTime MinDate
        {
            get { return minDate; }
        }

        public DateTime MaxDate
        {
            get { return maxDate; }
        }

        protected void UpdateMin(DateTime date)
        {
            if (date < minDate)
                minDate = date;
        }

        protected void UpdateMax(DateTime date)
        {
            if (date > maxDate)
                maxDate = date;
        }

        /// <summary>
        /// Liegt das Datum im Zeitraum der Punkte?
        /// </summary>
        public bool IsWithin(DateTime date)
        {
            return minDate <= date && date <= maxDate;
        }
    }
}
