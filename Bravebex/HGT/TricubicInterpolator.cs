namespace Bravebex.HGT
{
    /// <summary>
    ///     An implementation of a tri-cubic interpolation function who's coefficients are
    ///     derived from Bi-cubic Interpolators.
    /// </summary>
    public class TricubicInterpolator : BicubicInterpolator
    {
        /// <summary>
        ///     Returns the interpolated value for normalized x-y-z coordinate. Domain is [0, 1].
        /// </summary>
        /// <param name="p">Array of 4 bi-cubic interpolators.</param>
        /// <param name="x">Normalized x-coordinate.</param>
        /// <param name="y">Normalized y-coordinate.</param>
        /// <param name="z">Normalized z-coordinate.</param>
        /// <returns></returns>
        public static double GetValue(double[][][] p, double x, double y, double z)
        {
            // Reduces each of the four 4x4 planes at (y, z) and then interpolates the four results
            // along x, so 64 control values are needed.
            return GetValue(new[]
                                {
                                    GetValue(p[0], y, z),
                                    GetValue(p[1], y, z),
                                    GetValue(p[2], y, z),
                                    GetValue(p[3], y, z)
                                }, x);
        }
    }
}
