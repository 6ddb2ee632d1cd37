/*
 * Computes where the text labels of map markers should sit so that they overlap each other and the
 * marker icons as little as possible. Each added GCMarker becomes a movable label feature and a
 * fixed icon feature, stored as a pair. Run copies the current screen positions into those
 * features and then calls InternalRun. InternalRun runs the chosen SearchThread, marks the most
 * crowded labels as unplacable, and retries. An optional afterburner then tries the other
 * positions for each label, the final overlap totals are stored, and GetOffset and GetLabelPos
 * later read the resulting label placement for each marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GMap.NET;
using GMap.NET.WindowsForms;
using LabelPlacement;
using ch.taldevik.GPXLib;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;

namespace Bravebex
{
    public class PlacementManager
    {
        /// <summary>
        /// Picks which SearchThread subclass InternalRun creates; any value not matched falls back
        /// to FixedPlacement.
        /// </summary>
        public enum METHODE { Fix, Random, Force, Hirsch };
        /// <summary>
        /// Created lazily by Instance on first access, so every caller shares the same features,
        /// markers and settings.
        /// </summary>
        private static PlacementManager instance;

        /// <summary>
        /// These three totals are written only at the end of a completed InternalRun; a cancelled
        /// run leaves the previous values in place.
        /// </summary>
        private int totalOverlaps;
        private int labelsWithOverlaps;
        private float totalOverlapArea;
        /// <summary>
        /// Features added through Add(GCMarker) come in pairs: index 2i is the label of markers[i]
        /// and 2i+1 is its icon. Run, InternalRun, ShowResult and Afterburner all rely on this
        /// order.
        /// </summary>
        private readonly IList<PointFeature> pointFeatures = new List<PointFeature>();
        private readonly IList<GMapMarker> markers = new List<GMapMarker>();
        /// <summary>
        /// Filled in InternalRun's retry loop and read by GetOffset and GetLabelPos; a marker is
        /// missing from it until a run gets that far.
        /// </summary>
        private readonly IDictionary<GMapMarker, LabelPos> labels;

        private bool performAfterburner = true;

        private int menge = 48;

        /// <summary>
        /// Until Menge is set, these two defaults are used as they are and are not derived from
        /// menge.
        /// </summary>
        private int initialCut = 6;

        private int overlapAllow = 1;

        private METHODE methode = METHODE.Force;

        private PlacementManager()
        {
            labels = new Dictionary<GMapMarker, LabelPos>();
        }

        public static PlacementManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlacementManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Empties the features, markers and results, but keeps the settings and the last overlap
        /// totals. Markers must be added again before the next Run.
        /// </summary>
        public void Clear()
        {
            labels.Clear();
            pointFeatures.Clear();
            markers.Clear();
        }

        public int TotalOverlaps { get { return totalOverlaps; } }
        public int LabelsWithOverlaps { get { return labelsWithOverlaps; } }
        public float TotalOverlapArea { get { return totalOverlapArea; } }

        /// <summary>
        /// Clamps the value to 0..100 and derives the two thresholds used by InternalRun with
        /// integer division. For example, 48 gives initialCut 48/6 = 8 and overlapAllow 48/11+1 =
        /// 5, and 150 is clamped to 100, giving 16 and 10.
        /// </summary>
        public int Menge
        {
            get
            {
                return menge;
            }
            set
            {
                value = Math.Min(100, value);
                value = Math.Max(0, value);

                menge = value;
                initialCut = value / 6;
                overlapAllow = value / 11 + 1;
            }
        }

        public bool PerformAfterburner
        {
            get
            {
                return performAfterburner;
            }
            set
            {
                performAfterburner = value;
            }
        }

        public METHODE Methode { [DebuggerStepThrough] get => methode; [DebuggerStepThrough] set => methode = value; }

        /// <summary>
        /// Adds the marker and two linked features at (0,0); Run later moves them to the marker's
        /// screen position. The label's priority depends on the waypoint type (1, 2, 3 or 5), and
        /// types not listed keep whatever priority the PointFeature constructor gave them.
        /// </summary>
        public void Add(GCMarker marker)
        {
            markers.Add(marker);

            PointFeature labelP = new PointFeature(0, 0,
                marker.LabelText, marker.Font);
            switch (marker.Waypoint.WaypointType)
            {
                case WAYPOINT_TYPE.STAGES:
                case WAYPOINT_TYPE.MULTISTAGE_FIRST:
                case WAYPOINT_TYPE.MULTISTAGE_LAST:
                case WAYPOINT_TYPE.MULTISTAGE_MIDDLE:
                case WAYPOINT_TYPE.QUESTION:
                case WAYPOINT_TYPE.FINAL:
                case WAYPOINT_TYPE.USER_WAYPOINT:
                case WAYPOINT_TYPE.VIRTUAL:
                case WAYPOINT_TYPE.OWNWAYPOINT:
                case WAYPOINT_TYPE.WEBCAM:
                    labelP.Priority = 1;
                    break;
                case WAYPOINT_TYPE.PARKINGAREA:
                    // parking
                    labelP.Priority = 2;
                    break;
                case WAYPOINT_TYPE.WAYMARK:
                    labelP.Priority = 3;
                    break;
                case WAYPOINT_TYPE.EARTHCACHE:
                case WAYPOINT_TYPE.CITO:
                case WAYPOINT_TYPE.EVENT:
                case WAYPOINT_TYPE.MEGAEVENT:
                case WAYPOINT_TYPE.WEGPUNKE:
                    labelP.Priority = 5;
                    break;
            }
            // Unavailable waypoints get 3 added to their label priority, so an unavailable WAYMARK
            // gets 3 + 3 = 6.
            if (!marker.Waypoint.Available)
            {
                labelP.Priority = labelP.Priority + 3;
            }


            pointFeatures.Add(labelP);

            // The icon has the marker's pixel size, cannot move, and is linked both ways with its
            // label so the pair can be found from either side.
            var markerP = new PointFeature(0, 0, marker.Size.Width, marker.Size.Height, "Icon " + marker.LabelText)
            {
                FixedLocation = true,
                Priority = 1
            };
            pointFeatures.Add(markerP);

            markerP.PartnerPointFeature = labelP;
            labelP.PartnerPointFeature = markerP;
        }

        /// <summary>
        /// Adds a single feature with no partner and no entry in markers, so it does not follow the
        /// label/icon pairing.
        /// </summary>
        public void Add(string name, float x, float y, float w, float h, bool fixedLocation)
        {
            PointFeature f = new PointFeature(x, y, w, h, name);
            f.FixedLocation = fixedLocation;
            f.Priority = 1;
            pointFeatures.Add(f);
        }

        /// <summary>
        /// Prints each marker's label and icon solution entries, using the same 2i/2i+1 pairing as
        /// pointFeatures.
        /// </summary>
        public void ShowResult(SearchThread st)
        {
            Console.WriteLine("Label Positions:");
            for(int i=0; i<markers.Count; i++)
            {
                Console.WriteLine(st.Solution.Labels[2 * i].ToString());
                Console.WriteLine(st.Solution.Labels[2 * i + 1].ToString());
            }
        }

        /// <summary>
        /// Must run after the markers have their LocalPosition for the current view. Otherwise
        /// every feature still sits at its previous or initial coordinates.
        /// </summary>
        public void Run(DoWorkEventArgs eventArgs)
        {
            for (int i = 0; i < markers.Count; i++)
            {
                GMapMarker marker = markers[i];
                int idx = 2 * i;

                // Guards against markers that have no feature pair, so a short pointFeatures list
                // is skipped instead of throwing.
                if (idx >= 0 && idx < pointFeatures.Count)
                {
                    pointFeatures[idx].X = marker.LocalPosition.X;
                    pointFeatures[idx].Y = marker.LocalPosition.Y;

                    // The icon is placed by its top-left corner, centred on the marker point. The
                    // size is halved with integer division, so a 15×20 icon at (100,50) starts at
                    // (93,40).
                    pointFeatures[idx + 1].X = marker.LocalPosition.X - marker.Size.Width / 2;
                    pointFeatures[idx + 1].Y = marker.LocalPosition.Y - marker.Size.Height / 2;
                }
            }

            if (eventArgs != null && eventArgs.Cancel) return;
            InternalRun(eventArgs);
        }

        /// <summary>
        /// Can be called directly, but it then uses whatever coordinates the features already hold.
        /// Every cancellation check returns before labels or the totals are updated.
        /// </summary>
        public void InternalRun(DoWorkEventArgs eventArgs)
        {
            bool stop = false;
            int anzahl = 0;
            Instance instance = new Instance(pointFeatures, "GCRouter");

            SearchThread st;
            switch (methode)
            {
                case METHODE.Fix:
                    st = new FixedPlacement(instance);
                    break;
                case METHODE.Random:
                    st = new RandomPlacement(instance);
                    break;
                case METHODE.Force:
                    st = new ForceDirectedLabeling(instance);
                    break;
                case METHODE.Hirsch:
                    st = new HirschLabeling(instance);
                    break;
                default:
                    st = new FixedPlacement(instance);
                    break;
            }

            // The first pass produces overlap counts for every label, which the cut below uses.
            st.Run(SearchThread.SEARCH_MODE.Initial);
            if (eventArgs != null && eventArgs.Cancel) return;
            
            List<LabelPos> deletedLabels = new List<LabelPos>();

            // bei großen Überlappungen alle Labels auf feste Position setzen
            for (int i = 0; i < markers.Count; i++)
            {
                var pos = st.Solution.Labels[2 * i];
                // Corr lowers the count by the number of neighbours already made unplacable. With
                // initialCut 8, a label with 10 overlaps and Corr 1 counts 9 and is listed.
                if (pos.NumberOfOverlaps - pos.Corr > initialCut) //overlaps per label
                {
                    if (!pos.Unplacable)
                    {
                        deletedLabels.Add(pos);
                    }
                }
            }

            deletedLabels.Sort(new UnnoetigComparator());

            if (eventArgs != null && eventArgs.Cancel) return;

            // The count is checked again because each removal raises Corr on its neighbours, so
            // labels later in the sorted list may fall back under initialCut and keep their place.
            foreach (LabelPos pos in deletedLabels)
            {
                if (pos.NumberOfOverlaps - pos.Corr > initialCut)
                {
                    pos.Node.FixedLocation = true;
                    pos.Unplacable = true;

                    foreach (LabelPos neighbour in pos.Neighbours)
                    {
                        neighbour.Corr += 1;
                    }
                }
            }

            if (eventArgs != null && eventArgs.Cancel) return;

            // The returned flag blocks further removals in the loop below when it is true.
            bool timeUp = st.Run(SearchThread.SEARCH_MODE.Improve);

            // With anzahl < 1 the body runs exactly once unless cancelled: one round of removals
            // followed by one Reset search.
            while (!stop && anzahl < 1)
            {
                if (eventArgs != null && eventArgs.Cancel) return;

                // maximum aller Overlaps Anzahl ermitteln
                int maxOverlaps = 0;
                for (int i = 0; i < markers.Count; i++)
                {
                    GMapMarker marker = markers[i];
                    LabelPos pos = st.Solution.Labels[2 * i];

                    // Corr is cleared here because the checks below use NumberOfLabelOverlaps,
                    // which does not subtract Corr.
                    pos.Corr = 0;
                    labels[marker] = pos;

                    if (!pos.Unplacable)
                    {
                        int overlaps = pos.NumberOfLabelOverlaps;
                        if (overlaps > 1)
                        {
                            maxOverlaps = Math.Max(maxOverlaps, overlaps);
                        }
                    }
                }

                deletedLabels = new List<LabelPos>();

                // alle Labels mit vielen Überlappungen auflisten
                int cut = Math.Min(6, maxOverlaps / 2);

                for (int i = 0; i < markers.Count; i++)
                {
                    LabelPos pos = st.Solution.Labels[2 * i];
                    if (!pos.Unplacable && pos.NumberOfLabelOverlaps > cut)
                    {
                        deletedLabels.Add(pos);
                    }
                }

                // sortieren: die mit den meisten Überlappungen zuerst entfernen
                deletedLabels.Sort(new UnnoetigComparator());

                // best. Anzahl deren Labels deaktivieren
                if (!timeUp && maxOverlaps > overlapAllow)
                {
                    int entfernt = 0;

                    // Removes half the listed labels, rounded up and at least 1. Five candidates
                    // give Ceiling(2.5) = 3. The Count check stops early when the list is empty.
                    int deleteCount = (int)Math.Max(1, Math.Ceiling(deletedLabels.Count / 2.0));
                    while (entfernt < deleteCount && deletedLabels.Count > 0)
                    {
                        LabelPos pos = deletedLabels[0];
                        pos.Node.FixedLocation = true;
                        pos.Unplacable = true;

                        foreach (LabelPos neighbour in pos.Neighbours)
                        {
                            neighbour.Corr += 1;
                        }

                        deletedLabels.Remove(pos);
                        // The list is sorted again after each removal because the neighbours' Corr
                        // values have changed.
                        deletedLabels.Sort(new UnnoetigComparator());
                        entfernt++;
                    }
                }
                else
                {
                    stop = true;
                }

                anzahl++;
                timeUp = st.Run(SearchThread.SEARCH_MODE.Reset);
            }

            // Runs after the Reset search, so it refines the final solution rather than the one
            // stored in labels.
            if (performAfterburner)
            {
                Afterburner(st);
            }

            // Überlappungen zählen
            int total = 0;
            int labelCount = 0;
            float totalArea = 0.0f;
            // Only labels with at least one label overlap add to the totals. labelsWithOverlaps
            // counts them, and totalOverlapArea adds their overlap areas.
            for (int i = 0; i < markers.Count; i++)
            {
                LabelPos pos = st.Solution.Labels[2 * i];

                int lo = pos.NumberOfLabelOverlaps;
                if (lo > 0)
                {
                    total += lo;
                    labelCount++;
                    totalArea += pos.TotalOverlapArea;
                }
            }

            totalOverlaps = total;
            labelsWithOverlaps = labelCount;
            totalOverlapArea = totalArea;
        }

        /// <summary>
        /// Repeats whole passes over all movable labels while each pass corrects fewer labels than
        /// the one before. Counts 5, 3, 3 stop after the third pass, because 3 is not less than 3.
        /// The first pass is always compared with int.MaxValue.
        /// </summary>
        private void Afterburner(SearchThread st)
        {
            int compare;
            int corrected = int.MaxValue;
            do
            {
                compare = corrected;
                corrected = 0;

                // alle Labels, die Überlappungen haben durchgehen
                // und gucken, ob eine andere Position für das Label besser ist...
                for (int i = 0; i < markers.Count; i++)
                {
                    LabelPos pos = st.Solution.Labels[2 * i];

                    if (!pos.Unmoveable)
                    {
                        int overlaps = pos.NumberOfOverlaps;
                        if (overlaps > 0)
                        {
                            float tmpOffsetVertical = pos.OffsetVertical;
                            float tmpOffsetHorizontal = pos.OffsetHorizontal;

                            var origPos = pos.Position;

                            // Position 0 is never tried as a candidate, so bestPosition 0 means no
                            // better position was found.
                            LabelPos.POSITION bestPosition = 0;
                            float bestOverlapArea = pos.TotalOverlapArea;

                            // Tries the positions after the current one, from 1 to 8 and wrapping
                            // to 0, until it returns to the original. Starting at 3, the order is
                            // 4, 5, 6, 7, 8, then 0 is skipped, then 1 and 2.
                            var nextPos = (int)origPos;
                            bool wrapped = false;

                            for (; ; )
                            {
                                nextPos++;
                                if (nextPos > 8)
                                    nextPos = 0;

                                if ((LabelPos.POSITION)nextPos == origPos)
                                {
                                    wrapped = true;
                                    break;
                                }

                                if (nextPos > 0)
                                {
                                    pos.MoveTo((LabelPos.POSITION)nextPos);
                                    int tmpOverlaps = pos.NumberOfOverlaps;
                                    float tmpOverlapArea = pos.TotalOverlapArea;

                                    // A candidate wins if it has fewer overlaps, or the same
                                    // number with a smaller area. Comparing against the updated
                                    // best makes every later win a strict improvement.
                                    if (tmpOverlaps < overlaps ||
                                        (tmpOverlaps == overlaps && tmpOverlapArea < bestOverlapArea))
                                    {
                                        bestPosition = (LabelPos.POSITION)nextPos;
                                        overlaps = tmpOverlaps;
                                        bestOverlapArea = tmpOverlapArea;
                                        if (tmpOverlaps == 0)
                                            break;
                                    }
                                }
                            }

                            // prepare the undo/redo action
                            if (!wrapped)
                            {
                                pos.ResetNumberOfOverlaps(true);
                            }

                            if (bestPosition == 0)
                            {
                                // With no improvement, the label goes back to its saved offsets
                                // and position, not just to its position enum.
                                pos.MoveTo(tmpOffsetHorizontal, tmpOffsetVertical, origPos);
                            }
                            else
                            {
                                pos.MoveTo(bestPosition);
                                corrected++;
                            }

                            // prepare the redo action
                            pos.ResetNumberOfOverlaps(true);
                        }
                    }
                }
            } while (corrected > 0 && corrected < compare);

            // Two fixed passes of the local optimisation, applied to the positions chosen above,
            // for each label that is not Unmoveable.
            for (int pass = 0; pass < 2; pass++)
            {
                for (int i = 0; i < markers.Count; i++)
                {
                    LabelPos pos = st.Solution.Labels[2 * i];

                    if (!pos.Unmoveable)
                    {
                        pos.DoLocalOptimization();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for markers that have not taken part in a completed InternalRun since the
        /// last Clear; otherwise returns the stored label's horizontal and vertical offsets.
        /// </summary>
        public PointF? GetOffset(GCMarker gcMarker)
        {

            PointF? offset = null;
            if (labels.ContainsKey(gcMarker))
            {
                LabelPos pos = labels[gcMarker];
                float tmpOffsetHorizontal = pos.OffsetHorizontal;
                float tmpOffsetVertical = pos.OffsetVertical;
                offset = new PointF(tmpOffsetHorizontal, tmpOffsetVertical);
            }
            return offset;

        }

        /// <summary>
        /// Same lookup as GetOffset, but returns the whole stored LabelPos, or null.
        /// </summary>
        public LabelPos GetLabelPos(GCMarker gcMarker)
        {

            LabelPos ret = null;
            if (labels.ContainsKey(gcMarker))
            {
                ret = labels[gcMarker];
            }
            return ret;

        }
    }
}
