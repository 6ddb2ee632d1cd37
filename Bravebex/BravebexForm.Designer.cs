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
            this.statistikMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extrasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.karteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ueberlagerungMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kachelnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.infoFensterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dichteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.distanzkreiseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tracksAnalysierenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statistik81MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markierungHinzufuegenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markierungenEntfernenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inputControl = new Bravebex.Controls.InputControl();
            this.tourMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sichtbareCachesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tourLeerenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tourBerechnenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stoppMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hoehenprofilMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.routenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.offlineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autobahnenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bRouterProfileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bRouterAlternativeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noGoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.routenLadenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.routenLoeschenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ohneStartUndEndeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.travelModeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.markerContextMenu = new System.Windows.Forms.ContextMenuStrip();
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
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.dateiMenuItem, this.beschriftungMenuItem, this.markierungenMenuItem, this.tourMenuItem, this.statistikMenuItem, this.extrasMenuItem, this.karteMenuItem, this.ueberlagerungMenuItem, this.kachelnMenuItem });
            this.karteMenuItem.Name = "karteMenuItem";
            this.karteMenuItem.Text = "&Karte";
            this.ueberlagerungMenuItem.Name = "ueberlagerungMenuItem";
            this.ueberlagerungMenuItem.Text = "&Überlagerung";
            this.kachelnMenuItem.Name = "kachelnMenuItem";
            this.kachelnMenuItem.Text = "K&acheln";
            this.kachelnMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                new System.Windows.Forms.ToolStripMenuItem("Sichtbares Gebiet &vorausladen (2 Zoomstufen)", null, this.vorausladenMenuItem_Click) { Name = "vorausladenMenuItem" },
                new System.Windows.Forms.ToolStripMenuItem("Vorausladen &stoppen", null, this.vorausladenStoppenMenuItem_Click) { Name = "vorausladenStoppenMenuItem" },
                new System.Windows.Forms.ToolStripSeparator(),
                new System.Windows.Forms.ToolStripMenuItem("Kachel-Datenbank &zusammenführen…", null, this.zusammenfuehrenMenuItem_Click) { Name = "zusammenfuehrenMenuItem" },
                new System.Windows.Forms.ToolStripMenuItem("&Doppelte Kacheln entfernen", null, this.doppelteMenuItem_Click) { Name = "doppelteMenuItem" },
                new System.Windows.Forms.ToolStripMenuItem("V&erwaiste Kacheln entfernen", null, this.verwaisteMenuItem_Click) { Name = "verwaisteMenuItem" } });
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.AutoSize = false;
            this.searchTextBox.Size = new System.Drawing.Size(150, 23);
            this.searchTextBox.ToolTipText = "Ort suchen (Enter)";
            this.extrasMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.infoFensterMenuItem, this.dichteMenuItem, this.distanzkreiseMenuItem,
                new System.Windows.Forms.ToolStripSeparator(), this.optionenMenuItem });
            this.optionenMenuItem.Name = "optionenMenuItem";
            this.optionenMenuItem.Text = "&Optionen…";
            this.optionenMenuItem.Click += new System.EventHandler(this.optionenMenuItem_Click);
            this.extrasMenuItem.Name = "extrasMenuItem";
            this.extrasMenuItem.Text = "E&xtras";
            this.infoFensterMenuItem.Name = "infoFensterMenuItem";
            this.infoFensterMenuItem.Text = "&Info-Fenster";
            this.infoFensterMenuItem.CheckOnClick = true;
            this.infoFensterMenuItem.Click += new System.EventHandler(this.infoFensterMenuItem_Click);
            this.dichteMenuItem.Name = "dichteMenuItem";
            this.dichteMenuItem.Text = "Cache-&Dichte anzeigen";
            this.dichteMenuItem.CheckOnClick = true;
            this.dichteMenuItem.Click += new System.EventHandler(this.dichteMenuItem_Click);
            this.distanzkreiseMenuItem.Name = "distanzkreiseMenuItem";
            this.distanzkreiseMenuItem.Text = "Di&stanzkreise";
            this.distanzkreiseMenuItem.CheckOnClick = true;
            this.distanzkreiseMenuItem.Click += new System.EventHandler(this.distanzkreiseMenuItem_Click);
            this.statistikMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tracksAnalysierenMenuItem, this.statistik81MenuItem });
            this.statistikMenuItem.Name = "statistikMenuItem";
            this.statistikMenuItem.Text = "S&tatistik";
            this.tracksAnalysierenMenuItem.Name = "tracksAnalysierenMenuItem";
            this.tracksAnalysierenMenuItem.Text = "&Tracks analysieren…";
            this.tracksAnalysierenMenuItem.Click += new System.EventHandler(this.tracksAnalysierenMenuItem_Click);
            this.statistik81MenuItem.Name = "statistik81MenuItem";
            this.statistik81MenuItem.Text = "&81er-Statistik…";
            this.statistik81MenuItem.Click += new System.EventHandler(this.statistik81MenuItem_Click);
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
            // tourMenuItem
            // 
            this.tourMenuItem.Name = "tourMenuItem";
            this.tourMenuItem.Text = "&Tour";
            // 
            // sichtbareCachesMenuItem
            // 
            this.sichtbareCachesMenuItem.Name = "sichtbareCachesMenuItem";
            this.sichtbareCachesMenuItem.Text = "Sichtbare Caches &aufnehmen";
            this.sichtbareCachesMenuItem.Click += new System.EventHandler(this.sichtbareCachesMenuItem_Click);
            // 
            // tourLeerenMenuItem
            // 
            this.tourLeerenMenuItem.Name = "tourLeerenMenuItem";
            this.tourLeerenMenuItem.Text = "Tour &leeren";
            this.tourLeerenMenuItem.Click += new System.EventHandler(this.tourLeerenMenuItem_Click);
            // 
            // tourBerechnenMenuItem
            // 
            this.tourBerechnenMenuItem.Name = "tourBerechnenMenuItem";
            this.tourBerechnenMenuItem.Text = "Tour &berechnen";
            this.tourBerechnenMenuItem.Click += new System.EventHandler(this.tourBerechnenMenuItem_Click);
            // 
            // stoppMenuItem
            // 
            this.stoppMenuItem.Name = "stoppMenuItem";
            this.stoppMenuItem.Text = "&Stopp";
            this.stoppMenuItem.Click += new System.EventHandler(this.stoppMenuItem_Click);
            // 
            // routenMenuItem
            // 
            this.routenMenuItem.Name = "routenMenuItem";
            this.routenMenuItem.Text = "&Routen";
            // 
            // offlineMenuItem
            // 
            this.offlineMenuItem.Name = "offlineMenuItem";
            this.offlineMenuItem.Text = "&Offline (nur gespeicherte Routen)";
            this.offlineMenuItem.Click += new System.EventHandler(this.offlineMenuItem_Click);
            // 
            // autobahnenMenuItem
            // 
            this.autobahnenMenuItem.Name = "autobahnenMenuItem";
            this.autobahnenMenuItem.Text = "&Autobahnen meiden";
            this.autobahnenMenuItem.Click += new System.EventHandler(this.autobahnenMenuItem_Click);
            // 
            // bRouterProfileMenuItem
            // 
            this.bRouterProfileMenuItem.Name = "bRouterProfileMenuItem";
            this.bRouterProfileMenuItem.Text = "BRouter-&Profil";
            // 
            // bRouterAlternativeMenuItem
            // 
            this.bRouterAlternativeMenuItem.Name = "bRouterAlternativeMenuItem";
            this.bRouterAlternativeMenuItem.Text = "BRouter-Al&ternative";
            // 
            // noGoMenuItem
            // 
            this.noGoMenuItem.Name = "noGoMenuItem";
            this.noGoMenuItem.Text = "&No-Go-Punkte aus den Wegpunkten";
            // 
            // routenLadenMenuItem
            // 
            this.routenLadenMenuItem.Name = "routenLadenMenuItem";
            this.routenLadenMenuItem.Text = "Routen des Tourgebiets &laden";
            this.routenLadenMenuItem.Click += new System.EventHandler(this.routenLadenMenuItem_Click);
            // 
            // routenLoeschenMenuItem
            // 
            this.routenLoeschenMenuItem.Name = "routenLoeschenMenuItem";
            this.routenLoeschenMenuItem.Text = "Gespeicherte Routen im sichtbaren Gebiet &löschen";
            this.routenLoeschenMenuItem.Click += new System.EventHandler(this.routenLoeschenMenuItem_Click);
            // 
            // startMenuItem
            // 
            this.startMenuItem.Name = "startMenuItem";
            this.startMenuItem.Text = "&Start der Tour";
            this.startMenuItem.Click += new System.EventHandler(this.startMenuItem_Click);
            // 
            // endeMenuItem
            // 
            this.endeMenuItem.Name = "endeMenuItem";
            this.endeMenuItem.Text = "&Ende der Tour";
            this.endeMenuItem.Click += new System.EventHandler(this.endeMenuItem_Click);
            // 
            // ohneStartUndEndeMenuItem
            // 
            this.ohneStartUndEndeMenuItem.Name = "ohneStartUndEndeMenuItem";
            this.ohneStartUndEndeMenuItem.Text = "&Ohne Start und Ende";
            this.ohneStartUndEndeMenuItem.Click += new System.EventHandler(this.ohneStartUndEndeMenuItem_Click);
            this.tourMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.sichtbareCachesMenuItem, this.tourLeerenMenuItem, new System.Windows.Forms.ToolStripSeparator(), this.tourBerechnenMenuItem, this.stoppMenuItem, this.hoehenprofilMenuItem,
                new System.Windows.Forms.ToolStripSeparator(), this.routenMenuItem });
            this.hoehenprofilMenuItem.Name = "hoehenprofilMenuItem";
            this.hoehenprofilMenuItem.Text = "&Höhenprofil…";
            this.hoehenprofilMenuItem.Click += new System.EventHandler(this.hoehenprofilMenuItem_Click);
            this.routenMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.offlineMenuItem, this.autobahnenMenuItem, this.bRouterProfileMenuItem, this.bRouterAlternativeMenuItem, this.noGoMenuItem,
                new System.Windows.Forms.ToolStripSeparator(), this.routenLadenMenuItem, this.routenLoeschenMenuItem });
            this.offlineMenuItem.CheckOnClick = true;
            this.autobahnenMenuItem.CheckOnClick = true;
            this.autobahnenMenuItem.Checked = true;
            this.noGoMenuItem.CheckOnClick = true;
            foreach (string profile in new[] { "trekking", "fastbike", "shortest", "hiking-beta", "car-fast" })
                this.bRouterProfileMenuItem.DropDownItems.Add(new System.Windows.Forms.ToolStripMenuItem(profile, null, this.bRouterProfilMenuItem_Click) { Checked = profile == "trekking" });
            for (int alternative = 0; alternative < 4; alternative++)
                this.bRouterAlternativeMenuItem.DropDownItems.Add(new System.Windows.Forms.ToolStripMenuItem(alternative.ToString(), null, this.bRouterAlternativeMenuItem_Click) { Checked = alternative == 0 });
            // 
            // markerContextMenu
            // 
            this.markerContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.startMenuItem, this.endeMenuItem, this.ohneStartUndEndeMenuItem });
            this.markerContextMenu.Name = "markerContextMenu";
            // 
            // travelModeComboBox
            // 
            this.travelModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.travelModeComboBox.Name = "travelModeComboBox";
            this.travelModeComboBox.Size = new System.Drawing.Size(180, 23);
            // 
            // toolStrip
            // 
            this.inputControl.Size = new System.Drawing.Size(700, 21);
            this.toolStrip.Items.Add(new ControlHost(this.inputControl));
            this.toolStrip.Items.Add(this.travelModeComboBox);
            this.toolStrip.Items.Add(this.searchTextBox);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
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
        private System.Windows.Forms.ToolStripMenuItem statistikMenuItem;
        private System.Windows.Forms.ToolStripMenuItem extrasMenuItem;
        private System.Windows.Forms.ToolStripMenuItem karteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ueberlagerungMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kachelnMenuItem;
        private System.Windows.Forms.ToolStripTextBox searchTextBox;
        public System.Windows.Forms.ToolStripMenuItem infoFensterMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dichteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem distanzkreiseMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tracksAnalysierenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem statistik81MenuItem;
        private System.Windows.Forms.ToolStripMenuItem markierungHinzufuegenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markierungenEntfernenMenuItem;
        private Bravebex.Controls.InputControl inputControl;
        private System.Windows.Forms.ToolStripMenuItem tourMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sichtbareCachesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tourLeerenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tourBerechnenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stoppMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hoehenprofilMenuItem;
        private System.Windows.Forms.ToolStripMenuItem routenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem offlineMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autobahnenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bRouterProfileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bRouterAlternativeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem noGoMenuItem;
        private System.Windows.Forms.ToolStripMenuItem routenLadenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem routenLoeschenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startMenuItem;
        private System.Windows.Forms.ToolStripMenuItem endeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ohneStartUndEndeMenuItem;
        private System.Windows.Forms.ToolStripComboBox travelModeComboBox;
        private System.Windows.Forms.ContextMenuStrip markerContextMenu;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private Bravebex.Controls.MemoryIndicator memoryIndicator;
        public GMap.NET.WindowsForms.GMapControl gMapControl;
    }
}
