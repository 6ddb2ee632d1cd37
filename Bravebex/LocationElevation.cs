/*
 * A coordinate that carries an elevation and a resolution, both fixed at construction, as held in
 * ElevationManager's dictionary and the SQLite cache.
 */
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.MapProviders;

namespace Bravebex;

public class LocationElevation : WGS84Coordinate
{
    protected readonly double elevation;
    protected readonly double resolution;

    public LocationElevation(double lat, double lon, double elevation, double resolution)
      : base(lat, lon)
    {
        this.elevation = elevation;
        this.resolution = resolution;
    }

    public double Resolution
    {
        get { return resolution; }
    }

    public double Elevation
    {
        get { return elevation; }
    }

    /// <summary>
    /// Two instances are equal only when coordinates, elevation and resolution match exactly.
    /// Because NaN never equals NaN, placeholder entries are never equal to each other.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null || !(obj is LocationElevation))
        {
            return false;
        }
        LocationElevation wp = (LocationElevation)obj;
        return Lat == wp.Lat && Lon == wp.Lon &&
               elevation == wp.elevation &&
               resolution == wp.resolution;
    }

    public override int GetHashCode()
    {
        return Lat.GetHashCode() + Lon.GetHashCode() + elevation.GetHashCode() + resolution.GetHashCode();
    }
}
