/*
 * Draws a map marker as a translucent filled disc with an opaque outline, sized from a ground
 * radius. OnRender reads Radius and Color at each redraw and converts the radius to pixels using
 * the control's current zoom and centre latitude, so the circle rescales as the map zooms.
 */
using System.Diagnostics;
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Drawing;

namespace Bravebex
{
    public class DensityMarker : GMapMarker
    {

        /// <summary>
        /// Ground distance; zero still draws a tiny dot and ring.
        /// </summary>
        protected double radius = 0.0;
        protected GMapControl gMapControl;
        /// <summary>
        /// Red at alpha 50; the outline keeps these RGB values at full opacity.
        /// </summary>
        protected Color color = Color.FromArgb(50, 255, 0, 0);

        public DensityMarker(PointLatLng pos, GMapControl gMapControl) : base(pos)
        {
            this.gMapControl = gMapControl;
        }

        public double Radius {

            [DebuggerStepThrough]
            get
            {
                return this.radius;
            }

            [DebuggerStepThrough]
            set
            {
                this.radius = value;
            }

        }

        public Color Color
        {

            [DebuggerStepThrough]
            get
            {
                return this.color;
            }

            [DebuggerStepThrough]
            set
            {
                this.color = value;
            }

        }

        public override void OnRender(Graphics g)
        {

            Brush brush = new SolidBrush(this.color);

            // Uses the map centre's latitude and truncated integer zoom, not the marker's
            // latitude.
            double zoomFactor = this.gMapControl.MapProvider.Projection.GetGroundResolution((int)(this.gMapControl.Zoom), this.gMapControl.Position.Lat);

            // Example: radius 500 at resolution 10 per pixel gives 50 pixels.
            float r_focusArea = (float)(this.radius / zoomFactor);

            g.FillEllipse(brush, this.LocalPosition.X - r_focusArea - 1, this.LocalPosition.Y - r_focusArea - 1, 2 * r_focusArea + 2, 2 * r_focusArea + 2);

            Pen pen = new Pen(Color.FromArgb(255, this.color), 2);

            // Ring sits one pixel outside the filled disc's edge.
            g.DrawArc(pen, this.LocalPosition.X - r_focusArea - 2, this.LocalPosition.Y - r_focusArea - 2, 2 * r_focusArea + 4, 2 * r_focusArea + 4, 0, 360);
            pen.Dispose();
            brush.Dispose();

        }

    }

}
