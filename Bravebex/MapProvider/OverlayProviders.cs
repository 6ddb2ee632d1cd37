/*
 * Supplies map overlay layers for GMap.NET, and each one fetches its tiles over HTTP from a web
 * service. The abstract base holds the identity, which is a Guid parsed from a string plus a
 * display name. It declares the provider as its own only overlay, uses spherical Mercator, and
 * downloads each tile from the address the subclass builds in TileUrl. Every concrete provider is
 * a singleton reached through Instance and differs only in how TileUrl forms the request. Most go
 * through GeoAdminTile to a WMTS layer; the hillshade one builds a WMS GetMap request with a
 * bounding box, and the rest use a z/x/y path. Base addresses are looked up by key through
 * WebServices.Get, with a default passed along.
 */
using System;
using System.Globalization;
using System.Net;
using Bravebex.Utils;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Projections;

namespace Bravebex.MapProvider
{
    /// <summary>
    /// Eine Überlagerung aus Kacheln eines Web-Dienstes; die Adresse des Dienstes kommt aus den Einstellungen (WebServices).
    /// </summary>
    public abstract class OverlayTileProvider : GMapProvider
    {
        private readonly Guid id;
        private readonly string name;
        private GMapProvider[] overlays;

        protected OverlayTileProvider(string id, string name)
        {
            // new Guid throws FormatException on a malformed string, so a bad id fails as soon as
            // the subclass's static Instance is initialised.
            this.id = new Guid(id);
            this.name = name;
        }

        public override Guid Id => id;
        public override string Name => name;
        /// <summary>
        /// Built on first access and kept, so every call returns the same one-element array holding
        /// this provider, which serves as its own and only overlay.
        /// </summary>
        public override GMapProvider[] Overlays => overlays ?? (overlays = new GMapProvider[] { this });
        /// <summary>
        /// Spherical Mercator matches the EPSG:3857 tile grids that the subclasses request.
        /// </summary>
        public override PureProjection Projection => MercatorProjection.Instance;

        /// <summary>
        /// Builds the full request address for the tile at column pos.X and row pos.Y at the given
        /// zoom; GetTileImage calls it once per tile.
        /// </summary>
        protected abstract string TileUrl(GPoint pos, int zoom);

