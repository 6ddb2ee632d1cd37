namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Näherungsformeln von swisstopo für Schweizer Landeskoordinaten (LV03) nach WGS84 (Genauigkeit etwa 1 m).
    /// </summary>
    public static class ApproxSwissProj
    {
        /// <param name="east">y, Ost-Wert (z.B. 746000)</param>
        /// <param name="north">x, Nord-Wert (z.B. 254000)</param>
        public static void LV03toWGS84(double east, double north, out double lat, out double lon)
        {
            double y = (east - 600000) / 1000000;
            double x = (north - 200000) / 1000000;

            double lambda = 2.6779094 + 4.728982 * y + 0.791484 * y * x + 0.1306 * y * x * x - 0.0436 * y * y * y;
            double phi = 16.9023892 + 3.238272 * x - 0.270978 * y * y - 0.002528 * x * x - 0.0447 * y * y * x - 0.0140 * x * x * x;

            // Einheit 10000" nach Grad
            lat = phi * 100 / 36;
            lon = lambda * 100 / 36;
        }
    }
}
