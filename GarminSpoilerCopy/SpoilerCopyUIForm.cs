/*
 * Builds a SpoilerCopy run from the form's controls, runs it with the GPX file, image folder and
 * output folder, and shows its counts. Start creates a new SpoilerCopy each time and keeps it in a
 * field, so Stop reaches the instance that is running. Log text goes through LogWriter, and
 * progress events update the bar. Start is disabled for the whole run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GarminSpoilerCopy;

namespace ch.taldevik.geo.SpoilerCopyUI
{
    /// <summary>
    /// Fenster der Spoiler-Kopie: GPX-Datei, Bilder- und Ausgabeverzeichnis und die Einstellungen von SpoilerCopy.
    /// SpoilerCopy.Main läuft im UI-Thread; Stopp setzt stopIt.
    /// </summary>
    public partial class SpoilerCopyUIForm : Form
    {
        /// <summary>
        /// Null until Start is first pressed; after that it holds the most recent run, which Stop
        /// signals.
        /// </summary>
        private SpoilerCopy spoilerCopy;

        public SpoilerCopyUIForm()
        {
            InitializeComponent();
            // Casting the enum to an index assumes the combo box items are listed in the same
            // order as the OUTPUT_TYPE values.
            comboBoxAusgabe.SelectedIndex = (int)OUTPUT_TYPE.LOCUS;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // A value of 0 in numericMaxProOrdner means no limit per folder and becomes
            // int.MaxValue; any other value is used as given.
            spoilerCopy = new SpoilerCopy
            {
                outputType = (OUTPUT_TYPE)comboBoxAusgabe.SelectedIndex,
                textWriter = new LogWriter(textBoxLog),
                maxProOrdner = numericMaxProOrdner.Value == 0 ? int.MaxValue : (int)numericMaxProOrdner.Value,
                randomDistribution = checkBoxZufall.Checked,
                resizeWidth = (int)numericBreite.Value,
                resizeHeight = (int)numericHoehe.Value,
                quality = (int)numericQualitaet.Value,
                rotateImage = checkBoxDrehen.Checked,
                parallel = checkBoxParallel.Checked,
                maxParallel = (int)numericParallel.Value,
                generateHTML = checkBoxHtml.Checked
            };
            // The event's percentage goes straight into the progress bar, so it must stay within
            // the bar's range (0 to 100 by default).
            spoilerCopy.ProgressChanged += (s, args) => progressBar.Value = args.ProgressPercentage;

            // The log and bar are cleared before the buttons change, so each run starts with an
            // empty display.
            textBoxLog.Clear();
            progressBar.Value = 0;
            buttonStart.Enabled = false;
            buttonStop.Enabled = true;
            // The finally block re-enables Start and disables Stop even when Main throws.
            try
            {
                // Main takes its paths in the order GPX file, image folder, output folder. The
                // result label changes only when Main returns 0; otherwise it keeps the previous
                // text.
                if (spoilerCopy.Main(new[] { textBoxGpx.Text, textBoxBilder.Text, textBoxAusgabe.Text }) == 0)
                {
                    labelErgebnis.Text = spoilerCopy.anzahlCaches + " Caches, " + spoilerCopy.anzahlCachesMitBild + " mit Bildern, "
                        + spoilerCopy.anzahlSpoiler + " Spoiler kopiert";
                }
            }
            finally
            {
                buttonStart.Enabled = true;
                buttonStop.Enabled = false;
            }
        }

        /// <summary>
        /// Stop only sets a flag, and the run ends only where Main checks stopIt; the null check
        /// covers a click before any run.
        /// </summary>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            if (spoilerCopy != null)
                spoilerCopy.stopIt = true;
        }

        private void buttonGpx_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current path, and the text box keeps its value when the
            // dialog is cancelled.
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "GPX-Dateien (*.gpx)|*.gpx|Alle Dateien (*.*)|*.*", FileName = textBoxGpx.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxGpx.Text = dialog.FileName;
            }
        }

        private void buttonBilder_Click(object sender, EventArgs e)
        {
            ChooseFolder(textBoxBilder);
        }

        private void buttonAusgabe_Click(object sender, EventArgs e)
        {
            ChooseFolder(textBoxAusgabe);
        }

        /// <summary>
        /// Used by both folder buttons; the chosen path replaces the text only on OK.
        /// </summary>
        private void ChooseFolder(TextBox textBox)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = textBox.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBox.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Schreibt ins Protokoll; aus anderen Threads über BeginInvoke, damit der UI-Thread nicht blockiert wird.
        /// </summary>
        private class LogWriter : TextWriter
        {
            private readonly TextBox textBox;

            public LogWriter(TextBox textBox)
            {
                this.textBox = textBox;
            }

            public override Encoding Encoding => Encoding.UTF8;

            /// <summary>
            /// Single characters go through Write(string), so every write gets the same thread
            /// check.
            /// </summary>
            public override void Write(char value)
            {
                Write(value.ToString());
            }

            public override void Write(string value)
            {
                // From a thread other than the UI thread, BeginInvoke queues the append and
                // returns at once.
                if (textBox.InvokeRequired)
                    textBox.BeginInvoke(new Action(() => textBox.AppendText(value)));
                else
                    textBox.AppendText(value);
            }

            /// <summary>
            /// Adds Environment.NewLine so each line written ends on its own line in the text box.
            /// </summary>
            public override void WriteLine(string value)
            {
                Write(value + Environment.NewLine);
            }
        }
    }
}
