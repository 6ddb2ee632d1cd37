namespace Bravebex.HGT
{
    /// <summary>
    ///     An implementation of a bi-cubic interpolation function who's coefficients are
    ///     derived from Cubic Interpolators.
    /// </summary>
    public class BicubicInterpolator : CubicInterpolator
    {
        /// <summary>
        ///     Returns the interpolated value for normalized x-y coordinate. Domain is [0, 1].
        /// </summary>
        /// <param name="p">Array of 4 cubic interpolators.</param>
        /// <param name="x">Normalized x-coordinate.</param>
        /// <param name="y">Normalized y-coordinate.</param>
        /// <returns>Z Value interpolated using the normalized x-y value.</returns>
        public static double GetValue(double[][] p, double x, double y)
        {
            // Each inner array is first interpolated at y and the four results are then
            // interpolated at x, so p[i] is the row for step i along x.
            return GetValue(new[]
            {
                GetValue(p[0], y),
                GetValue(p[1], y),
                GetValue(p[2], y),
                GetValue(p[3], y)
            }, x);
        }
    }
}
