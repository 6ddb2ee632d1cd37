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
            this.beschriftungMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelPlatzierungMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelAussehenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markierungenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markierungHinzufuegenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markierungenEntfernenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inputControl = new Bravebex.Controls.InputControl();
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
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.dateiMenuItem, this.beschriftungMenuItem, this.markierungenMenuItem });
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
            // beschriftungMenuItem
            // 
            this.beschriftungMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.labelPlatzierungMenuItem, this.labelAussehenMenuItem });
            this.beschriftungMenuItem.Name = "beschriftungMenuItem";
            this.beschriftungMenuItem.Text = "Be&schriftung";
            // 
            // labelPlatzierungMenuItem
            // 
            this.labelPlatzierungMenuItem.Name = "labelPlatzierungMenuItem";
            this.labelPlatzierungMenuItem.Text = "&Platzierung der Labels…";
            this.labelPlatzierungMenuItem.Click += new System.EventHandler(this.labelPlatzierungMenuItem_Click);
            // 
            // labelAussehenMenuItem
            // 
            this.labelAussehenMenuItem.Name = "labelAussehenMenuItem";
            this.labelAussehenMenuItem.Text = "&Aussehen der Labels…";
            this.labelAussehenMenuItem.Click += new System.EventHandler(this.labelAussehenMenuItem_Click);
            // 
            // markierungenMenuItem
            // 
            this.markierungenMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.markierungHinzufuegenMenuItem, this.markierungenEntfernenMenuItem });
            this.markierungenMenuItem.Name = "markierungenMenuItem";
            this.markierungenMenuItem.Text = "&Markierungen";
            // 
            // markierungHinzufuegenMenuItem
            // 
            this.markierungHinzufuegenMenuItem.Name = "markierungHinzufuegenMenuItem";
            this.markierungHinzufuegenMenuItem.Text = "&Hinzufügen…";
            this.markierungHinzufuegenMenuItem.Click += new System.EventHandler(this.markierungHinzufuegenMenuItem_Click);
            // 
            // markierungenEntfernenMenuItem
            // 
            this.markierungenEntfernenMenuItem.Name = "markierungenEntfernenMenuItem";
            this.markierungenEntfernenMenuItem.Text = "Alle &entfernen";
            this.markierungenEntfernenMenuItem.Click += new System.EventHandler(this.markierungenEntfernenMenuItem_Click);
            // 
            // toolStrip
            // 
            this.inputControl.Size = new System.Drawing.Size(700, 21);
            this.toolStrip.Items.Add(new ControlHost(this.inputControl));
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
        private System.Windows.Forms.ToolStripMenuItem beschriftungMenuItem;
        private System.Windows.Forms.ToolStripMenuItem labelPlatzierungMenuItem;
        private System.Windows.Forms.ToolStripMenuItem labelAussehenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markierungenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markierungHinzufuegenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markierungenEntfernenMenuItem;
        private Bravebex.Controls.InputControl inputControl;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private Bravebex.Controls.MemoryIndicator memoryIndicator;
        public GMap.NET.WindowsForms.GMapControl gMapControl;
    }
}
