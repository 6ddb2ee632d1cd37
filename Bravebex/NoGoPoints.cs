/*
 * A coordinate with a radius in meters, plus an extension method that derives one hash for a whole
 * set of such points.
 */
using System.Collections.Generic;
using GMap.NET;

namespace Bravebex
{
  public class NoGoPoint : ch.taldevik.GPXLib.WGS84Coordinate
  {
    protected readonly int radiusInMeter;

    public NoGoPoint(double lat, double lon, int radiusInMeter)
      : base(lat, lon)
    {
      this.radiusInMeter = radiusInMeter;
    }

    public override int GetHashCode()
    {
      return Lat.GetHashCode() + Lon.GetHashCode() + radiusInMeter.GetHashCode();
    }

    public int RadiusInMeter { get { return radiusInMeter; } }


  }

  public static class NoGoPoints
  {
    /// <summary>
    /// Sums the points' hashes, so the order of the points does not change the result; an empty
    /// sequence gives 0.
    /// </summary>
    public static int CalcHashCode(this IEnumerable<NoGoPoint> noGoPoints)
    {
      var hash = 0;
      foreach (var point in noGoPoints)
      {
        hash = hash + point.GetHashCode();
      }
      return hash;
    }
  }
}
