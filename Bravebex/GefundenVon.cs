/*
 * Fills a custom text field of caches in a SQLite cache database with the friends who logged a
 * find, and when. Doit reads its settings and the friends list from the profile and collects the
 * finding logs of friends per cache code. It formats each cache's finds with Format and writes the
 * results in one transaction, updating the Custom row or inserting it when there is none. Init
 * must run first, because Doit reports progress through the status visualizer that Init sets.
 * Caches without friend finds get an empty field, which clears any earlier text.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AMS.Profile;
using Bravebex.Controls;
using Bravebex.Utils;

namespace Bravebex
{
    /// <summary>
    /// Schreibt in das GSAK Custom-Feld "GefundenVon" jedes Caches, welche Freunde ihn wann gefunden haben,
    /// mit den Einstellungen des Profil-Abschnitts "GefundenVon".
    /// </summary>
    public class GefundenVon
    {
        private const string Section = "GefundenVon";
        private static readonly string[] FundLogTypen = { "Found it", "Attended", "Webcam Photo Taken" };

        private IStatusVisualizer statusVisualizer;
        private string dbName;

        /// <summary>
        /// Nur diese Caches bearbeiten; null für alle Caches der Datenbank
        /// </summary>
        public IList<string> ListOfCaches { get; set; }

        /// <summary>
        /// Liest die Freunde (Cachername → Kurzname) aus dem Profil.
        /// </summary>
        /// <param name="friendNames">erhält die Cachernamen, falls nicht null</param>
        /// <param name="clear">mapping zuerst leeren</param>
        public static void FillFriendsMapping(IDictionary<string, string> mapping, ICollection<string> friendNames, Profile profile, bool clear)
        {
            if (clear)
                mapping.Clear();
            // Friends are stored under consecutive numbered keys User.0, User.1 and so on. The
            // first missing number ends the list, so a gap hides every later friend, and at most
            // 1000 are read.
            for (int i = 0; i <= 999; i++)
            {
                string user = profile.GetValue(Section, "User." + i, (string)null);
                if (user == null)
                    break;
                // Without a ShortUser entry, the cacher name itself serves as the short name. A
                // repeated cacher name keeps the last short name read.
                mapping[user] = profile.GetValue(Section, "ShortUser." + i, user);
                friendNames?.Add(user);
            }
        }

        public void Init(IStatusVisualizer visualizer, string theDbName)
        {
            statusVisualizer = visualizer;
            dbName = theDbName;
        }

        /// <summary>
        /// Ein Fund eines Freundes
        /// </summary>
        public class Fund
        {
            public string KurzName;
            public DateTime Datum;
        }

        /// <summary>
        /// Der Feldinhalt für die Funde eines Caches: jeder Fund nach der Vorlage seines Alters ($S Kurzname,
        /// $D Tag, $M Monat, $Y Jahr), nach Datum sortiert, auf maxEntries gekürzt und mit dem Trennzeichen verbunden.
        /// </summary>
        public static string Format(IEnumerable<Fund> funde, DateTime heute, string[] vorlagen, int maxAge1, int maxAge2, bool aufsteigend, int maxEntries, string separator)
        {
            // Sorting happens before Take, so maxEntries keeps the newest finds when descending
            // and the oldest when ascending.
            IEnumerable<Fund> sortiert = aufsteigend ? funde.OrderBy(f => f.Datum) : funde.OrderByDescending(f => f.Datum);
            return string.Join(separator, sortiert.Take(maxEntries).Select(f =>
            {
                // Age in whole days, ignoring the time of day.
                double alter = (heute.Date - f.Datum.Date).TotalDays;
                // Comparisons are inclusive. With maxAge1 100 and maxAge2 800, a find 100 days old
                // uses the first template, one from 101 to 800 days old uses the second, and older
                // ones use the third.
                string vorlage = alter <= maxAge1 ? vorlagen[0] : alter <= maxAge2 ? vorlagen[1] : vorlagen[2];
                // With template "$S($M.$Y)" and short name Ann, the entry reads Ann followed by
                // the find's two-digit month and four-digit year in parentheses.
                return vorlage.Replace("$S", f.KurzName).Replace("$D", f.Datum.ToString("dd")).Replace("$M", f.Datum.ToString("MM")).Replace("$Y", f.Datum.ToString("yyyy"));
            }));
        }

        public void Doit(string filename)
        {
            Profile pp = FormHelper.GetProfile();
            string[] vorlagen = { pp.GetValue(Section, "Template1", "$S($D.$M.$Y)"), pp.GetValue(Section, "Template2", "$S($M.$Y)"), pp.GetValue(Section, "Template3", "$S($Y)") };
            int maxAge1 = pp.GetValue(Section, "MaxAge1", 100);
            int maxAge2 = pp.GetValue(Section, "MaxAge2", 800);
            string separator = pp.GetValue(Section, "Separator", ",");
            // A separator wrapped in @ signs is unwrapped, so "@ / @" becomes " / ".
            if (separator.Length > 1 && separator.StartsWith("@") && separator.EndsWith("@"))
                separator = separator.Substring(1, separator.Length - 2);
            bool aufsteigend = pp.GetValue(Section, "SortAscending", false);
            int maxEntries = pp.GetValue(Section, "MaxEntriesPerCache", 10);
            IDictionary<string, string> freunde = new Dictionary<string, string>();
            FillFriendsMapping(freunde, null, pp, true);

            statusVisualizer.StatusText = "Lese die Logs der Datenbank " + dbName + " …";
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source=\"{0}\";FailIfMissing=True;Pooling=True;Read Only=False", InputControl.getGsakFileName(filename))))
            {
                conn.Open();
                var fundeJeCache = new Dictionary<string, List<Fund>>();
                // The finding log types are bound as parameters, one per entry of FundLogTypen.
                using (SQLiteCommand command = new SQLiteCommand("SELECT lParent, lBy, lDate FROM Logs WHERE lType IN (@t0, @t1, @t2)", conn))
                {
                    for (int i = 0; i < FundLogTypen.Length; i++)
                        command.Parameters.AddWithValue("@t" + i, FundLogTypen[i]);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string kurzName;
                            // Logs by anyone outside the friends list are skipped. The lookup uses
                            // the exact, case-sensitive cacher name.
                            if (!freunde.TryGetValue(reader.GetString(1), out kurzName))
                                continue;
                            string code = reader.GetString(0);
                            if (!fundeJeCache.ContainsKey(code))
                                fundeJeCache[code] = new List<Fund>();
                            // The date column is converted to text and parsed with the invariant
                            // culture, whatever type the reader returns.
                            fundeJeCache[code].Add(new Fund { KurzName = kurzName, Datum = DateTime.Parse(Convert.ToString(reader.GetValue(2), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) });
                        }
                    }
                }

                // When ListOfCaches is set, only those codes are written. Codes without friend
                // finds still get an empty field.
                IList<string> caches = ListOfCaches ?? ReadCacheCodes(conn);
                int mitFunden = 0;
                // All writes run in one transaction and are committed together. An exception
                // before Commit leaves the field unchanged for every cache.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    for (int i = 0; i < caches.Count; i++)
                    {
                        List<Fund> funde;
                        string text = fundeJeCache.TryGetValue(caches[i], out funde) ? Format(funde, DateTime.Today, vorlagen, maxAge1, maxAge2, aufsteigend, maxEntries, separator) : "";
                        if (text.Length > 0)
                            mitFunden++;
                        WriteField(conn, transaction, caches[i], text);
                        // Progress is reported for caches 1, 101, 201 and so on.
                        if (i % 100 == 0)
                            statusVisualizer.StatusText = "Cache " + (i + 1) + " von " + caches.Count;
                    }
                    transaction.Commit();
                }
                string summary = caches.Count + " Caches bearbeitet, " + mitFunden + " davon von Freunden gefunden.";
                statusVisualizer.StatusText = summary;
                if (pp.GetValue(Section, "ShowSummary", true))
                    MessageBox.Show(summary, "Gefunden von", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private static IList<string> ReadCacheCodes(SQLiteConnection conn)
        {
            List<string> result = new List<string>();
            using (SQLiteCommand command = new SQLiteCommand("SELECT Code FROM Caches", conn))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(reader.GetString(0));
            }
            return result;
        }

        private static void WriteField(SQLiteConnection conn, SQLiteTransaction transaction, string code, string text)
        {
            using (SQLiteCommand command = new SQLiteCommand("UPDATE Custom SET GefundenVon = @text WHERE cCode = @code", conn, transaction))
            {
                command.Parameters.AddWithValue("@text", text);
                command.Parameters.AddWithValue("@code", code);
                // No Custom row exists for this cache yet, so the same command, with its bound
                // parameters, is reused to insert one.
                if (command.ExecuteNonQuery() == 0)
                {
                    command.CommandText = "INSERT INTO Custom (cCode, GefundenVon) VALUES (@code, @text)";
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
