using System.Diagnostics;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace Bravebex.DistanceCircle
{
    /// <summary>
    /// Anzeige eines 2D Entfernungskreises entsprechend der in sizes enthaltenen Entfernungsmasse
    /// </summary>
    public class DistCircleMarker : GMapMarker
    {
        /// <summary>
        /// GCRouter
        /// </summary>
        protected BravebexForm bravebexForm;

        /// <summary>
        /// Die auf der Karte angezeigten Entfernungsmarkierungen
        /// </summary>
        protected double[] sizes = new double[0];

        /// <summary>
        /// Die Darstellung der Kreise
        /// </summary>
        protected Pen pen = new Pen(Color.Red);

        public DistCircleMarker(BravebexForm bravebexForm, PointLatLng pos)
            : base(pos)
        {
            this.bravebexForm = bravebexForm;
        }

        /// <summary>
        /// Zeige für jeden angegebenen Entfernungswert einen Entfernungskreis an.
        /// </summary>
        public double[] Sizes
        {
            [DebuggerStepThrough]
            get { return sizes; }
            [DebuggerStepThrough]
            set { sizes = value; }
        }


        /// <summary>
        /// Farbe und Dicke der anzuzeigenden Ringe
        /// </summary>
        public Pen Pen
        {
            [DebuggerStepThrough]
            get { return pen; }
            [DebuggerStepThrough]
            set { pen = value; }
        }

        /// <summary>
        /// Zeichne die Kreise in <see cref="Sizes"/> mit den im <see cref="Pen"/> angegeben Farben.
        /// </summary>
        /// <param name="g"></param>
        /// <see cref="Sizes"/>
        /// <see cref="Pen"/>
        public override void OnRender(Graphics g)
        {
            // The scale is read on every render, so rings follow zoom changes without being
            // rebuilt.
            float resolutionInPx = bravebexForm.CalcPxResolution();

            foreach (double size in sizes)
            {
                // Radius in pixels is size times the form's pixels-per-unit value; the casts
                // truncate, so rings smaller than one pixel have zero size.
                Rectangle rec = new Rectangle(LocalPosition.X - (int)(resolutionInPx * size), LocalPosition.Y - (int)(resolutionInPx * size), (int)(2 * size * resolutionInPx), (int)(2 * size * resolutionInPx));
                g.DrawEllipse(pen, rec);
            }
        }
    }
}
