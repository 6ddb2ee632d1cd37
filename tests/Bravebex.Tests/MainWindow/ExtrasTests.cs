/*
 * Tests for the Extras menu of the main form. Most tests open a GPX file of six caches through
 * OpenFromOtherInstance and then check what a menu command does: the info window's figures and
 * clipboard copy, the cache densities and their overlay, the distance circles and the options
 * dialog. The last two tests call the number edit box and the image combo box directly, without a
 * form. Protected handlers are reached through reflection. The options test removes the profile
 * entries it writes, so that later tests start with the defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Bravebex.Tests.GPXLib;
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.WindowsForms;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class ExtrasTests
    {
        /// <summary>A 0.01° square of four caches, a fifth in its middle and a sixth far away.</summary>
        private static string Caches(TempFiles tmp)
        {
            // The returned path has "||||" appended so that it can be passed straight to
            // OpenFromOtherInstance, which takes a path followed by two more fields separated by
            // "||". GC1 to GC4 span 47.00–47.01 by 8.00–8.01, GC5 is their middle, and GC6 at
            // 47.2/8.3 stretches the bounding box.
            return tmp.Write("dichte.gpx", GpxSamples.Header
                + GpxSamples.Wpt("GC1", 47.00, 8.00, "Traditional Cache") + GpxSamples.Wpt("GC2", 47.01, 8.00, "Traditional Cache")
                + GpxSamples.Wpt("GC3", 47.00, 8.01, "Traditional Cache") + GpxSamples.Wpt("GC4", 47.01, 8.01, "Traditional Cache")
                + GpxSamples.Wpt("GC5", 47.005, 8.005, "Multi-cache") + GpxSamples.Wpt("GC6", 47.2, 8.3, "Traditional Cache")
                + GpxSamples.Footer) + "||||";
        }

        /// <summary>
        /// Fires a single left click at the map's local pixel (x, y) as if the user had clicked
        /// there.
        /// </summary>
        private static void Click(GMapControl map, int x, int y)
        {
            // OnMouseClick is protected on Control, so it is looked up on that type through
            // reflection and invoked on the map.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(map, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void InfoWindow_ShowsCountsCornersMidpointCentroidAndDensities_AndCopies()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                // The form must be shown before loading, because the tests read markers, overlays
                // and dialogs that belong to a visible form.
                form.OpenFromOtherInstance(Caches(tmp));
                Ui.ClickMenu(form, "extrasMenuItem", "infoFensterMenuItem");
                // Single also fails the test if the command opened no info window or opened two of
                // them.
                Form info = Application.OpenForms.Cast<Form>().Single(f => f is Bravebex.Dialogs.InfoForm);

                // All six waypoints count, the far-away GC6 included.
                Assert.Equal("6", Ui.Control<TextBox>(info, "textBoxAnazhlWegpunkte").Text);
                Assert.Equal(new WGS84Coordinate(47, 8).ToGCString(), Ui.Control<TextBox>(info, "textBoxSoutWestBorder").Text);
                // GC6 alone sets the north-east corner. GC1 sets the south-west corner at 47/8
                // above.
                Assert.Equal(new WGS84Coordinate(47.2, 8.3).ToGCString(), Ui.Control<TextBox>(info, "textBoxNorthEastBorder").Text);
                // The midpoint is the centre of the bounding box: (47 + 47.2) / 2 = 47.1 and (8 +
                // 8.3) / 2 = 8.15.
                Assert.Equal(new WGS84Coordinate(47.1, 8.15).ToGCString(), Ui.Control<TextBox>(info, "textBoxMittelpunkt").Text);
                // The centroid is the plain mean of all six positions. Latitude: (2·47 + 2·47.01 +
                // 47.005 + 47.2) / 6 = 282.225 / 6 = 47.0375. Longitude: (2·8 + 2·8.01 + 8.005 +
                // 8.3) / 6 = 48.325 / 6 ≈ 8.0541667.
                Assert.Equal(new WGS84Coordinate(47.0375, 8.0541667).ToGCString(), Ui.Control<TextBox>(info, "textBoxSchwerpunkt").Text);
                // The grid's empty row for new entries is not counted. What remains is one density
                // row, which matches the single level the densities test finds for these caches.
                Assert.Equal(1, Ui.Control<DataGridView>(info, "dataGridViewCacheDichte").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));

                Ui.Control<Button>(info, "buttonClipboardNE").PerformClick();
                Assert.Equal(new WGS84Coordinate(47.2, 8.3).ToGCString(), Clipboard.GetText());

                // Closing the window must also uncheck its menu item, so the menu's check mark
                // follows the window's state.
                info.Close();
                Assert.False(((ToolStripMenuItem)((ToolStripMenuItem)form.MainMenuStrip.Items["extrasMenuItem"]).DropDownItems["infoFensterMenuItem"]).Checked);
            }
        }

        [Fact]
        public void Densities_AreTheSmallestCirclesOfTheConfiguredNumbers_AndAreDrawn()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                form.OpenFromOtherInstance(Caches(tmp));
                Ui.ClickMenu(form, "extrasMenuItem", "dichteMenuItem");

                // Only the first level (5 caches) fits six caches: the square with its middle, radius half its diagonal.
                CacheDensity density = form.MaxCacheDensities.Single();
                Assert.Equal(5, density.Anzahl);
                Assert.Equal(47.005, density.Center.Lat, 4);
                Assert.Equal(8.005, density.Center.Lon, 4);
                // Half the square's diagonal, at 556 m north-south and 379 m east-west per half
                // side, comes to √(309136 + 143641) ≈ 673 m. The tolerance of 5 m absorbs the
                // distance formula's rounding.
                Assert.Equal(Math.Sqrt(556 * 556 + 379 * 379), density.Radius, 5.0);
                // The densities are drawn as a single marker on the overlay with the id "density",
                // and that overlay must be visible.
                GMapOverlay overlay = form.gMapControl.Overlays.Single(o => o.Id == "density");
                Assert.True(overlay.IsVisibile);
                Assert.IsType<DensityMarker>(overlay.Markers.Single());
            }
        }

        [Fact]
        public void DistanceCircles_AreCentredOnThePointPicked_AndScaleWithTheZoom()
        {
            using (var form = Ui.NewForm())
            {
                form.Show();
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // The menu command runs under a German culture, which uses a decimal comma. The
                // original culture is restored in finally even if the click throws, so later tests
                // do not inherit it.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try { Ui.ClickMenu(form, "extrasMenuItem", "distanzkreiseMenuItem"); }
                finally { Thread.CurrentThread.CurrentCulture = culture; }
                // The click comes after the menu command, so the circles are placed at the point
                // picked by the click.
                Click(form.gMapControl, 200, 150);

                var circles = form.gMapControl.Overlays.Single(o => o.Id == "DistCirclesMapOverlay");
                // The default rings, also under a comma culture.
                Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.5, 0.75 }, ((Bravebex.DistanceCircle.DistCircleMarker)circles.Markers[0]).Sizes);
                // Every circle marker must sit exactly at the position under the clicked pixel,
                // converted back with the same map.
                PointLatLng picked = form.gMapControl.FromLocalToLatLng(200, 150);
                Assert.All(circles.Markers, m => Assert.Equal(picked, m.Position));
                float pxPerKm = form.CalcPxResolution();
                form.gMapControl.Zoom += 1;
                // One zoom step doubles the Mercator pixel scale, so the pixels per kilometre must
                // double too, to three decimals.
                Assert.Equal(2 * pxPerKm, form.CalcPxResolution(), 3);
            }
        }

        [Fact]
        public void ToolsOptions_KeepWhatIsSet_AndAChangedDensityLevelChangesTheDensities()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                form.OpenFromOtherInstance(Caches(tmp));
                try
                {
                    Ui.AnsweringDialogs(() => Ui.ClickMenu(form, "extrasMenuItem", "optionenMenuItem"), dialog =>
                    {
                        // Density level 1 is set from 5 caches down to 2, and splitting by
                        // countries is switched on. OK then saves both.
                        Ui.Control<Bravebex.UserControls.TNumEditBox>(dialog, "tNumEditBoxDensity1").IntValue = 2;
                        Ui.Control<CheckBox>(dialog, "checkBoxSplitCountries").Checked = true;
                        Ui.Control<Button>(dialog, "buttonOK").PerformClick();
                    });

                    // With a level of 2, the tightest pair is GC5 and a corner, which are half a
                    // diagonal (≈ 673 m) apart. Their circle therefore has half that radius, ≈ 336
                    // m, which is smaller than the 379 m of two corners 758 m apart.
                    Assert.Equal(2, form.MaxCacheDensities.Single().Anzahl);
                    Assert.Equal(0.5 * Math.Sqrt(556 * 556 + 379 * 379), form.MaxCacheDensities.Single().Radius, 5.0);
                    // A freshly built dialog must read back both values, which shows that they
                    // reached the profile and not only the open form.
                    using (var again = new Bravebex.Dialogs.ToolsConfigForm())
                    {
                        Assert.Equal(2, Ui.Control<Bravebex.UserControls.TNumEditBox>(again, "tNumEditBoxDensity1").IntValue);
                        Assert.True(Ui.Control<CheckBox>(again, "checkBoxSplitCountries").Checked);
                    }
                }
                finally
                {
                    // The two profile entries are removed even when an assertion fails. Otherwise
                    // the changed density level and country split would carry over to other tests.
                    AMS.Profile.FormHelper.GetProfile().RemoveEntry("Density", "Number1");
                    AMS.Profile.FormHelper.GetProfile().RemoveEntry("Tools", "SplitCountries");
                }
            }
        }

        [Fact]
        public void NumberFields_RefuseLetters_AndAMinusUnlessNegativeIsAllowedAtTheStart()
        {
            var box = new Bravebex.UserControls.TNumEditBox();
            // The assertions expect true for a letter and false for a digit. A minus gives true
            // while AllowNegative is off.
            Assert.True(Ui.KeyPress(box, 'a'));
            Assert.False(Ui.KeyPress(box, '7'));
            Assert.True(Ui.KeyPress(box, '-'));
            box.AllowNegative = true;
            // With AllowNegative on, a minus typed into the empty box at position 0 gives false.
            // The same minus typed after "12" with the caret at the end gives true, so a minus is
            // accepted only at the start.
            Assert.False(Ui.KeyPress(box, '-'));
            box.Text = "12";
            box.SelectionStart = 2;
            Assert.True(Ui.KeyPress(box, '-'));
            box.Text = "x1";
            // Text that does not parse as a whole number reads back as IntValue 0 instead of
            // throwing.
            Assert.Equal(0, box.IntValue);
        }

        [Fact]
        public void ImageComboBox_DrawsTheImageOfAnItem_AndItsTextAfterIt()
        {
            // The item is drawn into the 100×16 bitmap "entry" through g. The 16×16 image is
            // filled red before it is added to the ImageList, whose ImageSize is set to match it.
            using (var image = new Bitmap(16, 16))
            using (var images = new ImageList { ImageSize = image.Size })
            using (var box = new Bravebex.UserControls.ImageComboBox { ImageList = images })
            using (var entry = new Bitmap(100, 16))
            using (var g = Graphics.FromImage(entry))
            {
                using (var imageGraphics = Graphics.FromImage(image))
                    imageGraphics.Clear(Color.Red);
                images.Images.Add(image);
                box.Items.Add(new Bravebex.UserControls.ImageComboItem { Text = "Karte", ImageIndex = 0, ForeColor = Color.Blue });

                // Item index 0 in a 100×16 rectangle, with a black foreground and a white
                // background passed in the event arguments.
                var e = new DrawItemEventArgs(g, box.Font, new Rectangle(0, 0, 100, 16), 0, DrawItemState.None, Color.Black, Color.White);
                // OnDrawItem is protected, so it is invoked through reflection with the prepared
                // arguments.
                typeof(Bravebex.UserControls.ImageComboBox).GetMethod("OnDrawItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { e });

                // The image fills the first 16 px, the text follows it, and the rest is background.
                Func<int, int, IEnumerable<Color>> columns = (from, to) => Enumerable.Range(from, to - from).SelectMany(x => Enumerable.Range(0, 16).Select(y => entry.GetPixel(x, y)));
                Assert.All(columns(0, 16), c => Assert.Equal(Color.Red.ToArgb(), c.ToArgb()));
                // Some pixel in columns 16–59 must be mostly blue, which comes from the item's
                // blue ForeColor text rather than from the event's black foreground.
                Assert.Contains(columns(16, 60), c => c.B > 128 && c.R < 128);
                // Columns 60–99 must be the event's white background and nothing else, so the text
                // "Karte" must fit within 60 px.
                Assert.All(columns(60, 100), c => Assert.Equal(Color.White.ToArgb(), c.ToArgb()));
            }
        }
    }
}
