// Stand-in for GMap.NET's map providers (see Geometry.cs). GMap.NET's own base maps give no tiles
// here; their routing stands in for the routing servers with the straight line between the two points.
using System;
using GMap.NET.Projections;
using GMap.NET.WindowsForms;

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        public static PureImageProxy TileImageProxy = GMapImageProxy.Instance;

        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract GMapProvider[] Overlays { get; }
        public abstract PureProjection Projection { get; }
        public abstract PureImage GetTileImage(GPoint pos, int zoom);

        /// <summary>The tile cache's type number of this provider</summary>
        public int DbId => Math.Abs(Id.GetHashCode());

        public string RefererUrl { get; set; } = "";
        public int? MaxZoom { get; set; } = 17;
        public int MinZoom { get; set; }
        public string Copyright { get; set; } = "";
        public bool InvertedAxisY { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>A base map of GMap.NET: a name and the Mercator projection, no tiles here.</summary>
    public abstract class BaseMapProvider : GMapProvider
    {
        private readonly Guid id;
        private readonly string name;
        private GMapProvider[] overlays;

        protected BaseMapProvider(string id, string name)
        {
            this.id = new Guid(id);
            this.name = name;
        }

        public override Guid Id => id;
        public override string Name => name;
        public override GMapProvider[] Overlays => overlays ?? (overlays = new GMapProvider[] { this });
        public override PureProjection Projection => MercatorProjection.Instance;
        public override PureImage GetTileImage(GPoint pos, int zoom) => null;

        /// <summary>The straight line from start to end</summary>
        public MapRoute GetRoute(PointLatLng start, PointLatLng end, bool avoidHighways, bool walkingMode, int zoom, bool getInstructions)
        {
            return new MapRoute(new[] { start, end }, Name);
        }
    }

    public class EmptyProvider : BaseMapProvider
    {
        public EmptyProvider() : base("0D4E3A4D-0AA1-4E71-8F32-8C9F1A0B1A21", "None") { }
    }

    public abstract class OpenStreetMapProviderBase : BaseMapProvider, RoutingProvider
    {
        protected OpenStreetMapProviderBase(string id, string name) : base(id, name) { }
    }

    public class OpenStreetMapProvider : OpenStreetMapProviderBase
    {
        public OpenStreetMapProvider() : base("0521335C-92EC-47A8-98A5-6FD333DDA9C0", "OpenStreetMap") { }
    }

    public class BingMapProvider : BaseMapProvider, RoutingProvider
    {
        public BingMapProvider() : base("D0CEB371-F10A-4E12-A2C1-DF617D6674A8", "BingMap") { }
    }

    public class GoogleMapProvider : BaseMapProvider
    {
        public static readonly GoogleMapProvider Instance = new GoogleMapProvider();

        public string ApiKey = "";

        public GoogleMapProvider() : base("D7287DA0-A7FF-405F-8166-B6BAF26D066C", "GoogleMap") { }
    }

    public static class GMapProviders
    {
        public static readonly EmptyProvider EmptyProvider = new EmptyProvider();
        public static readonly OpenStreetMapProvider OpenStreetMap = new OpenStreetMapProvider();
        public static readonly BingMapProvider BingMap = new BingMapProvider();
        public static readonly GoogleMapProvider GoogleMap = GoogleMapProvider.Instance;
    }
}
