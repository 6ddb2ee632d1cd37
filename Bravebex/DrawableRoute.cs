/*
 * Draws one leg of the tour on the map control as a GMapRoute whose stroke colour and dash pattern
 * follow the leg's travel mode. OnRender draws the projected path, then walks its points to place
 * chevron arrows at even spacing. DrawArrows handles each segment where an arrow falls and returns
 * the leftover distance for the next segment. The route also marks extended start or end segments
 * in red and, unless Shift is held, paints TooltipText in a rounded box at the cursor. Arrow size
 * and spacing scale with the two factor properties.
 */
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.WindowsForms;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Bravebex
{
    // Route als eigene Klasse um darin besser Pfeile zeichnen zu können
    public class DrawableRoute :
        GMapRoute
    {
        /// <summary>
        /// Pixel sizes shared by all routes: arrow length and width, the shortest segment that may
        /// carry an arrow, and the base arrow spacing.
        /// </summary>
        protected static float arrowLength = 12;
        protected static float arrowWidth = 12;
        protected static float minPathLength = 1.4f;
        protected static float arrowDistance = 40;

        protected GCRoute gcRoute;
        protected Waypoint fromWP;
        protected Waypoint toWP;
        protected GMapControl gMapControl;
        protected BravebexForm bravebexForm;
        protected string tooltipText;

        /// <summary>
        /// Multipliers for arrow size and spacing; SetStrokeFromTravelMode resets both to 1.
        /// </summary>
        protected float arrowSizeFactor = 1.0f;
        protected float arrowDistanceFactor = 1.0f;

        protected readonly Brush tooltipBackground = new SolidBrush(Color.FromArgb(192, 240, 240, 0));
        protected Pen tooltipBorderPen = new Pen(Color.FromArgb(192, 250, 120, 0), 2);
        protected Pen arrowPen = new Pen(Color.Black);
        protected Pen extensionPenStart = new Pen(Color.Red, 3);
        protected Pen extensionPenEnde = new Pen(Color.Red, 3);

        /// <summary>
        /// The base route takes the leg's points; Stroke is replaced by this route's own pen before
        /// restyling.
        /// </summary>
        public DrawableRoute(BravebexForm bravebexForm, GCRoute gcRoute, Waypoint fromWP, Waypoint toWP, string name) :
            base(gcRoute.Points, name)
        {
            this.bravebexForm = bravebexForm;
            gMapControl = bravebexForm.gMapControl;
            this.gcRoute = gcRoute;
            this.fromWP = fromWP;
            this.toWP = toWP;

            IsHitTestVisible = true;
            Stroke = new Pen(Color.FromArgb(144, Color.MidnightBlue));
            SetStrokeFromTravelMode();
        }

        public float ArrowSizeFactor
        {
            get
            {
                return arrowSizeFactor;
            }

            set
            {
                arrowSizeFactor = value;
            }
        }

        public float ArrowDistanceFactor
        {
            get
            {
                return arrowDistanceFactor;
            }

            set
            {
                arrowDistanceFactor = value;
            }
        }

        public GCRoute GCRoute
        {
            get
            {
                return gcRoute;
            }
        }

        /// <summary>
        /// Width, dash style and arrow factors are reset first so restyling an existing route gives
        /// the same look as a new one; beeline routes are drawn thinner.
        /// </summary>
        public void SetStrokeFromTravelMode()
        {
            Stroke.Width = 3;
            Stroke.DashStyle = DashStyle.Solid;
            ArrowSizeFactor = 1.0f;
            ArrowDistanceFactor = 1.0f;

            // Colour shows the vehicle: purple for car, dark green for foot, orange for bicycle.
            // Dash shows the service: solid for OSM, Dash for Google, DashDot for Bing, DashDotDot
            // for GraphHopper and BROUTER. Beelines are black, or red for BEELINE_ERROR, and
            // thinner. Unlisted modes keep a solid width-3 stroke in the previous colour.
            switch (gcRoute.TravelMode)
            {
                case TRAVEL_MODE.BEELINE:
                    Stroke.Color = Color.Black;
                    Stroke.DashStyle = DashStyle.DashDotDot;
                    Stroke.Width = 2;
                    break;

                case TRAVEL_MODE.BEELINE_ERROR:
                    Stroke.Color = Color.Red;
                    Stroke.DashStyle = DashStyle.DashDotDot;
                    Stroke.Width = 2;
                    break;

                case TRAVEL_MODE.GOOGLE_DRIVE:
                    Stroke.Color = Color.Purple;
                    Stroke.DashStyle = DashStyle.Dash;
                    break;

                case TRAVEL_MODE.OSM_CAR:
                    Stroke.Color = Color.Purple;
                    break;

                case TRAVEL_MODE.BING_CAR:
                    Stroke.Color = Color.Purple;
                    Stroke.DashStyle = DashStyle.DashDot;
                    break;

                case TRAVEL_MODE.GRAPHHOPPER_CAR:
                    Stroke.Color = Color.Purple;
                    Stroke.DashStyle = DashStyle.DashDotDot;
                    break;

                case TRAVEL_MODE.GOOGLE_WALK:
                    Stroke.Color = Color.DarkGreen;
                    Stroke.DashStyle = DashStyle.Dash;
                    break;

                case TRAVEL_MODE.OSM_FOOT:
                    Stroke.Color = Color.DarkGreen;
                    break;

                case TRAVEL_MODE.BING_FOOT:
                    Stroke.Color = Color.DarkGreen;
                    Stroke.DashStyle = DashStyle.DashDot;
                    break;

                case TRAVEL_MODE.GRAPHHOPPER_FOOT:
                    Stroke.Color = Color.DarkGreen;
                    Stroke.DashStyle = DashStyle.DashDotDot;
                    break;

                case TRAVEL_MODE.OSM_BICYCLE:
                    Stroke.Color = Color.Orange;
                    break;

                case TRAVEL_MODE.GOOGLE_BICYCLE:
                    Stroke.Color = Color.Orange;
                    Stroke.DashStyle = DashStyle.Dash;
                    break;

                case TRAVEL_MODE.BING_BICYCLE:
                    Stroke.Color = Color.Orange;
                    Stroke.DashStyle = DashStyle.DashDot;
                    break;

                case TRAVEL_MODE.GRAPHHOPPER_BICYCLE:
                    Stroke.Color = Color.Orange;
                    Stroke.DashStyle = DashStyle.DashDotDot;
                    break;

                case TRAVEL_MODE.BROUTER:
                    Stroke.Color = Color.Orange;
                    Stroke.DashStyle = DashStyle.DashDotDot;
                    break;
            }
        }

        public Waypoint FromWp
        {
            get
            {
                return fromWP;
            }
        }

        public Waypoint ToWp
        {
            get
            {
                return toWP;
            }
        }

        public string TooltipText
        {
            get
            {
                return tooltipText;
            }

            set
            {
                tooltipText = value;
            }
        }

        public override void OnRender(Graphics g)
        {
            if (IsVisible)
            {
                // graphicsPath holds the path in screen pixels and is null until it has been
                // projected.
                if (graphicsPath != null)
                {
                    g.DrawPath(Stroke, graphicsPath);

                    PointF[] pp = graphicsPath.PathPoints;
                    if (graphicsPath.PointCount > 1)
                    {
                        // First pass sums the segment lengths in pixels to get the whole path
                        // length.
                        PointF fromP = pp[0];
                        float totalLength = 0;
                        for (int i = 1; i < graphicsPath.PointCount; i++)
                        {
                            PointF toP = pp[i];
                            float dist = CalcDist(fromP, toP);
                            totalLength += dist;
                            fromP = toP;
                        }

                        // Spacing grows with zoom and path length and has a floor of 20 px. At
                        // zoom 10 with factor 1 and a 400 px path, this is 40 + 30 - 30 + 20 = 60.
                        float pfeilabstand = (float)Math.Max(20, arrowDistance * arrowDistanceFactor + (gMapControl.Zoom * 3) - 30 + (totalLength / 20.0f));
                        int zahl = (int)(totalLength / pfeilabstand);
                        // Rounding down to a whole count and dividing again spreads arrows evenly:
                        // 400 / 60 gives 6 arrows at 66.7 px. With a count of 0 the float division
                        // gives infinity, so no arrow is drawn.
                        pfeilabstand = totalLength / zahl;
                        // The first arrow lands 40% of a spacing after the start, 26.7 px in the
                        // example above.
                        float offset = pfeilabstand * 0.4f;
                        fromP = pp[0];
                        for (int i = 1; i < graphicsPath.PointCount; i++)
                        {
                            PointF toP = pp[i];
                            float dist = CalcDist(fromP, toP);

                            // offset is the distance covered since the last arrow. A segment gets
                            // arrows when it reaches the next arrow position and is at least
                            // minPathLength long; otherwise its length just adds to offset.
                            if (offset + dist > pfeilabstand && dist >= minPathLength)
                            {
                                // Position inside this segment where the next arrow falls.
                                float offset2 = pfeilabstand - offset;
                                PointF fromDirection = fromP;
                                PointF toDirection = toP;
                                // Segments under 14 px take their direction from the point before
                                // and the point after, which smooths the angle on densely sampled
                                // curves.
                                if (dist < 10 * minPathLength)
                                {
                                    if (i > 1)
                                    {
                                        fromDirection = pp[i - 2];
                                    }

                                    if (i < pp.Length - 1)
                                    {
                                        toDirection = pp[i + 1];
                                    }
                                }

                                // The returned distance past the last arrow becomes the new
                                // offset.
                                offset = DrawArrows(g, fromP, toP, fromDirection, toDirection, dist, pfeilabstand, offset2);

                            }
                            else
                            {
                                offset += dist;
                            }

                            fromP = toP;

                        }
                    }

                    if (gcRoute.StartIsExtended)
                    {
                        // The extension is drawn over the first segment, so the path needs at
                        // least two points.
                        g.DrawLine(extensionPenStart, pp[0], pp[1]);
                    }

                    if (gcRoute.EndeIsExtended)
                    {
                        g.DrawLine(extensionPenEnde, pp[pp.Length - 1], pp[pp.Length - 2]);
                    }
                }

                // Holding Shift hides the tooltip.
                if (!string.IsNullOrEmpty(tooltipText) && (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                {
                    // Font size is 14 scaled by the form's zoom factor; the font is disposed after
                    // each draw.
                    System.Drawing.Font tooltipFont = new Font("Arial", (float)(14 * bravebexForm.ZoomFactor));
                    SizeF sz = g.MeasureString(tooltipText, tooltipFont);
                    Point positionTooltip = gMapControl.PointToClient(Cursor.Position);
                    // The cursor is converted to client coordinates and the core's render offset
                    // is subtracted, so the box's lower-left corner sits 4 px left of the cursor,
                    // with its bottom edge at the cursor.
                    float x = positionTooltip.X - gMapControl.Core.renderOffset.X - 4;
                    float y = positionTooltip.Y - gMapControl.Core.renderOffset.Y - sz.Height;
                    DrawRoundRectangle(g, tooltipBorderPen, tooltipBackground,
                        x, y, sz.Width + 2, sz.Height, 5.0f);
                    g.DrawString(tooltipText, tooltipFont, Brushes.Black, x, y);
                    tooltipFont.Dispose();
                }
            }
        }

        /// <summary>
        /// h and v are the left and top edges. The outline runs clockwise from the top edge,
        /// alternating straight sides with quarter arcs of the given radius, and is filled before
        /// the border is drawn.
        /// </summary>
        public static void DrawRoundRectangle(Graphics g, Pen borderPen, Brush fill, float h, float v, float width, float height, float radius)
        {
            using (GraphicsPath p = new GraphicsPath())
            {
                p.AddLine(h + radius, v, h + width - (radius * 2), v);
                p.AddArc(h + width - (radius * 2), v, radius * 2, radius * 2, 270, 90);
                p.AddLine(h + width, v + radius, h + width, v + height - (radius * 2));
                p.AddArc(h + width - (radius * 2), v + height - (radius * 2), radius * 2, radius * 2, 0, 90);
                p.AddLine(h + width - (radius * 2), v + height, h + radius, v + height);
                p.AddArc(h, v + height - (radius * 2), radius * 2, radius * 2, 90, 90);
                p.AddLine(h, v + height - (radius * 2), h, v + radius);
                p.AddArc(h, v, radius * 2, radius * 2, 180, 90);
                p.CloseFigure();
                g.FillPath(fill, p);
                g.DrawPath(borderPen, p);
            }
        }

        protected float DrawArrows(Graphics g, PointF fromPoint, PointF toPoint, PointF fromDirection, PointF toDirection, float length, float pfeilAbstand, float offset)
        {
            // The first arrow tip is clamped to lie 1 px from the segment ends for segments under
            // 4 px and 2 px otherwise.
            int pfeilOffset = length < 4 ? 1 : 2;
            offset = Math.Min(offset, length - pfeilOffset);
            offset = Math.Max(offset, pfeilOffset);

            // Unit direction of the arrow: from (0, 0) to (3, 4) gives cosine 0.6 and sine 0.8.
            float directionDist = CalcDist(fromDirection, toDirection);
            float cosinus = (toDirection.X - fromDirection.X) / directionDist;
            float sinus = (toDirection.Y - fromDirection.Y) / directionDist;

            while (offset < length)
            {
                // The tip is interpolated along the segment at fraction offset / length.
                float t = offset / length;
                float x = fromPoint.X + (((toPoint.X - fromPoint.X) * t));
                float y = fromPoint.Y + (((toPoint.Y - fromPoint.Y) * t));

                // Richtungspfeil zeichnen
                float sinus2 = sinus;
                // (sinus, -cosinus) is perpendicular to the direction and spreads the two arrow
                // sides.
                float cosinus2 = -cosinus;
                PointF p1 = new PointF(x, y);
                // p2 lies one arrow length back from the tip; p3 and p4 sit half a width to either
                // side of it, and the two lines from the tip form an open chevron.
                PointF p2 = new PointF(x - (arrowLength * arrowSizeFactor * cosinus), y - (arrowLength * arrowSizeFactor * sinus));
                float halfWidth = arrowWidth / 2;
                PointF p3 = new PointF(p2.X + (halfWidth * arrowSizeFactor * sinus2), p2.Y + (halfWidth * arrowSizeFactor * cosinus2));
                PointF p4 = new PointF(p2.X - (halfWidth * arrowSizeFactor * sinus2), p2.Y - (halfWidth * arrowSizeFactor * cosinus2));
                // Arrows take the stroke's colour and width but are always solid, even on dashed
                // routes.
                arrowPen.Width = Stroke.Width;
                arrowPen.Color = Stroke.Color;
                arrowPen.DashStyle = DashStyle.Solid;

                g.DrawLine(arrowPen, p1, p3);
                g.DrawLine(arrowPen, p1, p4);
                offset += pfeilAbstand;
            }

            // Returns the distance from the last arrow to the segment end. With length 50, spacing
            // 30 and start 10, arrows fall at 10 and 40, offset ends at 70, and 50 - 70 + 30 = 10.
            return length - offset + pfeilAbstand;
        }

        /// <summary>
        /// Straight-line pixel distance.
        /// </summary>
        private float CalcDist(PointF fromPoint, PointF toPoint)
        {
            float xDist = toPoint.X - fromPoint.X;
            float yDist = toPoint.Y - fromPoint.Y;
            return (float)Math.Sqrt((xDist * xDist) + (yDist * yDist));
        }
    }
}
