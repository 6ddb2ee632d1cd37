namespace SpoilerDownloaderUI
{
    partial class SpoilerDownloaderForm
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
            this.labelZiel = new System.Windows.Forms.Label();
            this.textBoxZiel = new System.Windows.Forms.TextBox();
            this.buttonZiel = new System.Windows.Forms.Button();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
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
            // labelZiel
            // 
            this.labelZiel.Text = "Zielverzeichnis:";
            this.labelZiel.Location = new System.Drawing.Point(12, 43);
            this.labelZiel.AutoSize = true;
            this.labelZiel.Name = "labelZiel";
            // 
            // textBoxZiel
            // 
            this.textBoxZiel.Location = new System.Drawing.Point(120, 40);
            this.textBoxZiel.Size = new System.Drawing.Size(400, 20);
            this.textBoxZiel.Name = "textBoxZiel";
            // 
            // buttonZiel
            // 
            this.buttonZiel.Text = "...";
            this.buttonZiel.Location = new System.Drawing.Point(526, 39);
            this.buttonZiel.Size = new System.Drawing.Size(30, 22);
            this.buttonZiel.Click += new System.EventHandler(this.buttonZiel_Click);
            this.buttonZiel.Name = "buttonZiel";
            // 
            // buttonStart
            // 
            this.buttonStart.Text = "Start";
            this.buttonStart.Location = new System.Drawing.Point(12, 68);
            this.buttonStart.Size = new System.Drawing.Size(90, 25);
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            this.buttonStart.Name = "buttonStart";
            // 
            // buttonStop
            // 
            this.buttonStop.Text = "Stopp";
            this.buttonStop.Location = new System.Drawing.Point(110, 68);
            this.buttonStop.Size = new System.Drawing.Size(90, 25);
            this.buttonStop.Enabled = false;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            this.buttonStop.Name = "buttonStop";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(210, 70);
            this.progressBar.Size = new System.Drawing.Size(346, 20);
            this.progressBar.Name = "progressBar";
            // 
            // textBoxLog
            // 
            this.textBoxLog.Multiline = true;
            this.textBoxLog.ReadOnly = true;
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxLog.Location = new System.Drawing.Point(12, 100);
            this.textBoxLog.Size = new System.Drawing.Size(560, 200);
            this.textBoxLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxLog.Name = "textBoxLog";
            // 
            // SpoilerDownloaderForm
            // 
            this.ClientSize = new System.Drawing.Size(584, 312);
            this.Controls.Add(this.labelGpx);
            this.Controls.Add(this.textBoxGpx);
            this.Controls.Add(this.buttonGpx);
            this.Controls.Add(this.labelZiel);
            this.Controls.Add(this.textBoxZiel);
            this.Controls.Add(this.buttonZiel);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.textBoxLog);
            this.Name = "SpoilerDownloaderForm";
            this.Text = "Spoiler Downloader";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelGpx;
        private System.Windows.Forms.TextBox textBoxGpx;
        private System.Windows.Forms.Button buttonGpx;
        private System.Windows.Forms.Label labelZiel;
        private System.Windows.Forms.TextBox textBoxZiel;
        private System.Windows.Forms.Button buttonZiel;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.TextBox textBoxLog;
    }
}
