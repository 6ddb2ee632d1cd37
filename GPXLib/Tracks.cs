using System.Collections.Generic;

namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Die gelesenen Tracks einer oder mehrerer GPX-Dateien.
    /// </summary>
    public class Tracks : List<Track>
    {
    }
}
