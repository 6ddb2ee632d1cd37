namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Eine Position mit X (Längengrad) und Y (Breitengrad).
    /// </summary>
    public interface ICoordinate
    {
        double X { get; }
        double Y { get; }
    }
}
