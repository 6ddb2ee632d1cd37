// Stand-in for GMap.NET's overlays, markers, routes and tooltips (see Geometry.cs). The control
// sets their local (pixel) positions; each draws itself in OnRender.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GMap.NET.WindowsForms
{
    public class GMapOverlay
    {
        public GMapOverlay(string id)
        {
            Id = id;
            // New markers and routes only get their Overlay set and the control repainted;
            // GMap.NET's overlay also has its control compute the local positions of the added
            // items at once.
            Markers.CollectionChanged += (s, e) => { foreach (GMapMarker marker in e.NewItems ?? new GMapMarker[0]) marker.Overlay = this; Control?.Invalidate(); };
            Routes.CollectionChanged += (s, e) => { foreach (GMapRoute route in e.NewItems ?? new GMapRoute[0]) route.Overlay = this; Control?.Invalidate(); };
        }

        public string Id { get; }
        public bool IsVisibile { get; set; } = true;
        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
        public ObservableCollection<GMapRoute> Routes { get; } = new ObservableCollection<GMapRoute>();
        public GMapControl Control { get; internal set; }
    }

    public enum MarkerTooltipMode { OnMouseOver, Never, Always }

    /// <summary>
    /// A marker at Position; LocalPosition is its centre in the control, Size the area around it that the mouse hits.
    /// </summary>
    public abstract class GMapMarker
    {
        private PointLatLng position;

        protected GMapMarker(PointLatLng pos)
        {
            position = pos;
        }

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                position = value;
                Overlay?.Control?.UpdateMarkerLocalPosition(this);
                Overlay?.Control?.Invalidate();
            }
        }

        public Point LocalPosition { get; set; }
        public Size Size { get; set; }
        /// <summary>
        /// Here the area is centred on LocalPosition; in GMap.NET the area's top-left corner is
        /// LocalPosition itself, which already includes the marker's Offset.
        /// </summary>
        public Rectangle LocalArea => new Rectangle(LocalPosition.X - Size.Width / 2, LocalPosition.Y - Size.Height / 2, Size.Width, Size.Height);
        public Point ToolTipPosition => LocalPosition;
        public GMapToolTip ToolTip { get; set; }
        public string ToolTipText { get; set; }
        public MarkerTooltipMode ToolTipMode { get; set; } = MarkerTooltipMode.OnMouseOver;
        public GMapOverlay Overlay { get; internal set; }
        public bool IsVisible { get; set; } = true;
        public bool IsHitTestVisible { get; set; } = true;
        public bool IsMouseOver { get; internal set; }
        public object Tag { get; set; }

        public virtual void OnRender(Graphics g)
        {
        }
    }

    /// <summary>
    /// A route; the control fills LocalPoints and graphicsPath, OnRender draws the path with Stroke.
    /// </summary>
    public class GMapRoute : MapRoute
    {
        public readonly List<GPoint> LocalPoints = new List<GPoint>();
        protected internal GraphicsPath graphicsPath;

        public GMapRoute(string name) : base(name) { }

        public GMapRoute(IEnumerable<PointLatLng> points, string name) : base(points, name) { }

        public Pen Stroke { get; set; } = new Pen(Color.FromArgb(144, Color.MidnightBlue), 5) { LineJoin = LineJoin.Round, StartCap = LineCap.Round, EndCap = LineCap.Round };
        public bool IsVisible { get; set; } = true;
        public bool IsHitTestVisible { get; set; }
        public bool IsMouseOver { get; internal set; }
        public GMapOverlay Overlay { get; internal set; }
        public object Tag { get; set; }

        internal void UpdateGraphicsPath()
        {
            graphicsPath = new GraphicsPath();
            for (int i = 1; i < LocalPoints.Count; i++)
                graphicsPath.AddLine(LocalPoints[i - 1].X, LocalPoints[i - 1].Y, LocalPoints[i].X, LocalPoints[i].Y);
        }

        public virtual void OnRender(Graphics g)
        {
            if (IsVisible && graphicsPath != null)
                g.DrawPath(Stroke, graphicsPath);
        }
    }

    /// <summary>The marker's ToolTipText in a box beside the marker.</summary>
    public class GMapToolTip
    {
        public GMapToolTip(GMapMarker marker)
        {
            Marker = marker;
        }

        public GMapMarker Marker { get; }
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold, GraphicsUnit.Pixel);
        public Size TextPadding { get; set; } = new Size(10, 10);
        public Point Offset { get; set; } = new Point(14, -44);
        public Pen Stroke { get; set; } = new Pen(Color.FromArgb(140, Color.MidnightBlue)) { Width = 2 };
        public Brush Fill { get; set; } = new SolidBrush(Color.FromArgb(222, Color.AliceBlue));
        public Brush Foreground { get; set; } = new SolidBrush(Color.Navy);
        public StringFormat Format { get; set; } = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        /// <summary>
        /// Only the box and the text are drawn; GMap.NET's tooltip also draws a line from the
        /// marker to the box.
        /// </summary>
        public virtual void OnRender(Graphics g)
        {
            Size size = g.MeasureString(Marker.ToolTipText, Font).ToSize();
            Rectangle area = new Rectangle(Marker.ToolTipPosition, new Size(size.Width + TextPadding.Width, size.Height + TextPadding.Height));
            area.Offset(Offset.X, Offset.Y);
            g.FillRectangle(Fill, area);
            g.DrawRectangle(Stroke, area);
            g.DrawString(Marker.ToolTipText, Font, Foreground, area, Format);
        }
    }
}

namespace GMap.NET.WindowsForms.ToolTips
{
    public class GMapRoundedToolTip : GMapToolTip
    {
        public GMapRoundedToolTip(GMapMarker marker) : base(marker) { }

        public float Radius { get; set; } = 10f;

        public void DrawRoundRectangle(Graphics g, Pen pen, float h, float v, float width, float height, float radius)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                float d = Math.Max(1, radius * 2);
                path.AddArc(h, v, d, d, 180, 90);
                path.AddArc(h + width - d, v, d, d, 270, 90);
                path.AddArc(h + width - d, v + height - d, d, d, 0, 90);
                path.AddArc(h, v + height - d, d, d, 90, 90);
                path.CloseFigure();
                g.FillPath(Fill, path);
                g.DrawPath(pen, path);
            }
        }

        public override void OnRender(Graphics g)
        {
            Size size = g.MeasureString(Marker.ToolTipText, Font).ToSize();
            Rectangle area = new Rectangle(Marker.ToolTipPosition, new Size(size.Width + TextPadding.Width, size.Height + TextPadding.Height));
            area.Offset(Offset.X, Offset.Y);
            DrawRoundRectangle(g, Stroke, area.X, area.Y, area.Width, area.Height, Radius);
            g.DrawString(Marker.ToolTipText, Font, Foreground, area, Format);
        }
    }
}
