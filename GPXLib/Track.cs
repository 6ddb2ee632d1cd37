/*
 * Builds a GPS track either from a DataRow, whose child rows under the "trk_trkseg" relation
 * become segments, or from an XmlReader that stops on the closing trk element. Each segment gets a
 * 1-based SegmentNumber and this track as its Track, and widens the track's date range through
 * UpdateMin and UpdateMax. After loading, UpdateCenter sets Lat and Lon from the segments. Later
 * changes by splitting, index assignment or RemoveAt do not recompute the center or the date
 * range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Xml;

namespace ch.taldevik.GPXLib
{
    public class Track : TrackPointBase, IEnumerable<TrackSegment>
    {
        public string Name { [DebuggerStepThrough] get { return name; } [DebuggerStepThrough] set { name = value; } }
        public double MinDistance { [DebuggerStepThrough] get { return minDistance; } [DebuggerStepThrough] set { minDistance = value; } }

        private string name = "";
        private readonly List<TrackSegment> trackSegments = new List<TrackSegment>();
        protected double minDistance = 10.0;

        public Track(DataRow dataRow, double minDistance = 10.0)
        {
            this.name = dataRow["name"].ToString();
            this.MinDistance = minDistance;
            int c = 0;
            foreach (DataRow trkSegRow in dataRow.GetChildRows("trk_trkseg"))
            {
                // The pre-increment numbers segments 1, 2, 3 in row order.
                var trkSeg = new TrackSegment(trkSegRow, minDistance) { MinDistance = this.MinDistance, Track = this, SegmentNumber = ++c  };
                trackSegments.Add(trkSeg);
                UpdateMin(trkSeg.MinDate);
                UpdateMax(trkSeg.MaxDate);
            }
            this.UpdateCenter();
        }

        public Track(XmlReader xmlReader, double minDistance = 10.0)  // from Gpx
        {
            this.MinDistance = minDistance;
            int c = 0;
            do
            {
                // Loops until the end element named trk, so the reader is left on that closing
                // tag.
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.IsStartElement())
                {
                    if (xmlReader.Name == "trkseg")
                    {
                        var trkSeg = new TrackSegment(xmlReader, minDistance) { MinDistance = this.MinDistance, Track = this, SegmentNumber = ++c };
                        trackSegments.Add(trkSeg);
                        UpdateMin(trkSeg.MinDate);
                        UpdateMax(trkSeg.MaxDate);
                    }
                    else if (xmlReader.Name == "name")
                    {
                        // ReadString takes the text content of the name element as the track name.
                        this.name = xmlReader.ReadString();
                    }
                }
                xmlReader.Read();
            } while (!(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "trk"));
            this.UpdateCenter();
        }

        /// <summary>
        /// Plain mean of the segment centers, not weighted by point count: segments at latitude 46
        /// and 48 give 47, however many points each holds. A track with no segments is centered at
        /// 0,0.
        /// </summary>
        protected void UpdateCenter()
        {
            double lat = 0, lon = 0;
            if (trackSegments.Count > 0)
            {
                foreach (var trkseg in trackSegments)
                {
                    lat += trkseg.Lat;
                    lon += trkseg.Lon;
                }
                lat /= trackSegments.Count;
                lon /= trackSegments.Count;
            }
            this.Lat = lat;
            this.Lon = lon;
        }

        public void SplitSegments(int maxTimeInSecs, int maxDistInMeter)
        {
            // Walking backwards keeps this safe: pieces are appended past index i and are never
            // visited again, and RemoveAt(i) does not shift the lower indices still to come. A
            // split segment's pieces move to the end of the list, and no SegmentNumber is changed
            // here.
            for (int i = trackSegments.Count - 1; i >= 0; --i)
            {
                var split = trackSegments[i].Split(maxTimeInSecs, maxDistInMeter);
                // A result with one item means nothing was split, so the original segment stays in
                // place.
                if (split.Count > 1)
                {
                    trackSegments.RemoveAt(i);
                    trackSegments.AddRange(split);
                }
            }
        }

        public int Count { get { return trackSegments.Count; } }
        /// <summary>
        /// The setter swaps in a segment without updating its Track, its SegmentNumber, the date
        /// range or the center.
        /// </summary>
        public TrackSegment this[int index] { get { return trackSegments[index]; } set { trackSegments[index] = value; } }

        IEnumerator IEnumerable.GetEnumerator()  // non-generic
        {
            return this.GetEnumerator();
        }

        public IEnumerator<TrackSegment> GetEnumerator()  // generic
        {
            return trackSegments.GetEnumerator();
        }
        public IList<TrackSegment> GetTrackSegmentsBeforeDate(DateTime date)
        {
            IList<TrackSegment> list = new List<TrackSegment>();
            foreach (var seg in trackSegments)
            {
                // Segments that end before the date or hold it are returned. Each is a new clone,
                // and this track's segments stay as they are.
                if (seg.IsWithin(date) || seg.MaxDate < date)
                {
                    var before = seg.CreateCloneWithPointsBefore(date);
                    list.Add(before);
                }
            }
            return list;
        }
        public void RemoveAt(int index)
        {
            // Dates and center keep including the removed segment until they are recomputed.
            this.trackSegments.RemoveAt(index);
        }
    }
}
