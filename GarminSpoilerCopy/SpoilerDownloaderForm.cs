/*
 * Reads the caches of a GPX file, finds image links in each description, and downloads every
 * linked image into the target folder. Everything runs on the UI thread, and Application.DoEvents
 * after each image keeps the window responsive. That also lets a Stop click set stopIt, which both
 * loops check. Failed downloads are logged, and their partial file is removed. The progress bar
 * counts finished caches.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ch.taldevik.GPXLib;

namespace SpoilerDownloaderUI
{
    /// <summary>
    /// Lädt die Bilder, die in den Beschreibungen (LongDesc) der Caches einer GPX-Datei verlinkt sind, in ein Verzeichnis.
    /// Jede Datei beginnt mit dem Cache-Code ("GC1AB_1.jpg"), so dass die Spoiler-Kopie das Verzeichnis als Bilderverzeichnis nimmt.
    /// </summary>
    public partial class SpoilerDownloaderForm : Form
    {
        private static readonly Regex ImageLink = new Regex(@"(?:src|href)\s*=\s*[""']([^""']+\.(?:jpe?g|png|gif|bmp))[""']", RegexOptions.IgnoreCase);

        /// <summary>
        /// Reset at the start of every Download, so a Stop from an earlier run has no effect on the
        /// next one.
        /// </summary>
        private bool stopIt;

        public SpoilerDownloaderForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Start stays disabled until Download returns, so a second run cannot start through
        /// DoEvents.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            buttonStart.Enabled = false;
            buttonStop.Enabled = true;
            textBoxLog.Clear();
            try
            {
                Download(textBoxGpx.Text, textBoxZiel.Text);
            }
            finally
            {
                buttonStart.Enabled = true;
                buttonStop.Enabled = false;
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            stopIt = true;
        }

        /// <summary>
        /// Lädt die Bilder aller Caches; ein Bild, das nicht geladen werden kann, wird protokolliert und übersprungen.
        /// </summary>
        private void Download(string gpxFile, string folder)
        {
            // Returns before the target folder is created, so a missing GPX file leaves the disk
            // unchanged.
            if (!File.Exists(gpxFile))
            {
                Log(gpxFile + " existiert nicht");
                return;
            }
            Directory.CreateDirectory(folder);
            stopIt = false;
            // Only waypoints marked as caches count, and the list is built first so its Count can
            // drive the progress bar.
            var caches = new GPXReader().ReadWaypoints(gpxFile).Where(wp => wp.IsCache).ToList();
            int count = 0, geladen = 0;
            foreach (Waypoint waypoint in caches)
            {
                if (stopIt)
                    break;
                // A null description counts as no links. HtmlDecode turns entities such as &amp;
                // back into characters, and Distinct keeps the first occurrence of each URL, so
                // each URL is fetched once per cache.
                var links = ImageLink.Matches(waypoint.LongDesc ?? "").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).Distinct().ToList();
                for (int i = 0; i < links.Count && !stopIt; i++)
                {
                    string extension = Path.GetExtension(new Uri(links[i]).AbsolutePath);
                    // Numbers images from 1 in link order. The second link of cache GC1AB becomes
                    // GC1AB_2.jpg.
                    string file = Path.Combine(folder, waypoint.Name + "_" + (i + 1) + extension);
                    try
                    {
                        using (WebClient client = new WebClient())
                        {
                            client.DownloadFile(links[i], file);
                        }
                        geladen++;
                        Log(links[i] + " ==> " + file);
                    }
                    catch (Exception ex) when (ex is WebException || ex is IOException)
                    {
                        // Removes any partly written file so it is not later taken for a spoiler.
                        File.Delete(file);
                        Log("*** " + ex.Message + " bei " + links[i] + " ***");
                    }
                    // Handles pending window messages, including a Stop click, between downloads.
                    Application.DoEvents();
                }
                // Counts finished caches; count is increased before the multiplication. With 3 of
                // 8 caches done, 300 / 8 gives 37. With no caches the loop never runs, so there is
                // no division by zero.
                progressBar.Value = 100 * ++count / caches.Count;
            }
            Log(geladen + " Bilder geladen");
        }

        private void Log(string text)
        {
            textBoxLog.AppendText(text + Environment.NewLine);
        }

        private void buttonGpx_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "GPX-Dateien (*.gpx)|*.gpx|Alle Dateien (*.*)|*.*", FileName = textBoxGpx.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxGpx.Text = dialog.FileName;
            }
        }

        private void buttonZiel_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = textBoxZiel.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxZiel.Text = dialog.SelectedPath;
            }
        }
    }
}
