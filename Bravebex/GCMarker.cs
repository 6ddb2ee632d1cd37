/*
 * Draws waypoints on the GMap control. Each GCMarker paints a symbol coloured by waypoint type or
 * found state, an outline for availability, a ring when the waypoint is in the tour, an arc for
 * each matching Markierung, and then its label. Label positions come from the PlacementManager
 * singleton and are used only once LabelsPlaced is set. The static settings apply to all markers
 * at once. When LabelsImVordergrund is set, markers skip their own labels and a single
 * GCLabelsMarker draws them instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Bravebex.Dialogs;
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.WindowsForms;
using LabelPlacement;

namespace Bravebex
{
    /// <summary>
    /// Ein Waypoint auf der Karte: ein Symbol nach Waypoint-Typ, die zutreffenden Markierungen und das Label dort,
    /// wo der PlacementManager es hingesetzt hat.
    /// </summary>
    public class GCMarker : GMapMarker
    {
        // Aussehen aller Labels und Symbole (LabelSettingsForm)
        public static Font LabelFont = new Font("Arial", 9);
        public static Color LabelColor = Color.Black;
        public static Color BackgroundColor = Color.FromArgb(200, Color.LightYellow);
        public static Color BorderColor = Color.FromArgb(200, Color.Gray);
        public static bool ShowLabels = true;
        public static bool LabelsImVordergrund;
        public static bool InclusiveElevation;
        /// <summary>
        /// 0 is opaque and 1 is invisible. OnRender turns the value into alpha
        /// 255*(1-IconTransparency).
        /// </summary>
        public static float IconTransparency;
        /// <summary>
        /// Read only in the constructor, so existing markers keep their size until they are created
        /// again.
        /// </summary>
        public static double IconSize = 1;

        /// <summary>
        /// Falsch, solange der PlacementManager die Labels neu platziert; dann bleiben sie verborgen.
        /// </summary>
        public static bool LabelsPlaced;

        private const int BasisGroesse = 16;

        public GCMarker(Waypoint waypoint)
            : base(waypoint.ToPointLatLng())
        {
            Waypoint = waypoint;
            // IconSize 1.5 gives a 24 by 24 pixel symbol. The cast truncates, so 1.3 gives 20.
            Size = new Size((int)(BasisGroesse * IconSize), (int)(BasisGroesse * IconSize));
            ToolTip = new GCTooltip(this);
            // Difficulty and terrain are added on a second line only for caches.
            ToolTipText = waypoint.Name + " " + waypoint.Description + (waypoint.IsCache ? "\nD/T: " + waypoint.Difficulty + "/" + waypoint.Terrain : "");
        }

        public Waypoint Waypoint { get; }

        public Font Font => LabelFont;

        public string LabelText
        {
            get
            {
                // SmartName wins when it is set. With InclusiveElevation on, the label gets a
                // second line with the rounded elevation, such as "523 m". A NaN elevation adds
                // nothing.
                string text = string.IsNullOrEmpty(Waypoint.SmartName) ? Waypoint.Name : Waypoint.SmartName;
                if (InclusiveElevation && !double.IsNaN(Waypoint.Elevation))
                    text += "\n" + Math.Round(Waypoint.Elevation) + " m";
                return text;
            }
        }

        /// <summary>
        /// Die Markierungen, deren Formel für diesen Waypoint gilt
        /// </summary>
        public IList<Markierung> Markierungen { get; set; } = new List<Markierung>();

        /// <summary>
        /// Maps waypoint types to fill colours. Several types share a colour, and any type not
        /// listed is purple.
        /// </summary>
        private static Color TypeColor(WAYPOINT_TYPE type)
        {
            switch (type)
            {
                case WAYPOINT_TYPE.TRADITIONAL: return Color.Green;
                case WAYPOINT_TYPE.MULTI: return Color.Orange;
                case WAYPOINT_TYPE.UNKNOWN: return Color.Blue;
                case WAYPOINT_TYPE.EARTH: return Color.SaddleBrown;
                case WAYPOINT_TYPE.LETTERBOX: return Color.DarkBlue;
                case WAYPOINT_TYPE.WHERIGO: return Color.DarkCyan;
                case WAYPOINT_TYPE.WEBCAM:
                case WAYPOINT_TYPE.VIRTUAL_CACHE: return Color.Gray;
                case WAYPOINT_TYPE.EVENT:
                case WAYPOINT_TYPE.MEGA_EVENT:
                case WAYPOINT_TYPE.GIGA_EVENT:
                case WAYPOINT_TYPE.CITO: return Color.Red;
                case WAYPOINT_TYPE.PARKING: return Color.DimGray;
                case WAYPOINT_TYPE.FINAL: return Color.DarkGreen;
                default: return Color.Purple;
            }
        }

        public override void OnRender(Graphics g)
        {
            // A transparency of 0.25 gives alpha 191, used for both fill and outline.
            int alpha = (int)(255 * (1 - IconTransparency));
            Rectangle icon = new Rectangle(LocalPosition.X - Size.Width / 2, LocalPosition.Y - Size.Height / 2, Size.Width, Size.Height);
            // Found waypoints are gold whatever their type. An unavailable or archived waypoint
            // gets a red outline. The outline is 2 pixels wide only when the waypoint is
            // unavailable.
            using (Brush fill = new SolidBrush(Color.FromArgb(alpha, Waypoint.Found ? Color.Gold : TypeColor(Waypoint.WaypointType))))
            using (Pen border = new Pen(Color.FromArgb(alpha, Waypoint.Available && !Waypoint.Archived ? Color.Black : Color.Red), Waypoint.Available ? 1 : 2))
            {
                // Caches rund, die übrigen Waypoints eckig
                if (Waypoint.IsCache)
                {
                    g.FillEllipse(fill, icon);
                    g.DrawEllipse(border, icon);
                }
                else
                {
                    // Non-caches shrink by a sixth on each side, so a 16-pixel symbol becomes a
                    // 12-pixel square (16/6 = 2 per side).
                    icon.Inflate(-Size.Width / 6, -Size.Height / 6);
                    g.FillRectangle(fill, icon);
                    g.DrawRectangle(border, icon);
                }
            }

            if (Waypoint.InTour)
            {
                // The tour ring lies 3 pixels outside the symbol on every side.
                using (Pen tourPen = new Pen(Color.Magenta, 3))
                    g.DrawEllipse(tourPen, LocalPosition.X - Size.Width / 2 - 3, LocalPosition.Y - Size.Height / 2 - 3, Size.Width + 6, Size.Height + 6);
            }

            foreach (Markierung markierung in Markierungen)
            {
                int groesse = markierung.Groesse;
                // Each Markierung draws an arc of its own diameter around the marker centre. The
                // sweep is AngleTo minus AngleFrom, measured clockwise from the positive x axis as
                // in GDI+.
                g.DrawArc(markierung.Pen, LocalPosition.X - groesse / 2, LocalPosition.Y - groesse / 2, groesse, groesse, markierung.AngleFrom, markierung.AngleTo - markierung.AngleFrom);
            }

            // With LabelsImVordergrund set, the label is left to GCLabelsMarker.
            if (!LabelsImVordergrund)
                RenderLabel(g);
        }

        /// <summary>
        /// Zeichnet das Label an seiner Position; ein nicht platzierbares Label bleibt verborgen.
        /// </summary>
        public void RenderLabel(Graphics g)
        {
            // The stored position is an offset from the marker centre, so the label moves with the
            // marker when the map pans.
            LabelPos pos = PlacementManager.Instance.GetLabelPos(this);
            // No label is drawn while placement runs, when nothing is stored for this marker, or
            // when the manager could not place it.
            if (!ShowLabels || !LabelsPlaced || pos == null || pos.Unplacable)
                return;
            RectangleF area = new RectangleF(LocalPosition.X - pos.OffsetHorizontal, LocalPosition.Y - pos.OffsetVertical, pos.Width, pos.Height);
            using (Brush background = new SolidBrush(BackgroundColor))
            using (Pen border = new Pen(BorderColor))
            using (Brush text = new SolidBrush(LabelColor))
            {
                g.FillRectangle(background, area);
                g.DrawRectangle(border, area.X, area.Y, area.Width, area.Height);
                g.DrawString(LabelText, Font, text, area.Location);
            }
        }
    }

    /// <summary>
    /// Zeichnet die Labels aller sichtbaren Caches der Überlagerung über allen Symbolen, wenn LabelsImVordergrund gilt.
    /// </summary>
    public class GCLabelsMarker : GMapMarker
    {
        private readonly GMapOverlay caches;

        public GCLabelsMarker(GMapOverlay caches)
            : base(new PointLatLng())
        {
            this.caches = caches;
            // The marker has only a default point of its own, so it is kept out of mouse hit
            // testing.
            IsHitTestVisible = false;
        }

        public override void OnRender(Graphics g)
        {
            if (!GCMarker.LabelsImVordergrund)
                return;
            // Only visible GCMarkers of the given overlay draw labels; other marker types are
            // skipped.
            foreach (GCMarker marker in caches.Markers.OfType<GCMarker>().Where(m => m.IsVisible))
                marker.RenderLabel(g);
        }
    }
}
