using System;

namespace LabelPlacement
{
    /// <summary>
    /// Verfahren nach Hirsch: jedes überlappende Label erhält die Summe seiner Überlappungsvektoren
    /// (je Nachbar der kürzere Weg aus der Überlappung) und gleitet um seinen Punkt in diese
    /// Richtung; jede sechste Iteration springt es in den Quadranten, in den der Vektor zeigt.
    /// </summary>
    public class HirschLabeling : SearchThread
    {
        private const int MAX_ITERATIONS = 120;
        private int iteration;

        public HirschLabeling(Instance instance)
            : base(instance)
        {
            name = "hirsch";
        }

        protected override void precompute(SEARCH_MODE searchMode)
        {
            iteration = 0;
            if (solution == null)
            {
                solution = new Solution(instance);
            }
        }

        protected override bool iterate()
        {
            iteration++;
            bool overlapping = false;
            foreach (LabelPos label in solution.Labels)
            {
                if (label.Unmoveable || label.NumberOfOverlaps == 0)
                    continue;

                overlapping = true;
                Point2D center = label.Center;
                float vx = 0, vy = 0;
                foreach (LabelPos other in label.Overlaps)
                {
                    Rectangle2D overlap = label.Rectangle.createIntersection(other.Rectangle);
                    Point2D otherCenter = other.Center;
                    if (overlap.getWidth() < overlap.getHeight())
                        vx += Direction(center.x - otherCenter.x) * overlap.getWidth();
                    else
                        vy += Direction(center.y - otherCenter.y) * overlap.getHeight();
                }

                if (iteration % 6 == 0)
                {
                    JumpToQuadrant(label, vy < 0
                        ? (vx < 0 ? LabelPos.POSITION.TOPLEFT : LabelPos.POSITION.TOPRIGHT)
                        : (vx < 0 ? LabelPos.POSITION.BOTTOMLEFT : LabelPos.POSITION.BOTTOMRIGHT));
                }
                else
                {
                    Slide(label, vx, vy);
                }
            }
            return !overlapping || iteration >= MAX_ITERATIONS;
        }

        /// <summary>
        /// Springt in den Quadranten mit den wenigsten Überlappungen; bei gleich vielen in den, auf den der Vektor zeigt.
        /// </summary>
        private static void JumpToQuadrant(LabelPos label, LabelPos.POSITION quadrant)
        {
            label.MoveTo(quadrant);
            int fewest = label.NumberOfOverlaps;
            foreach (LabelPos.POSITION other in Quadrants)
            {
                label.MoveTo(other);
                if (label.NumberOfOverlaps < fewest)
                {
                    fewest = label.NumberOfOverlaps;
                    quadrant = other;
                }
            }
            label.MoveTo(quadrant);
            label.ResetNumberOfOverlaps(true);
        }

        private static readonly LabelPos.POSITION[] Quadrants =
        {
            LabelPos.POSITION.TOPLEFT, LabelPos.POSITION.TOPRIGHT, LabelPos.POSITION.BOTTOMLEFT, LabelPos.POSITION.BOTTOMRIGHT
        };

        /// <summary>
        /// Vorzeichen des Abstands; bei gleicher Lage eine zufällige Richtung
        /// </summary>
        private float Direction(float distance)
        {
            if (Math.Abs(distance) < LabelPos.EPSILON)
                return instance.random.Next(2) == 0 ? -1 : 1;
            return Math.Sign(distance);
        }
    }
}
