/*
 * Builds one label position per node of an instance, links each movable label to the labels it
 * could overlap, and can compute a starting placement. The constructor needs a fixed order:
 * neighbour lists are filled before placement because placement checks whether a label has
 * neighbours. Once built, the object answers queries: which label lies under a point, which label
 * has the largest total overlap area, and how many nodes are labeled or unlabeled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LabelPlacement
{
    public class Solution
    {
        readonly Instance instance;
        readonly LabelPos[] labels;

        public Solution(Instance inst)
            : this(inst, true)
        { }

        public Solution(Instance inst, bool init_solution)
        {
            this.instance = inst;
            if (instance != null)
            {
                labels = new LabelPos[instance.Nodes.Length];
                for (int i = 0; i < instance.Nodes.Length; i++)
                    labels[i] = new LabelPos(instance.Nodes[i], i);
            }

            // Must run before findInitialPlacement, which reads HasNeighbours from the lists built
            // here.
            setNeighbours();
            if (init_solution == true)
                findInitialPlacement();
        }

        /// <summary>
        /// Erstellt für jedes Label eine Liste anderer Labels, die mit diesem in irgendeiner Weise überlappen.
        /// </summary>
        private void setNeighbours()
        {
            // Each iteration adds only to the list of its own label and merely reads the others.
            // Labels of fixed-location nodes get no neighbours, so a fixed label can appear in
            // another label's list without listing that label in return.
            Parallel.ForEach(labels, (current) =>
                {
                    PointFeature node1 = current.Node;
                    if (!node1.FixedLocation)
                    {
                        foreach (LabelPos other in labels)
                        {
                            PointFeature node2 = other.Node;

                            if (current == other)
                                continue;

                            // A node's partner feature is never treated as a neighbour.
                            if (node1.PartnerPointFeature != null && node1.PartnerPointFeature == node2)
                                continue;

                            if (node1.canIntersect(node2))
                            {
                                current.AddNeighbour(other);
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Erstellt eine Startlösung für alle Labels.
        /// </summary>
        private void findInitialPlacement()
        {
            foreach (LabelPos current in labels)
            {
                if (!current.Unmoveable)
                {
                    // Labels with no possible conflict skip the placement search and go straight
                    // to MoveTo(0, 0).
                    if (current.HasNeighbours)
                        current.FindInitialPlacement(instance);
                    else
                        current.MoveTo(0, 0);
                }
            }
        }

        /// <summary>
        /// Sucht das Label an den angegebenen Koordinaten.
        /// </summary>
        /// <param name="p">Koordinaten an denen der Suchpunkt liegt.</param>
        /// <returns>Gefundener Label</returns>
        public LabelPos findLabelByCoordinates(Point2D p)
        {
            // Scans from last to first, so when several labels match, the one later in the array
            // wins. Returns null if nothing is hit.
            for (int i = labels.Length - 1; i >= 0; i--)
            {
                Rectangle2D rect = labels[i].Rectangle;
                if (rect.contains(p) && !labels[i].Unplacable)
                {
                    return labels[i];
                }

                PointFeature point = labels[i].Node;
                // A 4×4 box centred on the node (X−2 to X+2) also counts as a hit, so the node can
                // be picked even when its label is unplacable.
                Rectangle2D rect2 = new Rectangle2D(point.X - 2, point.Y - 2, 4, 4);
                if (rect2.contains(p))
                {
                    return labels[i];
                }
            }

            return null;
        }

        public int MostIntersectingLabelIndex
        {
            get
            {
                // Because a label is taken only when its area is above 0, the result stays −1 when
                // no placeable label overlaps a placeable neighbour. Strict > keeps the earlier
                // index on ties.
                double maxOvrlpArea = -1;
                int maxOvrlpIndex = -1;

                // Reused as the output buffer of intersect for every pair. For example, overlaps
                // of 2×3 and 1×1 sum to 7.
                Rectangle2D box = new Rectangle2D();
                for (int i = 0; i < labels.Length; i++)
                {
                    LabelPos current = labels[i];
                    if (current.Unplacable)
                        continue;

                    double intersectArea = 0;
                    foreach (LabelPos neighb in current.Neighbours)
                    {
                        if (neighb.Unplacable || !current.DoesIntersect(neighb))
                            continue;

                        Rectangle2D.intersect(current.Rectangle, neighb.Rectangle, box);
                        intersectArea += box.getWidth() * box.getHeight();
                    }

                    if (intersectArea > 0 && intersectArea > maxOvrlpArea)
                    {
                        maxOvrlpArea = intersectArea;
                        maxOvrlpIndex = i;
                    }
                }
                return maxOvrlpIndex;
            }
        }

        public LabelPos[] Labels
        {
            get { return labels; }
        }

        public int CountLabeledCities
        {
            // A city counts as labeled only if its label is placeable and overlaps nothing.
            get { return labels.Count(t => !t.Unplacable && !t.IsOverlapping); }
        }

        public int CountUnlabeledCities
        {
            // Unlabeled therefore covers both unplacable and still-overlapping labels.
            get { return labels.Length - CountLabeledCities; }
        }

        public bool ExistsOverlapping
        {
            get { return labels.Any(t => t.IsOverlapping); }
        }

        public int Size
        {
            get
            {
                // Without an instance the size is reported as 0.
                if (instance == null)
                    return 0;

                return instance.Size;
            }
        }

        public Instance Instance
        {
            get { return instance; }
        }
    }
}
