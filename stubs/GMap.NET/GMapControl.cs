// Plain stand-in for GMap.NET's map control (see Geometry.cs): the map itself is a renderer, so it
// draws on a plain background the tiles that the provider gives, then the visible overlays' routes
// and markers through their own OnRender, and a marker's tooltip while the mouse is over it.
// Dragging pans, the wheel zooms.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.Internals;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    public delegate void PositionChanged(PointLatLng point);
    public delegate void MarkerClick(GMapMarker item, MouseEventArgs e);
    public delegate void RouteEnter(GMapRoute item);
    public delegate void RouteLeave(GMapRoute item);

    public class GMapControl : UserControl
    {
        public readonly Core Core = new Core();

        private PointLatLng position;
        private double zoom = 2;
        private GMapProvider mapProvider = GMapProviders.EmptyProvider;
        private Point? dragStart;
        private GPoint dragCenter;

        public event PositionChanged OnPositionChanged;
        public event MethodInvoker OnMapZoomChanged;
        public event MarkerClick OnMarkerClick;
        public event RouteEnter OnRouteEnter;
        public event RouteLeave OnRouteLeave;

        public GMapControl()
        {
            DoubleBuffered = true;
            BackColor = Color.WhiteSmoke;
            Overlays.CollectionChanged += (s, e) => { foreach (GMapOverlay overlay in e.NewItems ?? new GMapOverlay[0]) overlay.Control = this; Invalidate(); };
        }

        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();
        public int MinZoom { get; set; } = 2;
        public int MaxZoom { get; set; } = 18;

        public GMapProvider MapProvider
        {
            get { return mapProvider; }
            set { mapProvider = value; Invalidate(); }
        }

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                position = value;
                Invalidate();
                OnPositionChanged?.Invoke(position);
            }
        }

        public double Zoom
        {
            get { return zoom; }
            set
            {
                // Zoom is rounded to a whole level here; the GMap.NET control also accepts a
                // fractional zoom and scales the tiles to it.
                double newZoom = Math.Max(MinZoom, Math.Min(MaxZoom, Math.Round(value)));
                if (newZoom != zoom)
                {
                    zoom = newZoom;
                    Invalidate();
                    OnMapZoomChanged?.Invoke();
                }
            }
        }

        private PureProjection Projection => MapProvider.Projection;
        private GPoint CenterPixel => Projection.FromLatLngToPixel(position, (int)zoom);

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            GPoint pixel = Projection.FromLatLngToPixel(point, (int)zoom);
            GPoint center = CenterPixel;
            return new GPoint(pixel.X - center.X + Width / 2, pixel.Y - center.Y + Height / 2);
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            GPoint center = CenterPixel;
            return Projection.FromPixelToLatLng(center.X + x - Width / 2, center.Y + y - Height / 2, (int)zoom);
        }

        /// <summary>The visible area</summary>
        public RectLatLng ViewArea
        {
            get
            {
                PointLatLng topLeft = FromLocalToLatLng(0, 0);
                PointLatLng rightBottom = FromLocalToLatLng(Width, Height);
                return RectLatLng.FromLTRB(topLeft.Lng, topLeft.Lat, rightBottom.Lng, rightBottom.Lat);
            }
        }

        /// <summary>Centres the box and takes the largest zoom at which it is all visible.</summary>
        public void SetZoomToFitRect(RectLatLng rect)
        {
            position = new PointLatLng(rect.Lat - rect.HeightLat / 2, rect.Lng + rect.WidthLng / 2);
            int fit = MinZoom;
            for (int z = MaxZoom; z >= MinZoom; z--)
            {
                GPoint topLeft = Projection.FromLatLngToPixel(rect.LocationTopLeft, z);
                GPoint rightBottom = Projection.FromLatLngToPixel(rect.LocationRightBottom, z);
                if (rightBottom.X - topLeft.X <= Width && rightBottom.Y - topLeft.Y <= Height)
                {
                    fit = z;
                    break;
                }
            }
            zoom = -1;
            Zoom = fit;
            Position = position;
        }

        internal void UpdateMarkerLocalPosition(GMapMarker marker)
        {
            GPoint local = FromLatLngToLocal(marker.Position);
            marker.LocalPosition = new Point((int)local.X, (int)local.Y);
        }

        /// <summary>Local positions of all markers and routes, as the next paint draws them.</summary>
        public void UpdateLocalPositions()
        {
            foreach (GMapOverlay overlay in Overlays)
            {
                foreach (GMapMarker marker in overlay.Markers)
                    UpdateMarkerLocalPosition(marker);
                foreach (GMapRoute route in overlay.Routes)
                {
                    route.LocalPoints.Clear();
                    route.LocalPoints.AddRange(route.Points.Select(FromLatLngToLocal));
                    route.UpdateGraphicsPath();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            DrawTiles(g);
            UpdateLocalPositions();
            var overlays = Overlays.Where(o => o.IsVisibile).ToList();
            foreach (GMapOverlay overlay in overlays)
                foreach (GMapRoute route in overlay.Routes.Where(r => r.IsVisible))
                    route.OnRender(g);
            foreach (GMapOverlay overlay in overlays)
                foreach (GMapMarker marker in overlay.Markers.Where(m => m.IsVisible))
                    marker.OnRender(g);
            foreach (GMapOverlay overlay in overlays)
                foreach (GMapMarker marker in overlay.Markers.Where(m => m.IsVisible && m.ToolTip != null && !string.IsNullOrEmpty(m.ToolTipText)
                    && (m.ToolTipMode == MarkerTooltipMode.Always || m.ToolTipMode == MarkerTooltipMode.OnMouseOver && m.IsMouseOver)))
                    marker.ToolTip.OnRender(g);
        }

        private void DrawTiles(Graphics g)
        {
            int size = Projection.TileSize;
            GPoint center = CenterPixel;
            long max = Projection.GetTileMatrixMaxXY((int)zoom).Width;
            long left = (center.X - Width / 2) / size, top = (center.Y - Height / 2) / size;
            long right = (center.X + Width / 2) / size, bottom = (center.Y + Height / 2) / size;
            for (long x = Math.Max(0, left); x <= Math.Min(max, right); x++)
            {
                for (long y = Math.Max(0, top); y <= Math.Min(max, bottom); y++)
                {
                    foreach (GMapProvider layer in MapProvider.Overlays)
                    {
                        // Each visible tile of each provider layer is fetched synchronously inside
                        // every paint, and the control keeps none of them; the GMap.NET control
                        // loads tiles on background threads and repaints as they arrive.
                        using (GMapImage tile = GMaps.Instance.GetImageFrom(layer, new GPoint(x, y), (int)zoom, out Exception error) as GMapImage)
                        {
                            if (tile?.Img != null)
                                g.DrawImage(tile.Img, x * size - center.X + Width / 2, y * size - center.Y + Height / 2, size, size);
                        }
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                dragStart = e.Location;
                dragCenter = CenterPixel;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragStart = null;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            GMapMarker marker = Overlays.Where(o => o.IsVisibile).SelectMany(o => o.Markers)
                .LastOrDefault(m => m.IsVisible && m.IsHitTestVisible && m.LocalArea.Contains(e.Location));
            if (marker != null)
                OnMarkerClick?.Invoke(marker, e);
        }

        /// <summary>
        /// Pans while dragging, else updates which markers and routes the mouse is over; MouseMove follows.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragStart.HasValue)
            {
                Position = Projection.FromPixelToLatLng(dragCenter.X - (e.X - dragStart.Value.X), dragCenter.Y - (e.Y - dragStart.Value.Y), (int)zoom);
                base.OnMouseMove(e);
                return;
            }
            bool changed = false;
            foreach (GMapOverlay overlay in Overlays)
            {
                foreach (GMapMarker marker in overlay.Markers)
                {
                    bool over = marker.IsVisible && marker.IsHitTestVisible && marker.LocalArea.Contains(e.Location);
                    changed |= over != marker.IsMouseOver;
                    marker.IsMouseOver = over;
                }
                foreach (GMapRoute route in overlay.Routes)
                {
                    bool over = route.IsVisible && route.IsHitTestVisible && route.graphicsPath != null && route.graphicsPath.IsOutlineVisible(e.Location, route.Stroke);
                    if (over != route.IsMouseOver)
                    {
                        route.IsMouseOver = over;
                        if (over)
                            OnRouteEnter?.Invoke(route);
                        else
                            OnRouteLeave?.Invoke(route);
                    }
                    // the route's tooltip follows the mouse
                    changed |= over;
                }
            }
            if (changed)
                Invalidate();
            base.OnMouseMove(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Zoom += Math.Sign(e.Delta);
        }
    }
}
