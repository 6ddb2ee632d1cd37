/*
 * Moves overlapping labels apart with a repulsion force whose step shrinks linearly each
 * iteration. The starting position comes from PREFERRED_POSITION, which FixedPlacement also reads.
 */
using System;

namespace LabelPlacement
{
    /// <summary>
    /// Die Labels beginnen an der bevorzugten Position (bei NONE an einer zufälligen); überlappende
    /// Labels stossen sich ab, mit einer Kraft, die mit der Überlappungsfläche wächst, und gleiten
    /// dabei um ihren Punkt. Die Schrittweite nimmt mit jeder Iteration ab.
    /// </summary>
    public class ForceDirectedLabeling : SearchThread
    {
        /// <summary>
        /// Static and writable, so changing it affects every later precompute in this class and in
        /// FixedPlacement.
        /// </summary>
        public static LabelPos.POSITION PREFERRED_POSITION = LabelPos.POSITION.RIGHT;

        private const int MAX_ITERATIONS = 100;
        private int iteration;

        public ForceDirectedLabeling(Instance instance)
            : base(instance)
        {
            name = "force directed";
        }

        protected override void precompute(SEARCH_MODE searchMode)
        {
            // The iteration count restarts on every precompute, but an existing solution is kept
            // and the search continues from it.
            iteration = 0;
            if (solution == null)
            {
                solution = new Solution(instance, PREFERRED_POSITION == LabelPos.POSITION.NONE);
                if (PREFERRED_POSITION != LabelPos.POSITION.NONE)
                {
                    foreach (LabelPos label in solution.Labels)
                    {
                        label.MoveTo(PREFERRED_POSITION);
                    }
                }
            }
        }

        protected override bool iterate()
        {
            iteration++;
            // Step is 1.0 at iteration 1, 0.51 at iteration 50, and 0.01 at iteration 100.
            float step = 1.0f - (iteration - 1) / (float)MAX_ITERATIONS;
            bool moved = false;
            foreach (LabelPos label in solution.Labels)
            {
                if (label.Unmoveable || label.NumberOfOverlaps == 0)
                    continue;

                Point2D center = label.Center;
                float fx = 0, fy = 0;
                foreach (LabelPos other in label.Overlaps)
                {
                    Point2D otherCenter = other.Center;
                    float dx = center.x - otherCenter.x;
                    float dy = center.y - otherCenter.y;
                    float length = (float)Math.Sqrt(dx * dx + dy * dy);
                    // Identical centres give no direction and would divide by zero, so a random
                    // unit vector is used instead.
                    if (length < LabelPos.EPSILON)
                    {
                        // Gleiche Mitte: in eine zufällige Richtung ausweichen
                        double angle = instance.random.NextDouble() * 2 * Math.PI;
                        dx = (float)Math.Cos(angle);
                        dy = (float)Math.Sin(angle);
                        length = 1;
                    }
                    // The force grows with the square root of the overlap area. An overlap of 16
                    // square units gives a force of 4.
                    float force = (float)Math.Sqrt(label.GetOverlapArea(other));
                    fx += dx / length * force;
                    fy += dy / length * force;
                }
                Slide(label, fx * step, fy * step);
                moved = true;
            }
            // The search stops once no label needed to move, or after MAX_ITERATIONS iterations.
            return !moved || iteration >= MAX_ITERATIONS;
        }
    }
}
