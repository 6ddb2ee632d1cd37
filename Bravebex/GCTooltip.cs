/*
 * Draws a marker's tooltip either as plain text in a rounded box joined to the anchor by a line,
 * or, for text starting with "<html>", through HtmlRenderer. The HTML version uses a box of
 * TooltipWidth by TooltipHeight that MoveGraphicsOrigin keeps inside the clip bounds. Nothing is
 * drawn while Shift is held, and any exception from rendering goes to the generic exception
 * handler. When stylesheets load asynchronously, a one-shot DownloadComplete handler invalidates
 * the map control so the tooltip is painted again.
 */
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.ToolTips;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Html;
using System.Windows.Forms;
using UserFriendlyExceptionHandling;

namespace Bravebex {
    public class GCTooltip : GMapRoundedToolTip {
        private readonly GMapMarker marker;
        protected int tooltipWidth = 300, tooltipHeight = 150;

        public GCTooltip(GMapMarker marker) : base(marker) {
            this.marker = marker;
            Radius = 6;
        }

        public int TooltipWidth { get => tooltipWidth; set => tooltipWidth = value; }
        public int TooltipHeight { get => tooltipHeight; set => tooltipHeight = value; }

        public override void OnRender(Graphics g) {
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) return; // dann bei Route alle anzeigen

            try {
                string txt = marker.ToolTipText;
                if (!String.IsNullOrEmpty(txt)) {
                    if (!txt.StartsWith("<html>")) {
                        // Der Code ist an die Routinen aus GMap.NET.WindowsForms.ToolTips.GMapRoundedToolTip angelehnt

                        Size stringSize = g.MeasureString(marker.ToolTipText, Font).ToSize();
                        // The box's bottom-left sits at the anchor, raised by the text height and
                        // widened by the padding on both sides.
                        Rectangle area = new Rectangle(
                           marker.ToolTipPosition.X,
                           marker.ToolTipPosition.Y - stringSize.Height,
                           stringSize.Width + TextPadding.Width * 2,
                           stringSize.Height + TextPadding.Height);
                        area.Offset(Offset.X / 4, Offset.Y / 4);

                        // The corner radius is capped at half the box height minus one; for
                        // example, Radius 6 on a 10-pixel box gives 4.
                        int min = (int)Math.Min(Radius, area.Height / 2 - 1);

                        g.DrawLine(Stroke, marker.ToolTipPosition.X, marker.ToolTipPosition.Y, area.X + min / 2, area.Y + area.Height - min / 2);
                        DrawRoundRectangle(g, Stroke, area.X, area.Y, area.Width, area.Height, min);

                        if (Format.Alignment == StringAlignment.Near) {
                            area.Offset(TextPadding.Width, 0);
                        }
                        g.DrawString(marker.ToolTipText, Font, Brushes.Navy, area, Format);
                    } else {
                        // Centres the HTML box horizontally on the anchor. The transform saved
                        // here is restored and disposed after rendering.
                        int xPos = marker.ToolTipPosition.X - TooltipWidth / 2;
                        int yPos = marker.ToolTipPosition.Y;
                        Matrix trans = MoveGraphicsOrigin(g, xPos, yPos, TooltipWidth, TooltipHeight);
                        RectangleF size = new RectangleF(0, 0, TooltipWidth, TooltipHeight);
                        if (!CssValue.SynchronousDownload && !CssValue.OfflineMode) {
                            // The handler removes itself on the first download, so each render
                            // that subscribes again gets one repaint; it is subscribed once.
                            CssValue.DownloadComplete -= CssValue_DownloadComplete;
                            CssValue.DownloadComplete += CssValue_DownloadComplete;
                        }
                        try {
                            size = HtmlRenderer.Render(g, txt, size, false);
                            // Stores the rendered height so the next render clamps the real box
                            // size; a failed render is ignored and leaves the height unchanged.
                            TooltipHeight = (int)size.Height;
                        } catch {
                        }
                        g.Transform = trans;
                        trans.Dispose();
                    }
                }
            } catch (Exception ex) {
                UnhandledExceptionManager.GenericExceptionHandler(ex);
            }
        }


        /// <summary>
        /// Clamps the origin with a 2-pixel margin, checking the right edge before the left, so the
        /// left edge wins for boxes wider than the clip; vertically only the bottom is clamped.
        /// Example: clip 0–800, x 600, width 300 gives x 498. Returns the earlier transform for the
        /// caller to restore.
        /// </summary>
        public static Matrix MoveGraphicsOrigin(Graphics g, int xPos, int yPos, int width, int height) {
            Matrix trans = g.Transform;
            // Sicherstellen, dass der Tooltip nicht aus dem sichtbaren Bereich herausragt.
            if (xPos + width + 2 > g.ClipBounds.X + g.ClipBounds.Width) {
                xPos = ((int)(g.ClipBounds.X + g.ClipBounds.Width)) - width - 2;
            }
            if (xPos - 2 < g.ClipBounds.X) {
                xPos = (int)(g.ClipBounds.X + 2);
            }
            if (yPos + height + 2 > g.ClipBounds.Y + g.ClipBounds.Height) {
                yPos = ((int)(g.ClipBounds.Y + g.ClipBounds.Height)) - height - 2;
            }
            g.TranslateTransform(xPos, yPos);
            return trans;
        }

        /// <summary>
        /// Asks the marker's map control to repaint once the download finishes.
        /// </summary>
        private void CssValue_DownloadComplete(object sender, EventArgs e) {
            CssValue.DownloadComplete -= CssValue_DownloadComplete;
            if (null != marker) {
                marker.Overlay.Control.Invalidate();
            }
        }

    }
}
