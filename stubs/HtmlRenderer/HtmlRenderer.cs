// Plain stand-in for the HTML renderer (System.Drawing.Html), a renderer that no package
// registry serves here: it draws the text of the HTML on a white box, with a line break where
// the markup breaks a line, and drops every other tag. No style sheets are downloaded.
using System.Net;
using System.Text.RegularExpressions;

namespace System.Drawing.Html
{
    public static class HtmlRenderer
    {
        private static readonly Regex LineBreak = new Regex(@"<\s*br\s*/?>|</\s*(p|div|tr|li|h[1-6]|table)\s*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");
        private static readonly Font Font = new Font("Arial", 8);

        /// <summary>
        /// Draws the text of the HTML into the area's width.
        /// </summary>
        /// <returns>the area used: the given width, the height of the text</returns>
        public static RectangleF Render(Graphics g, string html, RectangleF area, bool clip)
        {
            string text = WebUtility.HtmlDecode(Tag.Replace(LineBreak.Replace(html, "\n"), "")).Trim();
            SizeF size = g.MeasureString(text, Font, (int)area.Width);
            RectangleF used = new RectangleF(area.X, area.Y, area.Width, (float)Math.Ceiling(size.Height) + 4);
            g.FillRectangle(Brushes.White, used);
            g.DrawRectangle(Pens.Gray, used.X, used.Y, used.Width, used.Height);
            g.DrawString(text, Font, Brushes.Black, new RectangleF(used.X + 2, used.Y + 2, used.Width - 4, used.Height - 4));
            return used;
        }
    }

    /// <summary>
    /// The renderer's style sheet settings; this stand-in downloads nothing.
    /// </summary>
    public static class CssValue
    {
        public static bool SynchronousDownload { get; set; }
        public static bool OfflineMode { get; set; } = true;

        public static event EventHandler DownloadComplete;
    }
}
