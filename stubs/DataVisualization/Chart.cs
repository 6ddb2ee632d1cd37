// Plain stand-in for System.Windows.Forms.DataVisualization.Charting, a chart renderer that Mono
// ships only as an unimplemented shell and no package registry serves: the members ElevationForm
// uses. It draws the first series as an area over its chart area's axes, the callout annotations
// at their points, and prints the same picture through a PrintDocument.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line, Area }
    public enum ChartColorPalette { None }
    public enum CalloutStyle { SimpleLine, Rectangle, RoundedRectangle }

    public class Axis
    {
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public double Interval { get; set; }
        public string Title { get; set; } = "";
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public Color BackColor { get; set; } = Color.White;
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
    }

    public class DataPoint
    {
        public DataPoint(double x, double y)
        {
            XValue = x;
            YValues = new[] { y };
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        public int AddXY(double x, double y)
        {
            Add(new DataPoint(x, y));
            return Count - 1;
        }
    }

    public class Series
    {
        public string Name { get; set; }
        public string ChartArea { get; set; }
        public SeriesChartType ChartType { get; set; }
        public Color Color { get; set; } = Color.SteelBlue;
        /// <summary>
        /// This stub never shows a series tooltip; the library's chart shows it while the mouse is
        /// over a point of that series.
        /// </summary>
        public string ToolTip { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public abstract class Annotation
    {
        public string Name { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public bool AllowSelecting { get; set; }
        public bool AllowMoving { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.White;
        public Color LineColor { get; set; } = Color.Black;
        public DataPoint AnchorDataPoint { get; set; }
        public double AnchorOffsetY { get; set; }
        public ContentAlignment AnchorAlignment { get; set; }
    }

    public class CalloutAnnotation : Annotation
    {
        public string Text { get; set; }
        public CalloutStyle CalloutStyle { get; set; }
    }

    public class ChartGraphics
    {
        public Graphics Graphics { get; internal set; }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        public object ChartElement { get; internal set; }
        public ChartGraphics ChartGraphics { get; internal set; }
        public Chart Chart { get; internal set; }
    }

    /// <summary>Prints the chart, after the print dialog when asked.</summary>
    public class PrintingManager
    {
        private readonly Chart chart;

        internal PrintingManager(Chart chart)
        {
            this.chart = chart;
        }

        public void Print(bool showPrintDialog)
        {
            using (PrintDocument document = new PrintDocument())
            {
                document.PrintPage += (sender, e) => chart.Render(e.Graphics, new Rectangle(e.MarginBounds.Location, e.MarginBounds.Size));
                if (showPrintDialog)
                {
                    using (PrintDialog dialog = new PrintDialog { Document = document })
                    {
                        if (dialog.ShowDialog(chart) != DialogResult.OK)
                            return;
                    }
                }
                document.Print();
            }
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            DoubleBuffered = true;
            Printing = new PrintingManager(this);
        }

        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        public List<Series> Series { get; } = new List<Series>();
        public List<Annotation> Annotations { get; } = new List<Annotation>();
        public ChartColorPalette Palette { get; set; }
        public PrintingManager Printing { get; }

        public event EventHandler<ChartPaintEventArgs> PostPaint;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Render(e.Graphics, ClientRectangle);
            // PostPaint fires once per paint here, with the chart itself as ChartElement; the
            // library raises it for each chart element it paints.
            PostPaint?.Invoke(this, new ChartPaintEventArgs { ChartElement = this, Chart = this, ChartGraphics = new ChartGraphics { Graphics = e.Graphics } });
        }

        private static double Bound(double value, Func<double> fallback) => double.IsNaN(value) ? fallback() : value;

        /// <summary>Draws the chart into the bounds.</summary>
        internal void Render(Graphics g, Rectangle bounds)
        {
            // Only the first chart area and the first series are drawn, always as a filled area
            // with a dark green line whatever ChartType and Palette say; the library draws every
            // series in its own chart type.
            if (ChartAreas.Count == 0 || Series.Count == 0)
                return;
            ChartArea area = ChartAreas[0];
            DataPointCollection points = Series[0].Points;
            Rectangle plot = Rectangle.FromLTRB(bounds.Left + 60, bounds.Top + 10, bounds.Right - 15, bounds.Bottom - 40);
            using (Brush back = new SolidBrush(area.BackColor))
                g.FillRectangle(back, plot);
            double minX = Bound(area.AxisX.Minimum, () => points.Count > 0 ? points.Min(p => p.XValue) : 0);
            double maxX = Bound(area.AxisX.Maximum, () => points.Count > 0 ? points.Max(p => p.XValue) : 1);
            double minY = Bound(area.AxisY.Minimum, () => points.Count > 0 ? points.Min(p => p.YValues[0]) : 0);
            double maxY = Bound(area.AxisY.Maximum, () => points.Count > 0 ? points.Max(p => p.YValues[0]) : 1);
            Func<double, float> px = x => plot.Left + (float)((x - minX) / Math.Max(1e-9, maxX - minX) * plot.Width);
            Func<double, float> py = y => plot.Bottom - (float)((y - minY) / Math.Max(1e-9, maxY - minY) * plot.Height);

            if (points.Count > 1)
            {
                PointF[] line = points.Select(p => new PointF(px(p.XValue), py(p.YValues[0]))).ToArray();
                using (Brush fill = new SolidBrush(Series[0].Color))
                    g.FillPolygon(fill, line.Concat(new[] { new PointF(line.Last().X, plot.Bottom), new PointF(line[0].X, plot.Bottom) }).ToArray());
                g.DrawLines(Pens.DarkGreen, line);
            }
            g.DrawRectangle(Pens.Black, plot);
            using (Font font = new Font(FontFamily.GenericSansSerif, 8))
            {
                // With an Interval of 0 this stub draws no axis labels, while the library's axis
                // then picks an interval on its own.
                for (int i = 0; area.AxisX.Interval > 0 && minX + i * area.AxisX.Interval <= maxX && i < 100; i++)
                    g.DrawString((minX + i * area.AxisX.Interval).ToString("0.###"), font, Brushes.Black, px(minX + i * area.AxisX.Interval) - 8, plot.Bottom + 2);
                for (int i = 0; area.AxisY.Interval > 0 && minY + i * area.AxisY.Interval <= maxY && i < 100; i++)
                    g.DrawString((minY + i * area.AxisY.Interval).ToString("0"), font, Brushes.Black, bounds.Left + 5, py(minY + i * area.AxisY.Interval) - 6);
                g.DrawString(area.AxisX.Title, font, Brushes.Black, plot.Left + plot.Width / 2 - 30, plot.Bottom + 18);
                g.DrawString(area.AxisY.Title, font, Brushes.Black, bounds.Left + 2, plot.Top - 10);
                // Only callouts anchored to a data point are drawn, always as a plain box whatever
                // CalloutStyle says; X, Y, AnchorAlignment and the selecting and moving flags are
                // ignored here, unlike the library, which honours them.
                foreach (CalloutAnnotation callout in Annotations.OfType<CalloutAnnotation>().Where(a => a.AnchorDataPoint != null))
                {
                    PointF anchor = new PointF(px(callout.AnchorDataPoint.XValue), py(callout.AnchorDataPoint.YValues[0]));
                    SizeF size = g.MeasureString(callout.Text, font);
                    RectangleF box = new RectangleF(anchor.X - size.Width / 2, anchor.Y - size.Height - 10 - (float)callout.AnchorOffsetY, size.Width, size.Height);
                    using (Brush fill = new SolidBrush(callout.BackColor))
                    using (Pen pen = new Pen(callout.LineColor))
                    using (Brush text = new SolidBrush(callout.ForeColor))
                    {
                        g.FillRectangle(fill, box);
                        g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
                        g.DrawLine(pen, anchor.X, anchor.Y, anchor.X, box.Bottom);
                        g.DrawString(callout.Text, font, text, box.Location);
                    }
                }
            }
        }
    }
}
