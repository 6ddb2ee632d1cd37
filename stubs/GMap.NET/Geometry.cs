// Stand-in for GMap.NET (no package registry serves it here): the value types, the Web-Mercator
// projection and the routes, with only the members the program uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }

        public static bool operator ==(PointLatLng a, PointLatLng b) => a.Lat == b.Lat && a.Lng == b.Lng;
        public static bool operator !=(PointLatLng a, PointLatLng b) => !(a == b);
        public override bool Equals(object obj) => obj is PointLatLng other && this == other;
        public override int GetHashCode() => Lat.GetHashCode() ^ (Lng.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
    }

    /// <summary>
    /// A box: Lat/Lng is the top-left corner, WidthLng and HeightLat its size in degrees.
    /// </summary>
    public struct RectLatLng
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double WidthLng { get; set; }
        public double HeightLat { get; set; }

        public PointLatLng LocationTopLeft => new PointLatLng(Lat, Lng);
        public PointLatLng LocationRightBottom => new PointLatLng(Lat - HeightLat, Lng + WidthLng);

        public static RectLatLng FromLTRB(double leftLng, double topLat, double rightLng, double bottomLat)
        {
            return new RectLatLng(topLat, leftLng, rightLng - leftLng, topLat - bottomLat);
        }

        public bool Contains(PointLatLng p)
        {
            return Lng <= p.Lng && p.Lng < Lng + WidthLng && Lat >= p.Lat && p.Lat > Lat - HeightLat;
        }
    }

    public struct GPoint
    {
        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }
        public long Y { get; set; }
    }

    public struct GSize
    {
        public GSize(long width, long height)
        {
            Width = width;
            Height = height;
        }

        public long Width { get; set; }
        public long Height { get; set; }
    }

    public abstract class PureProjection
    {
        public abstract int TileSize { get; }
        public abstract GPoint FromLatLngToPixel(double lat, double lng, int zoom);
        public abstract PointLatLng FromPixelToLatLng(long x, long y, int zoom);

        /// <summary>Earth radius of the distance, km</summary>
        protected const double AxisKm = 6378.137;

        public GPoint FromLatLngToPixel(PointLatLng p, int zoom) => FromLatLngToPixel(p.Lat, p.Lng, zoom);

        public GPoint FromPixelToTileXY(GPoint p) => new GPoint(p.X / TileSize, p.Y / TileSize);

        public GSize GetTileMatrixMaxXY(int zoom)
        {
            long max = (1L << zoom) - 1;
            return new GSize(max, max);
        }

        /// <summary>
        /// The tiles that cover the box, with padding tiles more on each side, within the map.
        /// </summary>
        public List<GPoint> GetAreaTileList(RectLatLng rect, int zoom, int padding)
        {
            GPoint topLeft = FromPixelToTileXY(FromLatLngToPixel(rect.LocationTopLeft, zoom));
            GPoint rightBottom = FromPixelToTileXY(FromLatLngToPixel(rect.LocationRightBottom, zoom));
            long max = GetTileMatrixMaxXY(zoom).Width;
            List<GPoint> result = new List<GPoint>();
            for (long x = Math.Max(0, topLeft.X - padding); x <= Math.Min(max, rightBottom.X + padding); x++)
                for (long y = Math.Max(0, topLeft.Y - padding); y <= Math.Min(max, rightBottom.Y + padding); y++)
                    result.Add(new GPoint(x, y));
            return result;
        }

        /// <summary>Great-circle distance in kilometres</summary>
        public double GetDistance(PointLatLng p1, PointLatLng p2)
        {
            double dLat = (p2.Lat - p1.Lat) * Math.PI / 180;
            double dLng = (p2.Lng - p1.Lng) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(p1.Lat * Math.PI / 180) * Math.Cos(p2.Lat * Math.PI / 180) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return AxisKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>Metres per pixel</summary>
        public double GetGroundResolution(int zoom, double latitude)
        {
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * AxisKm * 1000 / ((long)TileSize << zoom);
        }
    }

    /// <summary>
    /// A list of points with a name; From and To are the first and last point.
    /// </summary>
    public class MapRoute
    {
        public readonly List<PointLatLng> Points = new List<PointLatLng>();

        public MapRoute(string name)
        {
            Name = name;
        }

        public MapRoute(IEnumerable<PointLatLng> points, string name)
        {
            Points.AddRange(points);
            Name = name;
        }

        public string Name { get; set; }

        public PointLatLng? From => Points.Count > 0 ? Points[0] : (PointLatLng?)null;
        public PointLatLng? To => Points.Count > 1 ? Points[Points.Count - 1] : (PointLatLng?)null;

        /// <summary>Length in kilometres</summary>
        public double Distance
        {
            get
            {
                double distance = 0;
                for (int i = 1; i < Points.Count; i++)
                    distance += MapProviders.GMapProviders.EmptyProvider.Projection.GetDistance(Points[i - 1], Points[i]);
                return Math.Round(distance, 4);
            }
        }
    }

    public interface RoutingProvider
    {
        MapRoute GetRoute(PointLatLng start, PointLatLng end, bool avoidHighways, bool walkingMode, int zoom, bool getInstructions);
    }
}

namespace GMap.NET.Projections
{
    public class MercatorProjection : PureProjection
    {
        public static readonly MercatorProjection Instance = new MercatorProjection();

        private const double MaxLatitude = 85.05112878;

        public override int TileSize => 256;

        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            lat = Math.Min(MaxLatitude, Math.Max(-MaxLatitude, lat));
            double x = (lng + 180) / 360;
            double sinLat = Math.Sin(lat * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI);
            long mapSize = (long)TileSize << zoom;
            return new GPoint((long)Math.Min(mapSize - 1, Math.Max(0, x * mapSize + 0.5)), (long)Math.Min(mapSize - 1, Math.Max(0, y * mapSize + 0.5)));
        }

        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            double mapSize = (long)TileSize << zoom;
            double xx = x / mapSize - 0.5;
            double yy = 0.5 - y / mapSize;
            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI, 360 * xx);
        }
    }
}

namespace GMap.NET.Internals
{
    public static class ListExtensions
    {
        private static readonly Random random = new Random();

        /// <summary>In-place random order</summary>
        public static void Shuffle<T>(this List<T> list)
        {
            lock (random)
            {
                for (int i = list.Count - 1; i > 0; i--)
                {
                    int j = random.Next(i + 1);
                    T tmp = list[i];
                    list[i] = list[j];
                    list[j] = tmp;
                }
            }
        }
    }

    /// <summary>The control's rendering state: renderOffset is where the render origin lies in the control.</summary>
    public class Core
    {
        /// <summary>
        /// Holds only the render offset; GMap.NET's Core carries the whole map state, such as
        /// position, zoom, provider and tile loading.
        /// </summary>
        public GPoint renderOffset;
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>The namespace exists for the program's imports; none of GMap.NET's marker types is used.</summary>
    public static class MarkersNamespace
    {
    }
}
