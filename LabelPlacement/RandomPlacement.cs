/*
 * Creates a Solution from the instance once, in precompute, and does no more work in iterate,
 * which reports that it was not interrupted.
 */
namespace LabelPlacement
{
    public class RandomPlacement : SearchThread
    {
        public RandomPlacement(Instance instance)
            : base(instance)
        {
            name = "random (8pos)";
        }

        protected override void precompute(SEARCH_MODE searchMode)
        {
            if (solution == null)
            {
                solution = new Solution(instance);
            }
        }

        protected override bool iterate()
        {
            return true; /* not interrupted */
        }
    }
}
