namespace Bravebex
{
    partial class BravebexForm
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
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.dateiMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.beendenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.memoryIndicator = new Bravebex.Controls.MemoryIndicator();
            this.gMapControl = new GMap.NET.WindowsForms.GMapControl();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.dateiMenuItem });
            this.menuStrip.Name = "menuStrip";
            // 
            // dateiMenuItem
            // 
            this.dateiMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.beendenMenuItem });
            this.dateiMenuItem.Name = "dateiMenuItem";
            this.dateiMenuItem.Text = "&Datei";
            // 
            // beendenMenuItem
            // 
            this.beendenMenuItem.Name = "beendenMenuItem";
            this.beendenMenuItem.Text = "&Beenden";
            this.beendenMenuItem.Click += new System.EventHandler(this.beendenMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Name = "toolStrip";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.statusLabel, new System.Windows.Forms.ToolStripControlHost(this.memoryIndicator) });
            this.statusStrip.Name = "statusStrip";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Spring = true;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gMapControl
            // 
            this.gMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gMapControl.Name = "gMapControl";
            // 
            // BravebexForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.gMapControl);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.statusStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "BravebexForm";
            this.Text = "Bravebex";
            this.Load += new System.EventHandler(this.BravebexForm_Load);
            this.Shown += new System.EventHandler(this.BravebexForm_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BravebexForm_FormClosed);
            this.menuStrip.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem dateiMenuItem;
        private System.Windows.Forms.ToolStripMenuItem beendenMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private Bravebex.Controls.MemoryIndicator memoryIndicator;
        public GMap.NET.WindowsForms.GMapControl gMapControl;
    }
}
