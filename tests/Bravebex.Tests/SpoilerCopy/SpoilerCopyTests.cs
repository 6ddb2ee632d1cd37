/*
 * Runs SpoilerCopy directly on a GPX file of three caches and a folder of blank JPEGs named after
 * cache codes. It then checks the output tree, the GPS tags and size written into the copies, the
 * HTML pages and the counters. Output goes to a StringWriter. One test drives SpoilerCopyUIForm
 * instead and checks that a missing GPX file is reported and nothing is created.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bravebex.Tests.GPXLib;
using ch.taldevik.geo.SpoilerCopyUI;
using GarminSpoilerCopy;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Xunit;

namespace Bravebex.Tests.SpoilerCopyTests
{
    public class SpoilerCopyTests
    {
        /// <summary>GC1AB (two images) and GC1AB2 (one image) in different cells, GC3 without images.</summary>
        private static (string gpx, string images, string output) Setup(TempFiles tmp, double lat = 47.3, double lon = 8.2)
        {
            // lat and lon move only GC1AB. With the defaults it falls in cell 47_8 and GC1AB2 in
            // 46_7, the integer parts of their coordinates.
            string gpx = tmp.Write("caches.gpx", GpxSamples.Header
                + GpxSamples.Wpt("GC1AB", lat, lon, "Traditional Cache")
                + GpxSamples.Wpt("GC1AB2", 46.9, 7.4, "Multi-cache")
                + GpxSamples.Wpt("GC3", 46.5, 7.5, "Traditional Cache")
                + GpxSamples.Footer);
            string images = Path.Combine(tmp.Dir, "bilder");
            System.IO.Directory.CreateDirectory(images);
            // GC1AB_1.jpg and "GC1AB 2.jpg" both belong to GC1AB. The expected results show that
            // GC1AB2_1.jpg is matched only to GC1AB2, although it shares the prefix.
            foreach (string name in new[] { "GC1AB_1.jpg", "GC1AB 2.jpg", "GC1AB2_1.jpg" })
            {
                using (var bitmap = new Bitmap(200, 100))
                    bitmap.Save(Path.Combine(images, name), ImageFormat.Jpeg);
            }
            return (gpx, images, Path.Combine(tmp.Dir, "out"));
        }

        private static double[] GpsOf(string path)
        {
            var location = ImageMetadataReader.ReadMetadata(path).OfType<GpsDirectory>().Single().GetGeoLocation();
            return new[] { location.Latitude, location.Longitude };
        }

        private static string[] FilesBelow(string dir)
        {
            // Returns paths relative to dir with forward slashes, sorted, so the expected arrays
            // hold on either path separator.
            return System.IO.Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(dir.Length + 1).Replace('\\', '/')).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void Locus_CopiesGeotaggedResizedSpoilersPerCell_WithHtml()
        {
            using (var tmp = new TempFiles())
            {
                var (gpx, images, output) = Setup(tmp);
                var copy = new SpoilerCopy { generateHTML = true, resizeWidth = 50, resizeHeight = 50, quality = 80, textWriter = new StringWriter() };

                Assert.Equal(0, copy.Main(new[] { gpx, images, output }));

                Assert.Equal(new[] { "46_7/GC1AB2.html", "46_7/GC1AB2_1.jpg", "47_8/GC1AB 2.jpg", "47_8/GC1AB.html", "47_8/GC1AB_1.jpg" }, FilesBelow(output));
                // Rounded to four places because the values are read back from EXIF rationals and
                // need not equal the input exactly.
                Assert.Equal(new[] { 47.3, 8.2 }, GpsOf(Path.Combine(output, "47_8", "GC1AB_1.jpg")).Select(d => System.Math.Round(d, 4)));
                Assert.Equal(new[] { 46.9, 7.4 }, GpsOf(Path.Combine(output, "46_7", "GC1AB2_1.jpg")).Select(d => System.Math.Round(d, 4)));
                // A 200 by 100 source with resizeWidth and resizeHeight of 50 comes out 50 pixels
                // wide.
                using (var image = Image.FromFile(Path.Combine(output, "47_8", "GC1AB_1.jpg")))
                    Assert.Equal(50, image.Width);
                Assert.Contains("GC1AB_1.jpg", File.ReadAllText(Path.Combine(output, "47_8", "GC1AB.html")));
                // Three caches, two of them with images, and three images in all.
                Assert.Equal((3, 2, 3), (copy.anzahlCaches, copy.anzahlCachesMitBild, copy.anzahlSpoiler));
            }
        }

        [Fact]
        public void Garmin_LastCharacter_SecondLastCharacter_CacheCode()
        {
            using (var tmp = new TempFiles())
            {
                var (gpx, images, output) = Setup(tmp);
                var copy = new SpoilerCopy { outputType = OUTPUT_TYPE.GARMIN, parallel = false, textWriter = new StringWriter() };

                copy.Main(new[] { gpx, images, output });

                // Folders are the code's last character, then its second-last character, then the
                // code itself: GC1AB gives B/A/GC1AB and GC1AB2 gives 2/B/GC1AB2.
                Assert.Equal(new[] { "2/B/GC1AB2/GC1AB2_1.jpg", "B/A/GC1AB/GC1AB 2.jpg", "B/A/GC1AB/GC1AB_1.jpg" }, FilesBelow(output));
            }
        }

        [Theory]
        [InlineData(false, 47.3, 8.2, "47_8_SW")]
        [InlineData(true, 47.3, 8.2, "47_8_")]
        [InlineData(false, -33.8, -70.8, "-33_-70_SW")]
        public void Locus_SplitsACellThatHoldsMoreThanTheMaximum(bool random, double lat, double lon, string folder)
        {
            using (var tmp = new TempFiles())
            {
                var (gpx, images, output) = Setup(tmp, lat, lon);
                // A maxProOrdner of 1 is less than GC1AB's two images, so its cell has to be
                // split.
                var copy = new SpoilerCopy { maxProOrdner = 1, randomDistribution = random, textWriter = new StringWriter() };

                copy.Main(new[] { gpx, images, output });

                // Cell folders start with the truncated coordinates, so -33.8 and -70.8 give
                // -33_-70. Exactly one such folder is expected, and its name must start with the
                // given prefix: with SW for the ordered split, and only the cell and underscore
                // for the random one.
                string[] cellFolders = System.IO.Directory.GetDirectories(output).Select(Path.GetFileName).Where(d => d.StartsWith((int)lat + "_" + (int)lon)).ToArray();
                Assert.StartsWith(folder, Assert.Single(cellFolders));
            }
        }

        [Fact]
        public void Window_ReportsAMissingGpxFile_AndCopiesNothing()
        {
            using (var tmp = new TempFiles())
            using (var form = new SpoilerCopyUIForm())
            {
                var (gpx, images, output) = Setup(tmp);
                // The form is shown because PerformClick raises Click only on a control that can
                // be selected, which requires it to be visible.
                form.Show();
                form.Controls.Find("textBoxGpx", true)[0].Text = gpx + ".fehlt";
                form.Controls.Find("textBoxBilder", true)[0].Text = images;
                form.Controls.Find("textBoxAusgabe", true)[0].Text = output;

                ((Button)form.Controls.Find("buttonStart", true)[0]).PerformClick();

                // Checked right after the click, so the report and the refusal to copy must both
                // happen within the click.
                Assert.Contains("existiert nicht", form.Controls.Find("textBoxLog", true)[0].Text);
                Assert.False(System.IO.Directory.Exists(output));
            }
        }
    }
}
