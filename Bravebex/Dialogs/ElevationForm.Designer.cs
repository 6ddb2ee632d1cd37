namespace Bravebex.Dialogs
{
    partial class ElevationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.DataVisualization.Charting.Chart elevationChart;
        private System.Windows.Forms.MenuStrip menuStripElevationForm;
        private System.Windows.Forms.ToolStripMenuItem dateiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem druckenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem schliessenToolStripMenuItem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxDistanz;
        private System.Windows.Forms.TextBox textBoxHoehenmeter;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxMaxElevation;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxMinElevation;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxWanderzeit;
        private System.Windows.Forms.Label label5;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElevationForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.elevationChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.menuStripElevationForm = new System.Windows.Forms.MenuStrip();
            this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.druckenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.schliessenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxDistanz = new System.Windows.Forms.TextBox();
            this.textBoxHoehenmeter = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxMaxElevation = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxMinElevation = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxWanderzeit = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.elevationChart)).BeginInit();
            this.menuStripElevationForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(697, 384);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 11;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // elevationChart
            // 
            this.elevationChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elevationChart.BackColor = System.Drawing.SystemColors.Control;
            chartArea1.AxisX.Maximum = 10D;
            chartArea1.AxisX.Minimum = 0D;
            chartArea1.BackColor = System.Drawing.Color.LightYellow;
            chartArea1.Name = "chartArea";
            this.elevationChart.ChartAreas.Add(chartArea1);
            this.elevationChart.Location = new System.Drawing.Point(4, 24);
            this.elevationChart.Name = "elevationChart";
            this.elevationChart.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.None;
            series1.ChartArea = "chartArea";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series1.Color = System.Drawing.Color.FromArgb(192, 128, 255, 128);
            series1.Name = "dataSeriesElevation";
            this.elevationChart.Series.Add(series1);
            this.elevationChart.Size = new System.Drawing.Size(776, 354);
            this.elevationChart.TabIndex = 12;
            this.elevationChart.Text = "Höhen";
            // 
            // menuStripElevationForm
            // 
            this.menuStripElevationForm.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem});
            this.menuStripElevationForm.Location = new System.Drawing.Point(0, 0);
            this.menuStripElevationForm.Name = "menuStripElevationForm";
            this.menuStripElevationForm.Size = new System.Drawing.Size(784, 24);
            this.menuStripElevationForm.TabIndex = 13;
            this.menuStripElevationForm.Text = "menuStrip1";
            // 
            // dateiToolStripMenuItem
            // 
            this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.druckenMenuItem,
            this.schliessenToolStripMenuItem});
            this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            this.dateiToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.dateiToolStripMenuItem.Text = "&Datei";
            // 
            // druckenMenuItem
            // 
            this.druckenMenuItem.Name = "druckenMenuItem";
            this.druckenMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.druckenMenuItem.Size = new System.Drawing.Size(170, 22);
            this.druckenMenuItem.Text = "&Drucken";
            this.druckenMenuItem.Click += new System.EventHandler(this.druckenMenuItem_Click);
            // 
            // schliessenToolStripMenuItem
            // 
            this.schliessenToolStripMenuItem.Name = "schliessenToolStripMenuItem";
            this.schliessenToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.schliessenToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.schliessenToolStripMenuItem.Text = "&Schliessen";
            this.schliessenToolStripMenuItem.Click += new System.EventHandler(this.schliessenToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(74, 366);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Distanz:";
            // 
            // textBoxDistanz
            // 
            this.textBoxDistanz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxDistanz.Location = new System.Drawing.Point(125, 363);
            this.textBoxDistanz.Name = "textBoxDistanz";
            this.textBoxDistanz.ReadOnly = true;
            this.textBoxDistanz.Size = new System.Drawing.Size(50, 20);
            this.textBoxDistanz.TabIndex = 15;
            // 
            // textBoxHoehenmeter
            // 
            this.textBoxHoehenmeter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxHoehenmeter.Location = new System.Drawing.Point(259, 363);
            this.textBoxHoehenmeter.Name = "textBoxHoehenmeter";
            this.textBoxHoehenmeter.ReadOnly = true;
            this.textBoxHoehenmeter.Size = new System.Drawing.Size(122, 20);
            this.textBoxHoehenmeter.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(185, 366);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Höhenmeter:";
            // 
            // textBoxMaxElevation
            // 
            this.textBoxMaxElevation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxMaxElevation.Location = new System.Drawing.Point(259, 386);
            this.textBoxMaxElevation.Name = "textBoxMaxElevation";
            this.textBoxMaxElevation.ReadOnly = true;
            this.textBoxMaxElevation.Size = new System.Drawing.Size(80, 20);
            this.textBoxMaxElevation.TabIndex = 21;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(185, 389);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "Max:";
            // 
            // textBoxMinElevation
            // 
            this.textBoxMinElevation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxMinElevation.Location = new System.Drawing.Point(125, 386);
            this.textBoxMinElevation.Name = "textBoxMinElevation";
            this.textBoxMinElevation.ReadOnly = true;
            this.textBoxMinElevation.Size = new System.Drawing.Size(50, 20);
            this.textBoxMinElevation.TabIndex = 19;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(74, 389);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(27, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "Min:";
            // 
            // textBoxWanderzeit
            // 
            this.textBoxWanderzeit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxWanderzeit.Location = new System.Drawing.Point(428, 386);
            this.textBoxWanderzeit.Name = "textBoxWanderzeit";
            this.textBoxWanderzeit.ReadOnly = true;
            this.textBoxWanderzeit.Size = new System.Drawing.Size(50, 20);
            this.textBoxWanderzeit.TabIndex = 23;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(357, 389);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 13);
            this.label5.TabIndex = 22;
            this.label5.Text = "Wanderzeit:";
            // 
            // ElevationForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(784, 419);
            this.Controls.Add(this.textBoxWanderzeit);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxMaxElevation);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxMinElevation);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxHoehenmeter);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxDistanz);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.elevationChart);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.menuStripElevationForm);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStripElevationForm;
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "ElevationForm";
            this.ShowInTaskbar = false;
            this.Text = "Höhenprofil";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ElevationForm_FormClosed);
            this.Load += new System.EventHandler(this.ElevationForm_Load);
            this.ClientSizeChanged += new System.EventHandler(this.ElevationForm_ClientSizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.elevationChart)).EndInit();
            this.menuStripElevationForm.ResumeLayout(false);
            this.menuStripElevationForm.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