        /// <returns>die Kachel, oder null, wenn der Dienst keine liefert</returns>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Each tile opens a new WebClient, downloads the bytes synchronously and
                    // disposes the client again; TileImageProxy turns the raw bytes into the
                    // image.
                    return TileImageProxy.FromArray(client.DownloadData(TileUrl(pos, zoom)), null);
                }
            }
            catch (WebException)
            {
                // A WebException, such as an unreachable host or an HTTP error status, yields
                // null, meaning no tile here; other exception types are not caught and reach the
                // caller.
                return null;
            }
        }

        /// <summary>Eine Kachel des WMTS von swisstopo (geo.admin.ch)</summary>
        protected static string GeoAdminTile(string layer, GPoint pos, int zoom)
        {
            // Formats the WMTS REST path base/1.0.0/layer/default/current/3857/zoom/x/y.png, with
            // the layer name as the only part that varies between providers.
            return string.Format("{0}/1.0.0/{1}/default/current/3857/{2}/{3}/{4}.png", WebServices.Get("GeoAdminWMTS", "https://wmts.geo.admin.ch"), layer, zoom, pos.X, pos.Y);
        }
    }

    /// <summary>Reliefschattierung von swisstopo über WMS</summary>
    public class HillShadeWMSProvider : OverlayTileProvider
    {
        /// <summary>
        /// The only instance; the private constructor keeps any other from being made, and the
        /// subclasses below follow the same pattern.
        /// </summary>
        public static readonly HillShadeWMSProvider Instance = new HillShadeWMSProvider();

        private HillShadeWMSProvider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F01", "Reliefschattierung") { }

        protected override string TileUrl(GPoint pos, int zoom)
        {
            // Die Kachel als Ausschnitt in Web-Mercator-Metern
            const double halfWorld = 20037508.342789244;
            // Tile edge in metres: the Mercator world, 2 × halfWorld wide, is split into 2^zoom
            // tiles per row; the long shift keeps 2^zoom exact beyond zoom 30, where an int shift
            // would wrap.
            double size = 2 * halfWorld / (1L << zoom);
            // left is the western edge and top the northern one, since tile rows count downward
            // from the north; at zoom 1, size = 20037508.34, so tile (1, 0) has left = 0 and top =
            // 20037508.34.
            double left = pos.X * size - halfWorld, top = halfWorld - pos.Y * size;
            // BBOX is minX,minY,maxX,maxY, here 0,0,20037508.34,20037508.34, the north-eastern
            // quarter; InvariantCulture keeps a decimal point under any locale, as a comma would
            // break the comma-separated list.
            return string.Format(CultureInfo.InvariantCulture,
                "{0}/?SERVICE=WMS&VERSION=1.1.1&REQUEST=GetMap&LAYERS=ch.swisstopo.swissalti3d-reliefschattierung&STYLES=&SRS=EPSG:3857&BBOX={1},{2},{3},{4}&WIDTH=256&HEIGHT=256&FORMAT=image/png&TRANSPARENT=true",
                WebServices.Get("GeoAdminWMS", "https://wms.geo.admin.ch"), left, top - size, left + size, top);
        }
    }

    public class HillShadowProvider : OverlayTileProvider
    {
        public static readonly HillShadowProvider Instance = new HillShadowProvider();
        private HillShadowProvider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F02", "Schatten") { }
        /// <summary>
        /// Plain z/x/y path under the configured base address.
        /// </summary>
        protected override string TileUrl(GPoint pos, int zoom) => string.Format("{0}/hillshading/{1}/{2}/{3}.png", WebServices.Get("HillShading", "https://tiles.wmflabs.org"), zoom, pos.X, pos.Y);
    }

    public class ContourLineProvider : OverlayTileProvider
    {
        public static readonly ContourLineProvider Instance = new ContourLineProvider();
        private ContourLineProvider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F03", "Höhenlinien") { }
        protected override string TileUrl(GPoint pos, int zoom) => GeoAdminTile("ch.swisstopo.swissalti3d-hoehenkurven", pos, zoom);
    }

    public class SwissTopoWanderwegeProvider : OverlayTileProvider
    {
        public static readonly SwissTopoWanderwegeProvider Instance = new SwissTopoWanderwegeProvider();
        private SwissTopoWanderwegeProvider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F04", "Wanderwege") { }
        protected override string TileUrl(GPoint pos, int zoom) => GeoAdminTile("ch.swisstopo.swisstlm3d-wanderwege", pos, zoom);
    }

    public class VelolandSchweizProvider : OverlayTileProvider
    {
        public static readonly VelolandSchweizProvider Instance = new VelolandSchweizProvider();
        private VelolandSchweizProvider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F05", "Veloland") { }
        protected override string TileUrl(GPoint pos, int zoom) => GeoAdminTile("ch.astra.veloland", pos, zoom);
    }

    public class SwissTopoLFP1Provider : OverlayTileProvider
    {
        public static readonly SwissTopoLFP1Provider Instance = new SwissTopoLFP1Provider();
        private SwissTopoLFP1Provider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F06", "Fixpunkte LFP1") { }
        protected override string TileUrl(GPoint pos, int zoom) => GeoAdminTile("ch.swisstopo.fixpunkte-lfp1", pos, zoom);
    }

    public class SwissTopoLFP2Provider : OverlayTileProvider
    {
        public static readonly SwissTopoLFP2Provider Instance = new SwissTopoLFP2Provider();
        private SwissTopoLFP2Provider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F07", "Fixpunkte LFP2") { }
        protected override string TileUrl(GPoint pos, int zoom) => GeoAdminTile("ch.swisstopo.fixpunkte-lfp2", pos, zoom);
    }

    public class SwissTopoWildrugezonenProvider : OverlayTileProvider
    {
        public static readonly SwissTopoWildrugezonenProvider Instance = new SwissTopoWildrugezonenProvider();
        private SwissTopoWildrugezonenProvider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F08", "Wildruhezonen") { }
        protected override string TileUrl(GPoint pos, int zoom) => GeoAdminTile("ch.bafu.wrz-wildruhezonen_portal", pos, zoom);
    }

    public class MozCoverageProvider : OverlayTileProvider
    {
        public static readonly MozCoverageProvider Instance = new MozCoverageProvider();
        private MozCoverageProvider() : base("5B4F2E21-6A0C-4A8E-9A41-0C7B3D1E8F09", "Mozilla-Abdeckung") { }
        /// <summary>
        /// Same z/x/y scheme as HillShadowProvider, against another configured service.
        /// </summary>
        protected override string TileUrl(GPoint pos, int zoom) => string.Format("{0}/tiles/{1}/{2}/{3}.png", WebServices.Get("MozCoverage", "https://d17pt8qph6ncyq.cloudfront.net"), zoom, pos.X, pos.Y);
    }
}
