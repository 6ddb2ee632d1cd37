/*
 * Tests of the map part of the main form: base maps and overlays, the Locus tile databases, place
 * search, tile prefetch, and merging and cleaning the tile cache. Tests that need web services
 * first point the three "WebServices" profile entries at the URL of a local WebServicesStandIn,
 * and they remove the entries again in finally. Most checks render the map control into a bitmap
 * and compare pixels, or count rows in the SQLite tile cache.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AMS.Profile;
using Bravebex.Dialogs;
using Bravebex.MapProvider;
using GMap.NET;
using GMap.NET.CacheProviders;
using GMap.NET.MapProviders;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    public class MapTests
    {
        /// <summary>
        /// The profile keys under "WebServices" that PointServicesAt sets or removes, all together.
        /// </summary>
        private static readonly string[] Services = { "GeoAdminWMTS", "HillShading", "GoogleMaps" };

        /// <summary>
        /// A null url removes the three entries instead of setting them, which is how the tests
        /// restore the defaults.
        /// </summary>
        private static void PointServicesAt(string url)
        {
            foreach (string service in Services)
            {
                if (url == null)
                    FormHelper.GetProfile().RemoveEntry("WebServices", service);
                else
                    FormHelper.GetProfile().SetValue("WebServices", service, url);
            }
        }

        /// <summary>
        /// Draws the map control at its current size into a new bitmap. The caller owns the bitmap
        /// and disposes it.
        /// </summary>
        private static Bitmap Render(BravebexForm form)
        {
            var bitmap = new Bitmap(form.gMapControl.Width, form.gMapControl.Height);
            form.gMapControl.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            return bitmap;
        }

        /// <summary>
        /// Encodes a 256×256 PNG filled with one colour, for use as tile data.
        /// </summary>
        private static byte[] Png(Color color)
        {
            using (var bitmap = new Bitmap(256, 256))
            using (var g = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                g.Clear(color);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void AnOverlay_IsDrawnOverTheBaseMap_AndClearingItRemovesIt()
        {
            using (var webServices = new WebServicesStandIn())
            using (var form = Ui.NewForm())
            {
                PointServicesAt(webServices.Url);
                try
                {
                    form.Show();
                    form.SetBaseMap(GMapProviders.BingMap);
                    // The colour at (5, 5) of the plain base map is the reference for the overlay
                    // check.
                    Color background = Render(form).GetPixel(5, 5);

                    form.SetOverlay(MapOverlay.VeloUndWanderwegeSchweiz);

                    // The overlay is added as two extra providers after the base map's own one.
                    Assert.Equal(new[] { "BingMap", "Veloland", "Wanderwege" }, form.gMapControl.MapProvider.Overlays.Select(p => p.Name));
                    using (Bitmap withOverlay = Render(form))
                        Assert.Contains(Enumerable.Range(0, 50), i => withOverlay.GetPixel(4 * i, 3 * i) != background);
                    form.SetOverlay(MapOverlay.Keine);
                    // Clearing the overlay must bring back the very base map provider instance.
                    Assert.Same(GMapProviders.BingMap, form.gMapControl.MapProvider);

                    // Each overlay draws its own tiles, also after another one was shown.
                    form.SetOverlay(MapOverlay.Schatten);
                    using (Bitmap shadow = Render(form))
                    {
                        form.SetOverlay(MapOverlay.Höhenlinien);
                        using (Bitmap contours = Render(form))
                            Assert.Contains(Enumerable.Range(0, 50), i => shadow.GetPixel(4 * i, 3 * i) != contours.GetPixel(4 * i, 3 * i));
                    }
                }
                finally
                {
                    PointServicesAt(null);
                }
            }
        }

        [Fact]
        public void TheLocusMap_DrawsTheTilesOfItsDatabases()
        {
            // The folder is created up front. The form only offers the Locus map when these
            // databases exist, as the menu check below expects.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GCRouter", "LocusMap");
            Directory.CreateDirectory(folder);
            try
            {
                // All four databases of the provider; the tile at the map centre (zoom 12, z = 17 - zoom) is in the last one.
                foreach (string name in new[] { "TopoCH_NW", "TopoCH_NO", "TopoCH_SW", "TopoCH_SO" })
                    using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, name + ".sqlitedb")))
                    {
                        connection.Open();
                        new SQLiteCommand("CREATE TABLE tiles (x INTEGER, y INTEGER, z INTEGER, s INTEGER, image BLOB)", connection).ExecuteNonQuery();
                        // Each database gets the tiles table, but only TopoCH_SO gets a row.
                        if (name != "TopoCH_SO")
                            continue;
                        // The row stores the z value 5 and the tile coordinates of the map centre
                        // at zoom 12, with a solid red PNG as its image.
                        var insert = new SQLiteCommand("INSERT INTO tiles VALUES (@x, @y, 5, 0, @image)", connection);
                        var tile = MercatorProjection(new PointLatLng(46.75, 8.2), 12);
                        insert.Parameters.AddWithValue("@x", tile.X);
                        insert.Parameters.AddWithValue("@y", tile.Y);
                        insert.Parameters.AddWithValue("@image", Png(Color.Red));
                        insert.ExecuteNonQuery();
                    }
                using (var form = Ui.NewForm())
                {
                    form.Show();
                    // The base-map menu lists the Locus database.
                    Assert.NotNull(((ToolStripMenuItem)form.MainMenuStrip.Items["karteMenuItem"]).DropDownItems["karteLocus Database"]);
                    form.gMapControl.Position = new PointLatLng(46.75, 8.2);
                    form.gMapControl.Zoom = 12;

                    form.SetBaseMap(LocusDatabaseProvider.Instance);

                    // The centre pixel shows the red tile, so the tile was found in the last
                    // database through its x, y and z.
                    using (Bitmap map = Render(form))
                        Assert.Equal(Color.Red.ToArgb(), map.GetPixel(map.Width / 2, map.Height / 2).ToArgb());
                }
            }
            finally
            {
                // The parent of "folder", the GCRouter folder itself, is deleted with everything
                // in it, whether the test passed or not.
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        /// <summary>
        /// Converts a position to the tile X and Y that hold it at the given zoom, by way of the
        /// Mercator pixel coordinates.
        /// </summary>
        private static GPoint MercatorProjection(PointLatLng point, int zoom)
        {
            var projection = GMap.NET.Projections.MercatorProjection.Instance;
            return projection.FromPixelToTileXY(projection.FromLatLngToPixel(point, zoom));
        }

        [Fact]
        public void SearchingAPlace_CentresTheMap_AndAnUnknownOneIsReported()
        {
            using (var tmp = new TempFiles())
            using (var webServices = new WebServicesStandIn(tmp.Write("orte.txt", "Bern;46.94797;7.44745\nZürich;47.37689;8.54169\n")))
            using (var form = Ui.NewForm())
            {
                PointServicesAt(webServices.Url);
                try
                {
                    form.Show();
                    // The box in the tool strip, wide enough to type in; Enter searches.
                    var box = (ToolStripTextBox)Ui.Control<ToolStrip>(form, "toolStrip").Items["searchTextBox"];
                    Assert.True(box.Placement == ToolStripItemPlacement.Main && box.Width >= 100);
                    // Types the text into the search box and sends Enter to its inner TextBox.
                    Action<string> search = text =>
                    {
                        box.Text = text;
                        Ui.KeyPress(box.TextBox, '\r');
                    };
                    search("Bern");
                    // A place that is found becomes the exact new map centre.
                    Assert.Equal(new PointLatLng(46.94797, 7.44745), form.gMapControl.Position);

                    var titles = Ui.AnsweringDialogs(() => search("Atlantis"));

                    Assert.Equal(new[] { "Fehler" }, titles);
                    // An unknown place raises one "Fehler" dialog and leaves the map where it was.
                    Assert.Equal(new PointLatLng(46.94797, 7.44745), form.gMapControl.Position);
                }
                finally
                {
                    PointServicesAt(null);
                }
            }
        }

        /// <summary>
        /// Counts the rows of the Tiles table. The optional where clause is appended to the SQL as
        /// it is.
        /// </summary>
        private static long CountTiles(string db, string where = "")
        {
            using (var connection = new SQLiteConnection("Data Source=" + db))
            {
                connection.Open();
                return (long)new SQLiteCommand("SELECT COUNT(*) FROM Tiles " + where, connection).ExecuteScalar();
            }
        }

        [Fact]
        public void Prefetch_PutsTheTilesOfTwoZoomLevelsIntoTheCache_WithProgress_AndStopEndsIt()
        {
            using (var webServices = new WebServicesStandIn())
            using (var form = Ui.NewForm())
            {
                PointServicesAt(webServices.Url);
                try
                {
                    form.Show();
                    form.gMapControl.Position = new PointLatLng(46.1, 7.1);
                    form.gMapControl.Zoom = 9;
                    // A base map whose tiles the stand-in serves too (GMap.NET's own give none here).
                    form.SetBaseMap(HillShadowProvider.Instance);
                    form.SetOverlay(MapOverlay.SwissTopoWanderwege);
                    // DbId is the Type under which the overlay's tiles are stored in the cache
                    // database.
                    int type = SwissTopoWanderwegeProvider.Instance.DbId;
                    string db = ((SQLitePureImageCache)GMaps.Instance.PrimaryCache).db;

                    // The status shows "Kacheln: done von total (…)".
                    Func<long[]> progress = () =>
                    {
                        var match = System.Text.RegularExpressions.Regex.Match(Ui.Control<StatusStrip>(form, "statusStrip").Items[0].Text, @"^Kacheln: (\d+) von (\d+)");
                        return match.Success ? new[] { long.Parse(match.Groups[1].Value), long.Parse(match.Groups[2].Value) } : new long[] { 0, 0 };
                    };
                    // The prefetch is done once a nonzero total is shown and the count done has
                    // reached it.
                    Func<bool> done = () => progress()[1] > 0 && progress()[0] == progress()[1];
                    Action<int> wait = seconds =>
                    {
                        // Pumps messages every 50 ms, so that the form can update its status,
                        // until the prefetch is done or the given seconds have passed.
                        for (DateTime end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end; Thread.Sleep(50))
                            Application.DoEvents();
                    };

                    Ui.ClickMenu(form, "kachelnMenuItem", "vorausladenMenuItem");
                    // Stopping straight after starting must freeze the count. The count must not
                    // move over the next second, and it must stay below the total.
                    Ui.ClickMenu(form, "kachelnMenuItem", "vorausladenStoppenMenuItem");
                    wait(1);
                    long stopped = progress()[0];
                    wait(1);
                    Assert.Equal(stopped, progress()[0]);
                    Assert.InRange(stopped, 0, progress()[1] - 1);

                    Ui.ClickMenu(form, "kachelnMenuItem", "vorausladenMenuItem");
                    // A second start must run to completion within 60 s. A failure shows the last
                    // status text.
                    wait(60);
                    Assert.True(done(), Ui.Control<StatusStrip>(form, "statusStrip").Items[0].Text);

                    RectLatLng area = form.gMapControl.ViewArea;
                    // Range(9, 2) covers zooms 9 and 10. The expected count is the number of tiles
                    // of the visible area at each zoom, which must equal the cache rows for this
                    // provider at those zooms.
                    long expected = Enumerable.Range(9, 2).Sum(z => SwissTopoWanderwegeProvider.Instance.Projection.GetAreaTileList(area, z, 0).Count);
                    Assert.Equal(expected, CountTiles(db, "WHERE Type = " + type + " AND Zoom IN (9, 10)"));
                }
                finally
                {
                    PointServicesAt(null);
                    // The default base map and no overlay are restored, because the cache and map
                    // settings are shared with other tests.
                    form.SetBaseMap(GMapProviders.OpenStreetMap);
                    form.SetOverlay(MapOverlay.Keine);
                }
            }
        }

        [Fact]
        public void MergingATileDatabase_AddsMissingTiles_KeepsTheNewer_AndCleaningReportsCounts()
        {
            using (var tmp = new TempFiles())
            using (var form = Ui.NewForm())
            {
                form.Show();
                var primary = (SQLitePureImageCache)GMaps.Instance.PrimaryCache;
                var source = new SQLitePureImageCache(tmp.Dir);
                // A random Type of 10000 or more keeps these rows apart from the map types and
                // from earlier runs in the shared primary cache.
                int type = new Random().Next(10000, int.MaxValue);
                primary.PutImageToCache(new byte[] { 1 }, type, new GPoint(1, 1), 5);
                primary.PutImageToCache(new byte[] { 2 }, type, new GPoint(2, 2), 5);
                // The pause makes the source tiles newer than the primary ones.
                Thread.Sleep(50);
                source.PutImageToCache(new byte[] { 11 }, type, new GPoint(1, 1), 5);
                source.PutImageToCache(new byte[] { 13 }, type, new GPoint(3, 3), 5);

                Ui.AnsweringDialogs(() => Ui.ClickMenu(form, "kachelnMenuItem", "zusammenfuehrenMenuItem"), dialog =>
                {
                    // The file dialog is answered by typing the source database's path into its
                    // editable combo box and pressing Open.
                    dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = source.db;
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                });

                using (var connection = new SQLiteConnection("Data Source=" + primary.db))
                {
                    connection.Open();
                    var reader = new SQLiteCommand("SELECT X, d.Tile FROM Tiles t JOIN TilesData d ON d.id = t.id WHERE Type = " + type + " ORDER BY X", connection).ExecuteReader();
                    var tiles = Enumerable.Range(0, 3).Select(i => { reader.Read(); return reader.GetInt64(0) + ":" + ((byte[])reader.GetValue(1))[0]; }).ToArray();
                    // After the merge, (1,1) holds the newer source tile 11, (2,2) keeps 2 because
                    // the source has no tile there, and the missing (3,3) is added as 13. No
                    // fourth row may exist.
                    Assert.Equal(new[] { "1:11", "2:2", "3:13" }, tiles);
                    Assert.False(reader.Read());
                    reader.Close();

                    // A second row for tile (2,2) with an older CacheTime and no data gives one
                    // duplicate.
                    new SQLiteCommand("INSERT INTO Tiles(X, Y, Zoom, Type, CacheTime) VALUES (2, 2, 5, " + type + ", '2020-01-01 00:00:00')", connection).ExecuteNonQuery();
                    // Foreign keys are switched off so that a TilesData row can be inserted with
                    // an id of MAX(id) + 1000, which no Tiles row uses. That gives one orphan.
                    new SQLiteCommand("PRAGMA foreign_keys = OFF; INSERT INTO TilesData(id, Tile) SELECT MAX(id) + 1000, x'00' FROM Tiles", connection).ExecuteNonQuery();
                }
                Ui.ClickMenu(form, "kachelnMenuItem", "doppelteMenuItem");
                // The duplicates command must report exactly the one duplicate, and the orphans
                // command below reports its one orphan.
                Assert.Equal("1 doppelte Kacheln entfernt", Ui.Control<StatusStrip>(form, "statusStrip").Items[0].Text);
                Ui.ClickMenu(form, "kachelnMenuItem", "verwaisteMenuItem");
                Assert.StartsWith("1 verwaiste", Ui.Control<StatusStrip>(form, "statusStrip").Items[0].Text);
            }
        }
    }
}
