/*
 * Tests the GefundenVon feature, which formats and writes finds into a GSAK-style database. Format
 * is checked directly with fixed finds and a fixed day. The other two tests build a database
 * through ProgramRun and read the Custom table back over SQLite to see which caches received a
 * GefundenVon value. One drives GefundenVon itself with a status stub. The other drives its form,
 * typing into the grid through reflection.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AMS.Profile;
using Bravebex.Dialogs;
using Bravebex.Tests.MainWindow;
using Bravebex.Utils;
using Xunit;

namespace Bravebex.Tests.ProgramTests
{
    public class GefundenVonTests
    {
        /// <summary>
        /// The templates are listed from the most to the least detailed. The thresholds passed to
        /// Format pick among them by the age of a find.
        /// </summary>
        private static readonly string[] Vorlagen = { "$S($D.$M.$Y)", "$S($M.$Y)", "$S($Y)" };

        /// <summary>
        /// Builds a find with only the short name and the date set.
        /// </summary>
        private static GefundenVon.Fund Fund(string name, int year, int month, int day) => new GefundenVon.Fund { KurzName = name, Datum = new DateTime(year, month, day) };

        [Fact]
        public void Format_TakesTheTemplateByAge_SortsCutsAndJoins()
        {
            var heute = new DateTime(2026, 12, 13);
            var funde = new[] { Fund("alt", 2020, 5, 1), Fund("neu", 2026, 12, 3), Fund("mittel", 2026, 1, 20), Fund("grenze", 2026, 9, 4) };

            // From the fixed day, "neu" is 10 days old and "grenze" exactly 100, so both get the
            // full-date template. "mittel" is 327 days old, under 800, so it gets month.year, and
            // "alt" is over 800, so it gets the year. With false the newest come first, and the
            // limit of 3 drops "alt".
            Assert.Equal("neu(03.12.2026) | grenze(04.09.2026) | mittel(01.2026)", GefundenVon.Format(funde, heute, Vorlagen, 100, 800, false, 3, " | "));
            // With true the oldest come first, so the limit of 2 keeps "alt" and "mittel", joined
            // by the comma separator.
            Assert.Equal("alt(2020),mittel(01.2026)", GefundenVon.Format(funde, heute, Vorlagen, 100, 800, true, 2, ","));
        }

        /// <summary>
        /// A stub that only keeps the last status text, so that Init can run without a window.
        /// </summary>
        private class Status : IStatusVisualizer
        {
            public string StatusText { get; set; }
            public void CloseVisualizer() { }
        }

        [Fact]
        public void OnlyTheCachesListed_AreWritten()
        {
            using (var run = new ProgramRun())
            {
                string db = run.MakeGsakDatabase("INSERT INTO Caches(Code) VALUES ('GC1'), ('GC2')",
                    "INSERT INTO Logs VALUES ('GC1', 1, 'Attended', 'Bergfalke', '2026-01-02'), ('GC2', 2, 'Found it', 'Bergfalke', '2026-01-03')");
                Profile profile = FormHelper.GetProfile();
                profile.SetValue("GefundenVon", "User.0", "Bergfalke");
                profile.SetValue("GefundenVon", "ShortUser.0", "bfal");
                profile.SetValue("GefundenVon", "ShowSummary", false);
                // Both caches have a find by the configured user. Only GC1 is listed, so only GC1
                // may be written.
                var gefundenVon = new GefundenVon { ListOfCaches = new[] { "GC1" } };
                gefundenVon.Init(new Status(), "gsak");

                gefundenVon.Doit(db);

                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(db, "sqlite.db3")))
                {
                    connection.Open();
                    // group_concat joins every matching code. The exact value "GC1" shows that GC2
                    // received no value with the short name.
                    Assert.Equal("GC1", new SQLiteCommand("SELECT group_concat(cCode) FROM Custom WHERE GefundenVon LIKE 'bfal(%'", connection).ExecuteScalar());
                }
            }
        }

        private static void Press(Control control, Keys key)
        {
            // ProcessDialogKey is protected, so reflection calls it to send Tab or Return as the
            // grid would get them from the keyboard.
            typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { key });
            // DoEvents lets the grid process the queued edits before the next key.
            Application.DoEvents();
        }

        [Fact]
        public void AFriendAddedInTheGrid_IsKept_AndTheirFindsAreWritten()
        {
            using (var run = new ProgramRun())
            {
                string db = run.MakeGsakDatabase("INSERT INTO Caches(Code) VALUES ('GC1')", "INSERT INTO Logs VALUES ('GC1', 1, 'Found it', 'Fremder', '2026-01-02')");
                FormHelper.GetProfile().SetValue("GefundenVon", "ShowSummary", false);
                var form = new GefundenVonForm();
                form.Init(null, db);
                form.Show();
                var grid = Ui.Control<DataGridView>(form, "dataGridView");

                // Name, Tab, short name, Return in the grid's new row, as a user types them.
                grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[0];
                foreach (string text in new[] { "Fremder", "frem" })
                {
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = text;
                    // The cell is marked dirty so that the following key commits the typed text
                    // instead of discarding it.
                    grid.NotifyCurrentCellDirty(true);
                    // Tab moves from the name to the short-name cell, and Return ends the row.
                    Press(grid.EditingControl, text == "frem" ? Keys.Return : Keys.Tab);
                }
                Ui.Control<Button>(form, "buttonSort").PerformClick();
                var names = grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => (string)row.Cells[0].Value).ToList();
                Assert.Contains("Fremder", names);
                // After the sort, the names must already be in ascending order.
                Assert.Equal(names.OrderBy(name => name), names);
                Ui.Control<Button>(form, "buttonUndLos").PerformClick();

                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(db, "sqlite.db3")))
                {
                    connection.Open();
                    // The friend's find of GC1 is written under the short name typed into the
                    // grid.
                    Assert.StartsWith("frem(", (string)new SQLiteCommand("SELECT GefundenVon FROM Custom WHERE cCode = 'GC1'", connection).ExecuteScalar());
                }
            }
        }
    }
}
