namespace ch.taldevik.geo.SpoilerCopyUI
{
    partial class SpoilerCopyUIForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelGpx = new System.Windows.Forms.Label();
            this.textBoxGpx = new System.Windows.Forms.TextBox();
            this.buttonGpx = new System.Windows.Forms.Button();
            this.labelBilder = new System.Windows.Forms.Label();
            this.textBoxBilder = new System.Windows.Forms.TextBox();
            this.buttonBilder = new System.Windows.Forms.Button();
            this.labelAusgabe = new System.Windows.Forms.Label();
            this.textBoxAusgabe = new System.Windows.Forms.TextBox();
            this.buttonAusgabe = new System.Windows.Forms.Button();
            this.labelTyp = new System.Windows.Forms.Label();
            this.comboBoxAusgabe = new System.Windows.Forms.ComboBox();
            this.labelMaxProOrdner = new System.Windows.Forms.Label();
            this.numericMaxProOrdner = new System.Windows.Forms.NumericUpDown();
            this.checkBoxZufall = new System.Windows.Forms.CheckBox();
            this.labelGroesse = new System.Windows.Forms.Label();
            this.numericBreite = new System.Windows.Forms.NumericUpDown();
            this.labelMal = new System.Windows.Forms.Label();
            this.numericHoehe = new System.Windows.Forms.NumericUpDown();
            this.labelQualitaet = new System.Windows.Forms.Label();
            this.numericQualitaet = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDrehen = new System.Windows.Forms.CheckBox();
            this.checkBoxParallel = new System.Windows.Forms.CheckBox();
            this.numericParallel = new System.Windows.Forms.NumericUpDown();
            this.checkBoxHtml = new System.Windows.Forms.CheckBox();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelErgebnis = new System.Windows.Forms.Label();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelGpx
            // 
            this.labelGpx.Text = "GPX-Datei:";
            this.labelGpx.Location = new System.Drawing.Point(12, 15);
            this.labelGpx.AutoSize = true;
            this.labelGpx.Name = "labelGpx";
            // 
            // textBoxGpx
            // 
            this.textBoxGpx.Location = new System.Drawing.Point(120, 12);
            this.textBoxGpx.Size = new System.Drawing.Size(400, 20);
            this.textBoxGpx.Name = "textBoxGpx";
            // 
            // buttonGpx
            // 
            this.buttonGpx.Text = "...";
            this.buttonGpx.Location = new System.Drawing.Point(526, 11);
            this.buttonGpx.Size = new System.Drawing.Size(30, 22);
            this.buttonGpx.Click += new System.EventHandler(this.buttonGpx_Click);
            this.buttonGpx.Name = "buttonGpx";
            // 
            // labelBilder
            // 
            this.labelBilder.Text = "Bilder:";
            this.labelBilder.Location = new System.Drawing.Point(12, 43);
            this.labelBilder.AutoSize = true;
            this.labelBilder.Name = "labelBilder";
            // 
            // textBoxBilder
            // 
            this.textBoxBilder.Location = new System.Drawing.Point(120, 40);
            this.textBoxBilder.Size = new System.Drawing.Size(400, 20);
            this.textBoxBilder.Name = "textBoxBilder";
            // 
            // buttonBilder
            // 
            this.buttonBilder.Text = "...";
            this.buttonBilder.Location = new System.Drawing.Point(526, 39);
            this.buttonBilder.Size = new System.Drawing.Size(30, 22);
            this.buttonBilder.Click += new System.EventHandler(this.buttonBilder_Click);
            this.buttonBilder.Name = "buttonBilder";
            // 
            // labelAusgabe
            // 
            this.labelAusgabe.Text = "Ausgabe:";
            this.labelAusgabe.Location = new System.Drawing.Point(12, 71);
            this.labelAusgabe.AutoSize = true;
            this.labelAusgabe.Name = "labelAusgabe";
            // 
            // textBoxAusgabe
            // 
            this.textBoxAusgabe.Location = new System.Drawing.Point(120, 68);
            this.textBoxAusgabe.Size = new System.Drawing.Size(400, 20);
            this.textBoxAusgabe.Name = "textBoxAusgabe";
            // 
            // buttonAusgabe
            // 
            this.buttonAusgabe.Text = "...";
            this.buttonAusgabe.Location = new System.Drawing.Point(526, 67);
            this.buttonAusgabe.Size = new System.Drawing.Size(30, 22);
            this.buttonAusgabe.Click += new System.EventHandler(this.buttonAusgabe_Click);
            this.buttonAusgabe.Name = "buttonAusgabe";
            // 
            // labelTyp
            // 
            this.labelTyp.Text = "Ausgabetyp:";
            this.labelTyp.Location = new System.Drawing.Point(12, 99);
            this.labelTyp.AutoSize = true;
            this.labelTyp.Name = "labelTyp";
            // 
            // comboBoxAusgabe
            // 
            this.comboBoxAusgabe.Location = new System.Drawing.Point(120, 96);
            this.comboBoxAusgabe.Size = new System.Drawing.Size(120, 21);
            this.comboBoxAusgabe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAusgabe.Items.AddRange(new object[] { "Garmin", "Locus" });
            this.comboBoxAusgabe.Name = "comboBoxAusgabe";
            // 
            // labelMaxProOrdner
            // 
            this.labelMaxProOrdner.Text = "Max. pro Ordner (0 = alle):";
            this.labelMaxProOrdner.Location = new System.Drawing.Point(260, 99);
            this.labelMaxProOrdner.AutoSize = true;
            this.labelMaxProOrdner.Name = "labelMaxProOrdner";
            // 
            // numericMaxProOrdner
            // 
            this.numericMaxProOrdner.Location = new System.Drawing.Point(420, 96);
            this.numericMaxProOrdner.Size = new System.Drawing.Size(70, 20);
            this.numericMaxProOrdner.Minimum = 0;
            this.numericMaxProOrdner.Maximum = 100000;
            this.numericMaxProOrdner.Value = 200;
            this.numericMaxProOrdner.Name = "numericMaxProOrdner";
            // 
            // checkBoxZufall
            // 
            this.checkBoxZufall.Text = "Zufällig verteilen";
            this.checkBoxZufall.Location = new System.Drawing.Point(500, 96);
            this.checkBoxZufall.AutoSize = true;
            this.checkBoxZufall.Name = "checkBoxZufall";
            // 
            // labelGroesse
            // 
            this.labelGroesse.Text = "Verkleinern auf:";
            this.labelGroesse.Location = new System.Drawing.Point(12, 127);
            this.labelGroesse.AutoSize = true;
            this.labelGroesse.Name = "labelGroesse";
            // 
            // numericBreite
            // 
            this.numericBreite.Location = new System.Drawing.Point(120, 124);
            this.numericBreite.Size = new System.Drawing.Size(70, 20);
            this.numericBreite.Minimum = 0;
            this.numericBreite.Maximum = 10000;
            this.numericBreite.Value = 0;
            this.numericBreite.Name = "numericBreite";
            // 
            // labelMal
            // 
            this.labelMal.Text = "x";
            this.labelMal.Location = new System.Drawing.Point(195, 127);
            this.labelMal.AutoSize = true;
            this.labelMal.Name = "labelMal";
            // 
            // numericHoehe
            // 
            this.numericHoehe.Location = new System.Drawing.Point(210, 124);
            this.numericHoehe.Size = new System.Drawing.Size(70, 20);
            this.numericHoehe.Minimum = 0;
            this.numericHoehe.Maximum = 10000;
            this.numericHoehe.Value = 0;
            this.numericHoehe.Name = "numericHoehe";
            // 
            // labelQualitaet
            // 
            this.labelQualitaet.Text = "JPEG-Qualität:";
            this.labelQualitaet.Location = new System.Drawing.Point(300, 127);
            this.labelQualitaet.AutoSize = true;
            this.labelQualitaet.Name = "labelQualitaet";
            // 
            // numericQualitaet
            // 
            this.numericQualitaet.Location = new System.Drawing.Point(400, 124);
            this.numericQualitaet.Size = new System.Drawing.Size(50, 20);
            this.numericQualitaet.Minimum = 0;
            this.numericQualitaet.Maximum = 100;
            this.numericQualitaet.Value = 85;
            this.numericQualitaet.Name = "numericQualitaet";
            // 
            // checkBoxDrehen
            // 
            this.checkBoxDrehen.Text = "Querformat drehen";
            this.checkBoxDrehen.Location = new System.Drawing.Point(470, 124);
            this.checkBoxDrehen.AutoSize = true;
            this.checkBoxDrehen.Name = "checkBoxDrehen";
            // 
            // checkBoxParallel
            // 
            this.checkBoxParallel.Text = "Parallel, gleichzeitig:";
            this.checkBoxParallel.Location = new System.Drawing.Point(12, 152);
            this.checkBoxParallel.AutoSize = true;
            this.checkBoxParallel.Checked = true;
            this.checkBoxParallel.Name = "checkBoxParallel";
            // 
            // numericParallel
            // 
            this.numericParallel.Location = new System.Drawing.Point(160, 152);
            this.numericParallel.Size = new System.Drawing.Size(50, 20);
            this.numericParallel.Minimum = 1;
            this.numericParallel.Maximum = 64;
            this.numericParallel.Value = 2;
            this.numericParallel.Name = "numericParallel";
            // 
            // checkBoxHtml
            // 
            this.checkBoxHtml.Text = "HTML-Seiten erzeugen";
            this.checkBoxHtml.Location = new System.Drawing.Point(240, 152);
            this.checkBoxHtml.AutoSize = true;
            this.checkBoxHtml.Name = "checkBoxHtml";
            // 
            // buttonStart
            // 
            this.buttonStart.Text = "Start";
            this.buttonStart.Location = new System.Drawing.Point(12, 182);
            this.buttonStart.Size = new System.Drawing.Size(90, 25);
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            this.buttonStart.Name = "buttonStart";
            // 
            // buttonStop
            // 
            this.buttonStop.Text = "Stopp";
            this.buttonStop.Location = new System.Drawing.Point(110, 182);
            this.buttonStop.Size = new System.Drawing.Size(90, 25);
            this.buttonStop.Enabled = false;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            this.buttonStop.Name = "buttonStop";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(210, 184);
            this.progressBar.Size = new System.Drawing.Size(346, 20);
            this.progressBar.Name = "progressBar";
            // 
            // labelErgebnis
            // 
            this.labelErgebnis.Text = "";
            this.labelErgebnis.Location = new System.Drawing.Point(12, 214);
            this.labelErgebnis.AutoSize = true;
            this.labelErgebnis.Name = "labelErgebnis";
            // 
            // textBoxLog
            // 
            this.textBoxLog.Multiline = true;
            this.textBoxLog.ReadOnly = true;
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxLog.Location = new System.Drawing.Point(12, 236);
            this.textBoxLog.Size = new System.Drawing.Size(560, 200);
            this.textBoxLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxLog.Name = "textBoxLog";
            // 
            // SpoilerCopyUIForm
            // 
            this.ClientSize = new System.Drawing.Size(584, 448);
            this.Controls.Add(this.labelGpx);
            this.Controls.Add(this.textBoxGpx);
            this.Controls.Add(this.buttonGpx);
            this.Controls.Add(this.labelBilder);
            this.Controls.Add(this.textBoxBilder);
            this.Controls.Add(this.buttonBilder);
            this.Controls.Add(this.labelAusgabe);
            this.Controls.Add(this.textBoxAusgabe);
            this.Controls.Add(this.buttonAusgabe);
            this.Controls.Add(this.labelTyp);
            this.Controls.Add(this.comboBoxAusgabe);
            this.Controls.Add(this.labelMaxProOrdner);
            this.Controls.Add(this.numericMaxProOrdner);
            this.Controls.Add(this.checkBoxZufall);
            this.Controls.Add(this.labelGroesse);
            this.Controls.Add(this.numericBreite);
            this.Controls.Add(this.labelMal);
            this.Controls.Add(this.numericHoehe);
            this.Controls.Add(this.labelQualitaet);
            this.Controls.Add(this.numericQualitaet);
            this.Controls.Add(this.checkBoxDrehen);
            this.Controls.Add(this.checkBoxParallel);
            this.Controls.Add(this.numericParallel);
            this.Controls.Add(this.checkBoxHtml);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelErgebnis);
            this.Controls.Add(this.textBoxLog);
            this.Name = "SpoilerCopyUIForm";
            this.Text = "Spoiler Copy";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelGpx;
        private System.Windows.Forms.TextBox textBoxGpx;
        private System.Windows.Forms.Button buttonGpx;
        private System.Windows.Forms.Label labelBilder;
        private System.Windows.Forms.TextBox textBoxBilder;
        private System.Windows.Forms.Button buttonBilder;
        private System.Windows.Forms.Label labelAusgabe;
        private System.Windows.Forms.TextBox textBoxAusgabe;
        private System.Windows.Forms.Button buttonAusgabe;
        private System.Windows.Forms.Label labelTyp;
        private System.Windows.Forms.ComboBox comboBoxAusgabe;
        private System.Windows.Forms.Label labelMaxProOrdner;
        private System.Windows.Forms.NumericUpDown numericMaxProOrdner;
        private System.Windows.Forms.CheckBox checkBoxZufall;
        private System.Windows.Forms.Label labelGroesse;
        private System.Windows.Forms.NumericUpDown numericBreite;
        private System.Windows.Forms.Label labelMal;
        private System.Windows.Forms.NumericUpDown numericHoehe;
        private System.Windows.Forms.Label labelQualitaet;
        private System.Windows.Forms.NumericUpDown numericQualitaet;
        private System.Windows.Forms.CheckBox checkBoxDrehen;
        private System.Windows.Forms.CheckBox checkBoxParallel;
        private System.Windows.Forms.NumericUpDown numericParallel;
        private System.Windows.Forms.CheckBox checkBoxHtml;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelErgebnis;
        private System.Windows.Forms.TextBox textBoxLog;
    }
}
