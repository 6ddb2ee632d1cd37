namespace Bravebex.HGT
{
    /// <summary>
    /// Ein Höhenmodell: die Höhe eines Punkts in Meter.
    /// </summary>
    public interface ElevationModel
    {
        double GetElevation(double lat, double lon);

        void Close();
    }
}
