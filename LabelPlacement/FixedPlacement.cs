/*
 * Places every label at ForceDirectedLabeling.PREFERRED_POSITION and does no search. A solution
 * that already exists is kept unchanged.
 */
namespace LabelPlacement
{
    /// <summary>
    /// Alle Labels an der bevorzugten Position, ohne Suche.
    /// </summary>
    public class FixedPlacement : SearchThread
    {
        public FixedPlacement(Instance instance)
            : base(instance)
        {
            name = "fixed";
        }

        protected override void precompute(SEARCH_MODE searchMode)
        {
            if (solution == null)
            {
                solution = new Solution(instance, false);
                foreach (LabelPos label in solution.Labels)
                {
                    label.MoveTo(ForceDirectedLabeling.PREFERRED_POSITION);
                }
            }
        }

        protected override bool iterate()
        {
            // Returning true ends the search after the first iteration.
            return true;
        }
    }
}
