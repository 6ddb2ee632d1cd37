namespace Bravebex.HGT
{
    /// <summary>
    ///     An implementation of a cubic interpolation function who's coefficients are
    ///     derived from Catmull-Rom splines.
    /// </summary>
    public class CubicInterpolator
    {
        /// <summary>
        ///     Returns the interpolated value for normalized x-coordinate. Domain is [0, 1].
        ///     The tangents for this interpolator are weighted, 0, 1/2, 1/2, 0.
        /// </summary>
        /// <param name="p">Array of four control points.</param>
        /// <param name="x">Normalized x-coordinate.</param>
        /// <returns>Y Value interpolated using the normalized x value.</returns>
        public static double GetValue(double[] p, double x)
        {
            // With p = {0, 1, 2, 3} and x = 0.5 this gives 1.5, since points on a line stay on the
            // line.
            return p[1] + 0.5 * x * (p[2] - p[0] + x * (2.0 * p[0] - 5.0 * p[1] + 4 * p[2] - p[3] + x * (3.0 * (p[1] - p[2]) + p[3] - p[0])));
        }
    }
}
