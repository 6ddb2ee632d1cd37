using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Bravebex.Tests.GPXLib;
using GarminSpoilerCopy;
using SpoilerDownloaderUI;
using Xunit;

namespace Bravebex.Tests.SpoilerCopyTests
{
    public class SpoilerDownloaderTests
    {
        /// <summary>Serves a JPEG for every path under /img/ and 404 for any other, on 127.0.0.1.</summary>
        private static HttpListener ServeImages(out string baseUrl)
        {
            // Finds a free port by binding to port 0 and releasing it before HttpListener takes
            // that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // The serving thread ends when GetContext throws after the listener is closed, as when
            // the caller's using block disposes it. IsBackground keeps the thread from holding the
            // test process open.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    if (context.Request.Url.AbsolutePath.StartsWith("/img/"))
                    {
                        using (var bitmap = new Bitmap(40, 30))
                            bitmap.Save(context.Response.OutputStream, ImageFormat.Jpeg);
                    }
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static string[] Run(string gpx, string folder)
        {
            using (var form = new SpoilerDownloaderForm())
            {
                form.Show();
                form.Controls.Find("textBoxGpx", true)[0].Text = gpx;
                form.Controls.Find("textBoxZiel", true)[0].Text = folder;
                ((Button)form.Controls.Find("buttonStart", true)[0]).PerformClick();
                // The bar must already be at 100 right after the click, so the whole download has
                // to run within the click.
                Assert.Equal(100, ((ProgressBar)form.Controls.Find("progressBar", true)[0]).Value);
                return form.Controls.Find("textBoxLog", true)[0].Text.Split('\n');
            }
        }

        [Fact]
        public void DownloadsTheLinkedImages_ForTheSpoilerCopy()
        {
            using (var tmp = new TempFiles())
            using (var webServices = new WebServicesStandIn())
            {
                // Url has no trailing slash, hence the added one.
                string url = webServices.Url + "/";
                string gpx = tmp.Write("caches.gpx", GpxSamples.Header
                    + GpxSamples.Wpt("GC1AB", 47.3, 8.2, "Traditional Cache", longDesc: "<p>Spoiler:</p><img src=\"" + url + "img/a.jpg\"><a href='" + url + "img/b.jpeg'>b</a>")
                    + GpxSamples.Wpt("GC2", 47.4, 8.3, "Multi-cache", longDesc: "<img src=\"" + url + "img/c.jpg\" />")
                    + GpxSamples.Wpt("PK2", 47.41, 8.3, "Parking Area", parent: "GC2")
                    + GpxSamples.Footer);
                string folder = Path.Combine(tmp.Dir, "bilder");

                Run(gpx, folder);

                // Files are named code_index with the extension taken from the URL: a.jpg and
                // b.jpeg give GC1AB_1.jpg and GC1AB_2.jpeg, and c.jpg gives GC2_1.jpg.
                Assert.Equal(new[] { "GC1AB_1.jpg", "GC1AB_2.jpeg", "GC2_1.jpg" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
                var copy = new SpoilerCopy { textWriter = new StringWriter() };
                copy.Main(new[] { gpx, folder, Path.Combine(tmp.Dir, "out") });
                // SpoilerCopy counts all three, so the saved names fit what it reads.
                Assert.Equal(3, copy.anzahlSpoiler);
            }
        }

        [Fact]
        public void ALinkThatFails_IsLogged_AndTheNextIsLoaded()
        {
            using (var tmp = new TempFiles())
            using (ServeImages(out string url))
            {
                string gpx = tmp.Write("caches.gpx", GpxSamples.Header
                    + GpxSamples.Wpt("GC1AB", 47.3, 8.2, "Traditional Cache", longDesc: "<img src=\"" + url + "fehlt.jpg\"><img src=\"" + url + "img/b.jpg\">")
                    + GpxSamples.Footer);
                string folder = Path.Combine(tmp.Dir, "bilder");

                string[] log = Run(gpx, folder);

                Assert.Contains(log, line => line.StartsWith("***") && line.Contains("fehlt.jpg"));
                // The second link keeps index 2 although the first one failed, so numbering
                // follows a link's position, not the count of saved files.
                Assert.Equal(new[] { "GC1AB_2.jpg" }, Directory.GetFiles(folder).Select(Path.GetFileName));
            }
        }
    }
}
