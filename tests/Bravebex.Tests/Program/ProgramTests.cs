/*
 * Runs the built program end to end through ProgramRun and judges it from outside: window titles
 * on the display, files in the scratch home, and rows in the database it edits. One test calls
 * BravebexForm.DecodeArguments directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace Bravebex.Tests.ProgramTests
{
    public class ProgramTests
    {
        /// <summary>
        /// Returns a date some days back in the yyyy-MM-dd form used for log dates in the test
        /// database; Today(400) lies more than a year back.
        /// </summary>
        private static string Today(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd");

        [Fact]
        public void Start_ShowsTheMainWindow_AndClearsTheSemaphore()
        {
            using (var run = new ProgramRun())
            {
                run.Start();

                Assert.True(ProgramRun.WaitForWindow("Bravebex"));
                // The semaphore file in the settings folder must be absent once the main window is
                // up.
                Assert.True(ProgramRun.WaitFor(() => !File.Exists(Path.Combine(run.DataPath, "Bravebex.semaphore"))));
            }
        }

        [Fact]
        public void SecondStart_HandsItsFileToTheRunningWindow_AndEnds()
        {
            using (var run = new ProgramRun())
            {
                var first = run.Start();
                Assert.True(ProgramRun.WaitForWindow("Bravebex"));

                // A second start with a file argument must exit within 20 seconds and leave
                // exactly one Bravebex window, while the first process keeps running.
                var second = run.Start("caches.gpx||Difficulty>2||PRK");

                Assert.True(second.WaitForExit(20000));
                Assert.Single(ProgramRun.WindowNames(), "Bravebex");
                // A start without a file leaves the running window as it is.
                Assert.True(run.Start().WaitForExit(20000));
                Assert.False(first.WaitForExit(3000));
                Assert.Single(ProgramRun.WindowNames(), "Bravebex");
            }
        }

        [Fact]
        public void DecodeArguments_JoinsTheArgumentsFromTheStartIndex()
        {
            // Elements from index 1 on are joined with single spaces, so a path split at its space
            // into C:\GSAK and data\Default… comes back whole. The exe name at index 0 is left
            // out.
            Assert.Equal("C:\\GSAK data\\Default||Difficulty>2||PRK", BravebexForm.DecodeArguments(new[] { "Bravebex.exe", "C:\\GSAK", "data\\Default||Difficulty>2||PRK" }, 1));
            Assert.Equal("a.gpx", BravebexForm.DecodeArguments(new ReadOnlyCollection<string>(new[] { "a.gpx" }), 0));
        }

        [Theory]
        [InlineData("spoilercopy", "Spoiler Copy")]
        [InlineData("spoilerdownloader", "Spoiler Downloader")]
        public void ToolArguments_OpenTheirTools(string argument, string window)
        {
            using (var run = new ProgramRun())
            {
                run.Start(argument);

                Assert.True(ProgramRun.WaitForWindow(window));
            }
        }

        [Fact]
        public void GefundenVonAuto_WritesTheFriendsFinds_AndCloses()
        {
            using (var run = new ProgramRun())
            {
                // GC1 has a find by the configured friend 10 days ago plus one by another user.
                // GC2 has the friend's find 400 days ago and otherwise only a note. GC3 has no
                // logs.
                string db = run.MakeGsakDatabase(
                    "INSERT INTO Caches(Code, Name, SmartName) VALUES ('GC1', 'Eins', 'Eins'), ('GC2', 'Zwei', 'Zwei'), ('GC3', 'Drei', 'Drei')",
                    "INSERT INTO Logs VALUES ('GC1', 1, 'Found it', 'Wanderer42', '" + Today(10) + "'), ('GC1', 2, 'Found it', 'Fremder', '" + Today(5) + "'),"
                    + " ('GC2', 3, 'Found it', 'Wanderer42', '" + Today(400) + "'), ('GC2', 4, 'Write note', 'Bergfalke', '" + Today(3) + "')");
                // Maps the user Wanderer42 to the short name wand, with ShowSummary off.
                run.WriteProfile("<section name=\"GefundenVon\"><entry name=\"User.0\">Wanderer42</entry><entry name=\"ShortUser.0\">wand</entry>"
                    + "<entry name=\"ShowSummary\">False</entry></section>");

                var process = run.Start("gefundenvon", db, "auto");

                Assert.True(process.WaitForExit(30000));
                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(db, "sqlite.db3")))
                {
                    connection.Open();
                    var command = new SQLiteCommand("SELECT cCode || '=' || GefundenVon FROM Custom ORDER BY cCode", connection);
                    var reader = command.ExecuteReader();
                    var rows = Enumerable.Range(0, 3).Select(i => { reader.Read(); return reader.GetString(0); }).ToArray();
                    // The 10-day-old find is shown with day, month and year, the 400-day-old one
                    // with month and year only. The other user's find and the note add nothing,
                    // and GC3 gets an empty value.
                    Assert.Equal(new[] { "GC1=wand(" + DateTime.Today.AddDays(-10).ToString("dd.MM.yyyy") + ")", "GC2=wand(" + DateTime.Today.AddDays(-400).ToString("MM.yyyy") + ")", "GC3=" }, rows);
                }
                Assert.Contains("Wanderer42", File.ReadAllText(Path.Combine(run.DataPath, "Bravebex.xml")));
            }
        }

        [Theory]
        [InlineData(false, "Nix gut!")]
        [InlineData(true, "Fehlendes Datenbank Feld")]
        public void GefundenVon_ReportsAMissingFolderOrField(bool folderExists, string message)
        {
            using (var run = new ProgramRun())
            {
                // When the folder exists, Custom is rebuilt with only cCode, so the GefundenVon
                // column is missing. Otherwise the path points to a folder that is never created.
                string db = folderExists ? run.MakeGsakDatabase("DROP TABLE Custom", "CREATE TABLE Custom (cCode TEXT PRIMARY KEY)") : Path.Combine(run.Home, "fehlt");

                run.Start("gefundenvon", db);

                Assert.True(ProgramRun.WaitForWindow(message));
                if (!folderExists)
                    Assert.DoesNotContain("Gefunden von Freunden", ProgramRun.WindowNames());
            }
        }
    }
}
