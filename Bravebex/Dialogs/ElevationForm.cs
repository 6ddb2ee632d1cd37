namespace Bravebex.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    using AMS.Profile;

    using ch.taldevik.GPXLib;

    using GMap.NET;
    using GMap.NET.MapProviders;

    using Bravebex.Utils;

    /// <summary>
    /// Zeigt ein Höhenprofil an.
    /// </summary>
    public partial class ElevationForm : Form, ISupportInitialize
    {
        /// <summary>
        /// Art, wie rundet werden soll
        /// </summary>
        public enum Rounding
        {
            UP,
            DOWN,
            NEAR
        };

        #region Members

        /// <summary>
        /// Tourobjekt
        /// </summary>
        protected Tour tour;

        /// <summary>
        /// Art der Wegberechnung
        /// </summary>
        protected TRAVEL_MODE travelMode;

        /// <summary>
        /// Wegpunktindex, der gerade bearbeitet wird.
        /// </summary>
        protected int wpIndex;

        /// <summary>
        /// Aktuelle Distanz
        /// </summary>
        protected double dist;

        /// <summary>
        /// Wegpunkte
        /// </summary>
        protected Waypoints waypoints;

        /// <summary>
        /// Distanz, bie der letzte Wegpunkt angezeigt wurde.
        /// </summary>
        protected double lastAnnotationDist;

        /// <summary>
        /// Grösse bei letzter Aktualisierung.
        /// </summary>
        protected Size lastUpdateSize;

        /// <summary>
        /// Während der Initialisierung
        /// </summary>
        protected bool inInit;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Erzeugt ein <see cref="ElevationForm"/> Objekt.
        /// </summary>
        public ElevationForm()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Implementation of ISupportInitialize

        /// <summary>
        /// Signalizes the object that initialization is starting.
        /// </summary>
        public void BeginInit()
        {
            this.inInit = true;
        }

        /// <summary>
        /// Signalizes the object that initialization is complete.
        /// </summary>
        public void EndInit()
        {
            this.inInit = false;
            this.Init();
        }

        #endregion

        #region Event Handlers

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Tour.
        /// </summary>
        [Browsable(false)]
        public Tour Tour
        {
            get => this.tour;

            set
            {
                this.tour = value;
                // Inside BeginInit/EndInit, setters only store the value, and EndInit runs Init
                // once.
                if (!this.inInit)
                {
                    this.Init();
                }
            }
        }

        /// <summary>
        /// Art der Reise.
        /// </summary>
        public TRAVEL_MODE TravelMode
        {
            get => this.travelMode;

            set
            {
                this.travelMode = value;
                if (!this.inInit)
                {
                    this.Init();
                }
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Initalisiert das Dialog.
        /// </summary>
        private void Init()
        {
            // Alle Distanzen neu berechnen
            if (this.tour != null)
            {
                // Totals are refreshed first because UpdateSeries reads TourDistance,
                // TotalAufstieg and TotalAbstieg.
                this.tour.UpdateTotals();
            }

            this.UpdateSeries();

            this.Text = "Höhenprofil (" + EnumHelper.GetDescription(this.travelMode) + ")";
        }

        /// <summary>
        /// Erstellt neue Serien.
        /// </summary>
        protected void UpdateSeries()
        {
            // The size is recorded before the early return so the resize check always compares
            // against the last rebuild.
            this.lastUpdateSize = this.elevationChart.Size;

            this.elevationChart.Series[0].Points.Clear();

            // Annotations anchor to data points, so they are cleared together with the points.
            this.elevationChart.Annotations.Clear();
            if (this.tour == null || this.tour.Cities.Count < 2)
            {
                return;
            }

            Waypoint wp1 = null;
            this.dist = 0;

            // verhindern, dass bei erstem Punkt die Beschriftung erscheint, durch minimale Distanz
            this.lastAnnotationDist = -this.tour.TourDistance; // verhindert, dass beim ersten Punkt die Beschriftung erscheint
            this.waypoints = this.tour.GetWaypoints(false);
            // Without a separate end, the first waypoint is appended so the profile returns to the
            // start.
            if (!this.tour.Cities.HasStartAndEnd)
            {
                this.tour.ResetWaypoints();
                this.waypoints.Add(this.waypoints[0], null);
            }

            PointLatLng checkPoint = PointLatLng.Empty;
            // The start elevation seeds minimum and maximum, so a tour that stays level still has
            // valid bounds.
            double ele = ElevationManager.Instance.GetElevation(this.waypoints[0], 0);
            double minEle = ele;
            double maxEle = ele;

            this.wpIndex = 0;
            this.AddPoint(ele, this.waypoints[0]); // Start bei 0m

            foreach (Waypoint wp2 in this.waypoints)
            {
                // wp1 is null only for the first waypoint, which is already plotted at distance 0.
                // Each later waypoint adds the leg that ends at it.
                if (wp1 != null)
                {
                    // Distanz wird im GCRoute schon in km gerechnet
                    GCRoute gcRoute = RouteManager.Instance.GetRoute(wp1, wp2, this.tour.Cities.ZoomLevel, this.tour.Cities.TravelMode, true);
                    this.dist += gcRoute.StartDistance * 1000;
                    checkPoint = PointLatLng.Empty;

                    // Punkte der Route verwenden
                    foreach (PointLatLng p in gcRoute.ReducedPointsFine)
                    {
                        double newele = ElevationManager.Instance.InterpolateElevation(p, gcRoute);
                        // If interpolation fails, the previous elevation is kept instead of
                        // plotting NaN.
                        if (!double.IsNaN(newele))
                        {
                            ele = newele;
                        }

                        // checkPoint is reset at each leg's start, as StartDistance already covers
                        // the way to its first route point; each later one is measured from the
                        // one before.
                        if (checkPoint != PointLatLng.Empty)
                        {
                            // GetDistance is in km, while dist is kept in metres.
                            this.dist += GMapProviders.EmptyProvider.Projection.GetDistance(checkPoint, p) * 1000; // entlang des Weges, nicht Luftlinie
                            this.AddPoint(ele, null);
                            minEle = Math.Min(minEle, ele);
                            maxEle = Math.Max(maxEle, ele);
                        }

                        checkPoint = p;
                    }

                    this.dist += gcRoute.EndDistance * 1000;
                    // At a waypoint, its own elevation replaces the interpolated value.
                    ele = ElevationManager.Instance.GetElevation(wp2, 0);
                    this.AddPoint(ele, wp2);
                    minEle = Math.Min(minEle, ele);
                    maxEle = Math.Max(maxEle, ele);
                }

                wp1 = wp2;
                // AddPoint compares wpIndex with the last waypoint index, so it must count every
                // waypoint including the first.
                this.wpIndex++;
            }

            // Minima/Maxima anzeigen
            int index = 0;
            bool foundMin = false, foundMax = false;
            foreach (DataPoint point in this.elevationChart.Series[0].Points)
            {
                // Only the first point equal to the minimum and the first equal to the maximum get
                // a label. On a flat profile, where both are equal, only the minimum label is
                // added.
                if (!foundMin && Math.Abs(point.YValues[0] - minEle) < WGS84Coordinate.EPSILON)
                {
                    string description = point.YValues[0].ToString("f0") + "m";
                    this.AddAnnotation(description, index);
                    foundMin = true;
                }
                else if (!foundMax && Math.Abs(point.YValues[0] - maxEle) < WGS84Coordinate.EPSILON)
                {
                    string description = point.YValues[0].ToString("f0") + "m";
                    this.AddAnnotation(description, index);
                    foundMax = true;
                }

                index++;
            }

            // Alles andere setzen
            this.elevationChart.Series[0].ToolTip = "#VALX{f3}km, #VALY{f0}m";

            var ca = this.elevationChart.ChartAreas[0];

            // X Achse
            var axisX = ca.AxisX;
            axisX.Minimum = 0;
            // The 0.1 % margin keeps the last point off the right border. For 12.5 km the maximum
            // is 12.5125 and Make125(1.25125) gives a 1 km interval.
            axisX.Maximum = 1.001 * this.dist / 1000;
            double itvX = Make125(axisX.Maximum / 10);
            axisX.Interval = itvX;
            axisX.Title = "Distanz [km]";

            // Y Achse
            var axisY = ca.AxisY;
            // Both bounds snap outward to whole hundreds. Heights 437..1283 give 400..1300, and
            // Make125(900 / 8 = 112.5) gives a 100 m interval.
            axisY.Minimum = Math.Floor(minEle / 100) * 100;
            axisY.Maximum = Math.Ceiling(maxEle / 100) * 100;
            double itvY = Make125((axisY.Maximum - axisY.Minimum) / 8);
            axisY.Interval = itvY;
            axisY.Title = "Höhe [m]";

            this.textBoxDistanz.Text = (this.dist / 1000).ToString("f1") + "km";
            this.textBoxHoehenmeter.Text = "+" + this.tour.TotalAufstieg.ToString("f0") + "m/-" + this.tour.TotalAbstieg.ToString("f0") + "m";
            this.textBoxMinElevation.Text = minEle.ToString("f0") + "m";
            this.textBoxMaxElevation.Text = maxEle.ToString("f0") + "m";

            // Walking time assumes 4 km/h on the flat, plus one hour per 300 m of ascent and one
            // per 600 m of descent. For 12 km, +600 m and -300 m that is 3 + 2 + 0.5 = 5.5 h,
            // shown as 5:30.
            double hours = this.dist / 4000 + (this.tour.TotalAufstieg / 300) + (this.tour.TotalAbstieg / 600);
            int intPart = (int)Math.Floor(hours);
            int decPart = (int)((hours - intPart) * 60);
            // Minutes are truncated first, then rounded to 5. 58 becomes 60, which the next check
            // turns into the following full hour.
            decPart = (int)(Math.Round(decPart / 5.0, MidpointRounding.AwayFromZero) * 5);
            if (decPart >= 60)
            {
                intPart++;
                decPart = 0;
            }

            this.textBoxWanderzeit.Text = intPart + ":" + decPart.ToString("00");
        }

        /// <summary>
        /// Rundet auf Schritte von 1, 2, 5.
        /// </summary>
        ///
        /// <param name="val">        Rohwert.
        /// </param>
        /// <param name="rounding">   (Optional) Art des Runden.
        /// </param>
        ///
        /// <returns>Rundungsergebnis.
        /// </returns>
        public static double Make125(double val, Rounding rounding = Rounding.NEAR)
        {
            // Zwischen 0 und 1
            if (Math.Abs(val - 0) < WGS84Coordinate.EPSILON)
            {
                // A zero input would make Log10 return negative infinity.
                return 0;
            }

            int sign = Math.Sign(val);
            val = Math.Abs(val);
            // Floor rounds down, also below 1. For 112.5, Log10 is 2.05, so exp is 2 and the
            // mantissa is 1.125; for 0.2 exp is -1 and the mantissa 2.
            int exp = (int)Math.Floor(Math.Log10(val));
            double tenpow = Math.Pow(10, exp);
            val /= tenpow;

            if (rounding == Rounding.NEAR)
            {
                if (val < 1.5)
                {
                    val = 1;
                }
                else if (val < 3.5)
                {
                    val = 2;
                }
                else if (val < 7.5)
                {
                    val = 5;
                }
                else
                {
                    val = 10;
                }
            }
            else if (rounding == Rounding.DOWN)
            {
                if (val < 2)
                {
                    val = 1;
                }
                else if (val < 5)
                {
                    val = 2;
                }
                else
                {
                    val = 5;
                }
            }
            else
            {
                if (val > 5)
                {
                    val = 10;
                }
                else if (val > 2)
                {
                    val = 5;
                }
                else
                {
                    val = 2;
                }
            }

            // The sign taken above is restored, so negative inputs mirror the positive result.
            val = val * tenpow * sign;
            return val;
        }

        /// <summary>
        /// Fügt einen Punkt hinzu.
        /// </summary>
        ///
        /// <param name="ele">Höhe.
        /// </param>
        /// <param name="wp">        Wegpunkt.
        /// </param>
        private void AddPoint(double ele, Waypoint wp)
        {
            // 1m Genauigkeit reicht
            double d = Math.Round(this.dist) / 1000;

            // Punkt hinzufügen
            var points = this.elevationChart.Series[0].Points;
            points.AddXY(d, ele);

            // Anzeige stellenweise hinzufügen
            if (wp != null)
            {
                // Mindestabstand
                double minDist = this.tour.TourDistance / (this.Width / 50.0);
                // Labels are spaced at least one (Width / 50)-th of the tour distance apart,
                // roughly one per 50 px of form width. The last waypoint is always labelled.
                if (this.dist - this.lastAnnotationDist > minDist || this.wpIndex == this.waypoints.Count - 1)
                {
                    this.lastAnnotationDist = this.dist;
                    string description = wp.Description;
                    if (description.Length > 30)
                    {
                        // The name is cut to 28 characters plus an ellipsis.
                        description = description.Substring(0, 28) + "…";
                    }

                    // Höhe in Beschreibung verwenden
                    description = description + "\n" + wp.Elevation.ToString("f0") + "m";

                    // The label anchors to the point just added.
                    int index = points.Count - 1;
                    this.AddAnnotation(description, index);
                }
            }
        }

        /// <summary>
        /// Fügt einen Kommentar in den Chart ein.
        /// </summary>
        ///
        /// <param name="description">Beschreibungstext.
        /// </param>
        /// <param name="index">Index des Punkte.
        /// </param>
        private void AddAnnotation(string description, int index)
        {
            var points = this.elevationChart.Series[0].Points;
            // Text plus point index keeps the names of identical labels on different points
            // distinct.
            CalloutAnnotation an = new CalloutAnnotation()
            {
                Name = description + index,
                Text = description,
                AnchorDataPoint = points[index],
                X = double.NaN,
                Y = double.NaN,
                AllowSelecting = true,
                AllowMoving = true,
                ForeColor = Color.DarkRed,
                BackColor = Color.FromArgb(128, 240, 240, 240),
                LineColor = Color.FromArgb(128, 128, 128, 128),
                CalloutStyle = CalloutStyle.RoundedRectangle,
                AnchorOffsetY = 5,
                AnchorAlignment = ContentAlignment.BottomCenter,
            };
            this.elevationChart.Annotations.Add(an);
        }

        // Zeichnet einen Druckvermerk unten links in das Diagramm
        protected void Chart_PostPaint(object sender, ChartPaintEventArgs e)
        {
            // Check if the event is being fired by chart or
            // if the event is being fired from a chart element like the title or legend
            if (e.ChartElement is Chart)
            {
                string str = "Printed: " + DateTime.Now.ToString("MMM d, yyyy @ h:mm tt");
                str += " -- Copyright © Max Muster";
                Graphics gr = e.ChartGraphics.Graphics;
                Font fnt = SystemFonts.CaptionFont;
                Brush brsh = Brushes.Black;
                int strHeight = (int)(gr.MeasureString(str, fnt).Height);
                int bLeft = 5;
                int bBottom = e.Chart.Height;
                bBottom = bBottom - strHeight - 5;
                // Text um -45° gedreht zeichnen
                gr.RotateTransform(-45);
                gr.DrawString(str, fnt, brsh, bLeft, bBottom);
                fnt.Dispose();
                // Always reset the tranforms after your done so when the chart
                // is refreshed it shells not try to tranform something that
                // has already been transform causing it to squeeze off the image!
                gr.ResetTransform();
            }
        }

        private void druckenMenuItem_Click(object sender, EventArgs e)
        {
            // true shows the print dialog before printing.
            this.elevationChart.Printing.Print(true);
        }

        private void ElevationForm_ClientSizeChanged(object sender, EventArgs e)
        {
            // The chart is rebuilt only when its size changes by more than 50 px, because label
            // spacing depends on the width.
            if (Math.Abs(this.lastUpdateSize.Width - this.elevationChart.Width) > 50 ||
                Math.Abs(this.lastUpdateSize.Height - this.elevationChart.Height) > 50)
            {
                this.UpdateSeries();
                this.Invalidate();
            }
        }

        private void schliessenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ElevationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The form name is the key under which position is stored and restored.
            FormHelper.SaveFormPosition(this, nameof(ElevationForm));
        }

        private void ElevationForm_Load(object sender, EventArgs e)
        {
            FormHelper.RestoreFormPosition(this, nameof(ElevationForm));
        }

        #endregion
    }
}
