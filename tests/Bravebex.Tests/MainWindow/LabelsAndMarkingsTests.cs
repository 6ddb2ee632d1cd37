/*
 * Tests of label placement, label settings and markings on the main form. Each test changes a
 * setting through its dialog and checks the effect on the loaded caches. It then builds a new
 * BravebexForm to show that the setting was saved and reloaded. Settings that reach the profile
 * are removed in finally blocks, together with the static GCMarker flag.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AMS.Profile;
using Bravebex.Tests.GPXLib;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class LabelsAndMarkingsTests
    {
        /// <summary>
        /// Runs once for each of the four placement methods. The cast to int further down relies on
        /// each enum value matching its position in the method combo box.
        /// </summary>
        [Theory]
        [InlineData(PlacementManager.METHODE.Fix)]
        [InlineData(PlacementManager.METHODE.Random)]
        [InlineData(PlacementManager.METHODE.Force)]
        [InlineData(PlacementManager.METHODE.Hirsch)]
        public void LabelsOfCloseCaches_DoNotOverlap_WithTheMethodChosen_WhichPersists(PlacementManager.METHODE methode)
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                Ui.AnsweringDialogs(() => Ui.ClickMenu(form, "beschriftungMenuItem", "labelPlatzierungMenuItem"), dialog =>
                {
                    // The method is chosen before any caches are loaded, so the labels are placed
                    // with it from the start.
                    Ui.Control<ComboBox>(dialog, "comboBoxMethode").SelectedIndex = (int)methode;
                    Ui.Control<Button>(dialog, "buttonOK").PerformClick();
                });
                // Three caches on one latitude, 0.00015° of longitude apart. At 47° that is about
                // 11 m between caches, which is close enough for their labels to compete for
                // space.
                string gpx = tmp.Write("row.gpx", GpxSamples.Header + string.Concat(Enumerable.Range(0, 3).Select(i =>
                    GpxSamples.Wpt("GC" + (10 + i), 47.0, 8.0 + i * 0.00015, "Traditional Cache"))) + GpxSamples.Footer);

                form.OpenFromOtherInstance(gpx + "||||");
                Ui.WaitForLabels(form);

                // Every label must have found a place, and none may overlap another.
                Assert.Equal(3, form.WpToMarker.Values.Count(m => !PlacementManager.Instance.GetLabelPos(m).Unplacable));
                Assert.Equal(0, PlacementManager.Instance.TotalOverlaps);
                // The method is switched to the next of the four values, wrapping from the last
                // back to the first. Constructing a new form must then restore the one chosen in
                // the dialog, which shows that the choice was saved.
                PlacementManager.Instance.Methode = (PlacementManager.METHODE)(((int)methode + 1) % 4);
                using (new BravebexForm())
                    Assert.Equal(methode, PlacementManager.Instance.Methode);
            }
        }

        [Fact]
        public void LabelSettings_TakeEffect_AndPersist()
        {
            using (var form = Ui.NewForm())
            {
                form.Show();
                try
                {
                    Ui.AnsweringDialogs(() => Ui.ClickMenu(form, "beschriftungMenuItem", "labelAussehenMenuItem"), dialog =>
                    {
                        Ui.Control<CheckBox>(dialog, "checkBoxLabels").Checked = false;
                        Ui.Control<Button>(dialog, "buttonOK").PerformClick();
                    });

                    // The static flag is changed right away by OK.
                    Assert.False(GCMarker.ShowLabels);
                    // The flag is set back to true by hand, so the assertion below can only pass
                    // if the new form reads false from the profile.
                    GCMarker.ShowLabels = true;
                    using (new BravebexForm())
                        Assert.False(GCMarker.ShowLabels);
                }
                finally
                {
                    FormHelper.GetProfile().RemoveEntry("LabelSettings", "ShowLabels");
                    // The static flag is reset as well as the profile entry, because it outlives
                    // the form and would hide labels in later tests.
                    GCMarker.ShowLabels = true;
                }
            }
        }

        [Fact]
        public void AMarking_IsDrawnAroundTheCachesItsFormulaHoldsFor()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                // GC1 has difficulty 1 and GC2 has 3.5, so only GC2 meets a formula of "Difficulty
                // >= 3".
                form.OpenFromOtherInstance(tmp.Write("caches.gpx", GpxSamples.Header
                    + GpxSamples.Wpt("GC1", 47.0, 8.0, "Traditional Cache", difficulty: 1)
                    + GpxSamples.Wpt("GC2", 47.01, 8.02, "Multi-cache", difficulty: 3.5)
                    + GpxSamples.Footer) + "||||");
                try
                {
                    // The part after the semicolon is the formula. The part before it is passed as
                    // it stands, and the test expects blue pixels from it.
                    form.AddMarkierung("-16776961,3,0,40,0,360;Difficulty >= 3 AND Name <> \"GC9\"");

                    // Markings are attached to the markers of the matching caches only: none on
                    // GC1 and one on GC2.
                    Assert.Equal(new[] { 0, 1 }, new[] { "GC1", "GC2" }.Select(n => form.WpToMarker.Values.Single(m => m.Waypoint.Name == n).Markierungen.Count));
                    using (var bitmap = new Bitmap(form.gMapControl.Width, form.gMapControl.Height))
                    {
                        form.gMapControl.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                        Point gc1 = form.WpToMarker.Values.Single(m => m.Waypoint.Name == "GC1").LocalPosition;
                        Point gc2 = form.WpToMarker.Values.Single(m => m.Waypoint.Name == "GC2").LocalPosition;
                        // The map is rendered to a bitmap, and the pixel 20 px above each marker's
                        // local position is sampled. It must be blue above GC2 and not blue above
                        // GC1.
                        Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(gc2.X, gc2.Y - 20).ToArgb());
                        Assert.NotEqual(Color.Blue.ToArgb(), bitmap.GetPixel(gc1.X, gc1.Y - 20).ToArgb());
                    }
                    // The formula is saved in the profile under "Markierungen" and "Formel.0".
                    Assert.Equal("Difficulty >= 3 AND Name <> \"GC9\"", FormHelper.GetProfile().GetValue("Markierungen", "Formel.0", ""));
                }
                finally
                {
                    // Removing the markings through the menu runs in finally, so that no saved
                    // marking outlives the test.
                    Ui.ClickMenu(form, "markierungenMenuItem", "markierungenEntfernenMenuItem");
                }
                // This check is outside finally, so it runs only when the body passed. After the
                // remove command no marker may keep a marking.
                Assert.Empty(form.WpToMarker.Values.SelectMany(m => m.Markierungen));
            }
        }
    }
}
