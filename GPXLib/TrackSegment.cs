/*
 * Builds one track segment from either an XmlReader standing on a trkseg element or a DataRow
 * whose child rows come through the relation "trkseg_trkpt". Points are thinned by distance to the
 * last kept point as they arrive. Afterwards Update sets the inherited position to the mean
 * latitude and longitude and widens the time range over all kept points. Split and
 * CreateCloneWithPointsBefore build new segments through the private copying constructor, which
 * takes over the settings and reruns Update. The point list is filled only during construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Ein Segment eines Tracks (trkseg): die Punkte in der Reihenfolge der Datei. Punkte, die
    /// weniger als minDistance Meter vom zuletzt behaltenen Punkt entfernt sind, werden weggelassen.
    /// </summary>
    public class TrackSegment : TrackPointBase, IEnumerable<TrackPoint>
    {
        /// <summary>
        /// New segments made by Split or CreateCloneWithPointsBefore get their own lists but hold
        /// the same TrackPoint objects.
        /// </summary>
        private readonly List<TrackPoint> trackPoints = new List<TrackPoint>();

        /// <summary>
        /// Applied only while the constructors add points; setting it later does not refilter the
        /// kept points.
        /// </summary>
        public double MinDistance { get; set; }
        public Track Track { get; set; }
        public int SegmentNumber { get; set; }

        /// <summary>
        /// Liest die trkpt bis zum schliessenden trkseg; der Reader steht danach auf &lt;/trkseg&gt;.
        /// </summary>
        public TrackSegment(XmlReader reader, double minDistance)
        {
            this.MinDistance = minDistance;
            // Holds the last trkpt read even when AddIfFarEnough dropped it, so the ele and time
            // that follow are set on that object. The distance check therefore sees only the
            // position.
            TrackPoint point = null;
            // An empty trkseg element has no end element, so reading on would consume the elements
            // that follow it.
            if (!reader.IsEmptyElement)
            {
                // Stops at the closing trkseg and leaves the reader there. Any nested element
                // named ele or time counts, and other elements are skipped.
                while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Name == "trkseg"))
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    if (reader.Name == "trkpt")
                    {
                        // Invariant culture reads "47.5" as 47.5 whatever the system locale. A
                        // missing lat or lon attribute throws.
                        point = new TrackPoint(double.Parse(reader["lat"], CultureInfo.InvariantCulture), double.Parse(reader["lon"], CultureInfo.InvariantCulture));
                        AddIfFarEnough(point);
                    }
                    else if (point != null && reader.Name == "ele")
                        point.Elevation = double.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    else if (point != null && reader.Name == "time")
                        point.Time = XmlConvert.ToDateTime(reader.ReadString(), XmlDateTimeSerializationMode.Utc);
                }
            }
            Update();
        }

        public TrackSegment(DataRow trkSegRow, double minDistance)
        {
            this.MinDistance = minDistance;
            foreach (DataRow row in trkSegRow.GetChildRows("trkseg_trkpt"))
            {
                TrackPoint point = new TrackPoint(Convert.ToDouble(row["lat"], CultureInfo.InvariantCulture), Convert.ToDouble(row["lon"], CultureInfo.InvariantCulture));
                // Indexing a missing column throws, and a null cell would fail conversion, so both
                // are checked before reading.
                if (row.Table.Columns.Contains("ele") && !row.IsNull("ele"))
                    point.Elevation = Convert.ToDouble(row["ele"], CultureInfo.InvariantCulture);
                if (row.Table.Columns.Contains("time") && !row.IsNull("time"))
                    point.Time = XmlConvert.ToDateTime(row["time"].ToString(), XmlDateTimeSerializationMode.Utc);
                AddIfFarEnough(point);
            }
            Update();
        }

        /// <summary>
        /// Copies settings from the original and takes the given points as they are, without
        /// distance thinning.
        /// </summary>
        private TrackSegment(TrackSegment original, IEnumerable<TrackPoint> points)
        {
            this.MinDistance = original.MinDistance;
            this.Track = original.Track;
            this.SegmentNumber = original.SegmentNumber;
            trackPoints.AddRange(points);
            Update();
        }

        private void AddIfFarEnough(TrackPoint point)
        {
            // Distance is measured to the last kept point, not the last one read. With MinDistance
            // 5 and points at 0, 3 and 6 m along a line, the first and third are kept. MinDistance
            // 0 keeps every point.
            if (trackPoints.Count == 0 || trackPoints[trackPoints.Count - 1].Distance(point) >= MinDistance)
                trackPoints.Add(point);
        }

        /// <summary>
        /// Mittelpunkt und Zeitraum aus den Punkten
        /// </summary>
        private void Update()
        {
            // Without points, Lat and Lon are left unchanged and MinDate/MaxDate stay at
            // MaxValue/MinValue, so IsWithin is false for every date.
            if (trackPoints.Count > 0)
            {
                this.Lat = trackPoints.Average(p => p.Lat);
                this.Lon = trackPoints.Average(p => p.Lon);
            }
            // A point without a time keeps default(DateTime), which pulls MinDate down to
            // DateTime.MinValue.
            foreach (TrackPoint point in trackPoints)
            {
                UpdateMin(point.Time);
                UpdateMax(point.Time);
            }
        }

        /// <summary>
        /// Teilt das Segment, wo zwei aufeinanderfolgende Punkte mehr als maxTimeInSecs Sekunden oder
        /// mehr als maxDistInMeter Meter auseinander liegen. Ohne solche Stelle enthält die Liste nur dieses Segment.
        /// </summary>
        public List<TrackSegment> Split(int maxTimeInSecs, int maxDistInMeter)
        {
            List<TrackSegment> result = new List<TrackSegment>();
            int start = 0;
            // Example: with maxTimeInSecs 60 and times 0, 30, 200 and 230 s, the gap from 30 to
            // 200 exceeds 60. Points 0–1 form one segment and points 2–3 the next.
            for (int i = 1; i < trackPoints.Count; i++)
            {
                if ((trackPoints[i].Time - trackPoints[i - 1].Time).TotalSeconds > maxTimeInSecs
                    || trackPoints[i].Distance(trackPoints[i - 1]) > maxDistInMeter)
                {
                    result.Add(new TrackSegment(this, trackPoints.GetRange(start, i - start)));
                    start = i;
                }
            }
            // If start is still 0 there was no break, and the list holds this instance itself, not
            // a copy. This also holds for an empty segment. Otherwise the last run up to the end
            // is added.
            if (start == 0)
                result.Add(this);
            else
                result.Add(new TrackSegment(this, trackPoints.GetRange(start, trackPoints.Count - start)));
            return result;
        }

        /// <summary>
        /// Neues Segment mit den Punkten vor dem Datum; dieses Segment bleibt unverändert.
        /// </summary>
        public TrackSegment CreateCloneWithPointsBefore(DateTime date)
        {
            // Keeps points strictly before the date. If none qualify, the new segment is empty and
            // its MinDate stays at MaxValue.
            return new TrackSegment(this, trackPoints.Where(p => p.Time < date));
        }

        public int Count
        {
            get { return trackPoints.Count; }
        }

        public IEnumerator<TrackPoint> GetEnumerator()
        {
            return trackPoints.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
