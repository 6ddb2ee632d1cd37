namespace Bravebex.MapProvider
{
    /// <summary>
    /// Ein Kartenanbieter des Programms: ob er Karten hat (IsValid) und wie schnell seine Kacheln veralten (AgeFaktor).
    /// </summary>
    public interface GCRMapProvider
    {
        bool IsValid { get; }

        double AgeFaktor { get; }
    }
}
