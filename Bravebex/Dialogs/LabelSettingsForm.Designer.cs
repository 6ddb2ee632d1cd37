using System.ComponentModel;
using System.Windows.Forms;

namespace Bravebex.Dialogs
{
    partial class LabelSettingsForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LabelSettingsForm));
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.buttonLabelColor = new System.Windows.Forms.Button();
            this.buttonFont = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelFontName = new System.Windows.Forms.Label();
            this.trackBarSize = new System.Windows.Forms.TrackBar();
            this.buttonBGColor = new System.Windows.Forms.Button();
            this.buttonBorderColor = new System.Windows.Forms.Button();
            this.panelLabelColor = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.panelBGColor = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.panelBorderColor = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.trackBarLabelTransparency = new System.Windows.Forms.TrackBar();
            this.trackBarBackgroundTranspareny = new System.Windows.Forms.TrackBar();
            this.trackBarBorderTranspareny = new System.Windows.Forms.TrackBar();
            this.label10 = new System.Windows.Forms.Label();
            this.checkBoxLabels = new System.Windows.Forms.CheckBox();
            this.checkBoxVordergrund = new System.Windows.Forms.CheckBox();
            this.checkBoxElevation = new System.Windows.Forms.CheckBox();
            this.groupBoxLabels = new System.Windows.Forms.GroupBox();
            this.groupBoxWaypoints = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.trackBarIconTransparency = new System.Windows.Forms.TrackBar();
            this.label9 = new System.Windows.Forms.Label();
            this.trackBarIconSize = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSize)).BeginInit();
            this.panelLabelColor.SuspendLayout();
            this.panelBGColor.SuspendLayout();
            this.panelBorderColor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarLabelTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBackgroundTranspareny)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBorderTranspareny)).BeginInit();
            this.groupBoxLabels.SuspendLayout();
            this.groupBoxWaypoints.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarIconTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarIconSize)).BeginInit();
            this.SuspendLayout();
            // 
            // colorDialog
            // 
            this.colorDialog.AnyColor = true;
            // 
            // buttonLabelColor
            // 
            resources.ApplyResources(this.buttonLabelColor, "buttonLabelColor");
            this.buttonLabelColor.Name = "buttonLabelColor";
            this.buttonLabelColor.UseVisualStyleBackColor = true;
            this.buttonLabelColor.Click += new System.EventHandler(this.buttonLabelColor_Click);
            // 
            // buttonFont
            // 
            resources.ApplyResources(this.buttonFont, "buttonFont");
            this.buttonFont.Name = "buttonFont";
            this.buttonFont.UseVisualStyleBackColor = true;
            this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // labelFontName
            // 
            resources.ApplyResources(this.labelFontName, "labelFontName");
            this.labelFontName.Name = "labelFontName";
            // 
            // trackBarSize
            // 
            this.trackBarSize.LargeChange = 4;
            resources.ApplyResources(this.trackBarSize, "trackBarSize");
            this.trackBarSize.Maximum = 48;
            this.trackBarSize.Minimum = 4;
            this.trackBarSize.Name = "trackBarSize";
            this.trackBarSize.Value = 11;
            // 
            // buttonBGColor
            // 
            resources.ApplyResources(this.buttonBGColor, "buttonBGColor");
            this.buttonBGColor.Name = "buttonBGColor";
            this.buttonBGColor.UseVisualStyleBackColor = true;
            this.buttonBGColor.Click += new System.EventHandler(this.buttonBGColor_Click);
            // 
            // buttonBorderColor
            // 
            resources.ApplyResources(this.buttonBorderColor, "buttonBorderColor");
            this.buttonBorderColor.Name = "buttonBorderColor";
            this.buttonBorderColor.UseVisualStyleBackColor = true;
            this.buttonBorderColor.Click += new System.EventHandler(this.buttonBorderColor_Click);
            // 
            // panelLabelColor
            // 
            this.panelLabelColor.Controls.Add(this.label6);
            resources.ApplyResources(this.panelLabelColor, "panelLabelColor");
            this.panelLabelColor.Name = "panelLabelColor";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // panelBGColor
            // 
            this.panelBGColor.Controls.Add(this.label7);
            resources.ApplyResources(this.panelBGColor, "panelBGColor");
            this.panelBGColor.Name = "panelBGColor";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panelBorderColor
            // 
            this.panelBorderColor.Controls.Add(this.label8);
            resources.ApplyResources(this.panelBorderColor, "panelBorderColor");
            this.panelBorderColor.Name = "panelBorderColor";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // trackBarLabelTransparency
            // 
            this.trackBarLabelTransparency.LargeChange = 50;
            resources.ApplyResources(this.trackBarLabelTransparency, "trackBarLabelTransparency");
            this.trackBarLabelTransparency.Maximum = 255;
            this.trackBarLabelTransparency.Name = "trackBarLabelTransparency";
            this.trackBarLabelTransparency.SmallChange = 10;
            this.trackBarLabelTransparency.Value = 255;
            this.trackBarLabelTransparency.ValueChanged += new System.EventHandler(this.trackBarLabelTransparency_ValueChanged);
            // 
            // trackBarBackgroundTranspareny
            // 
            this.trackBarBackgroundTranspareny.LargeChange = 50;
            resources.ApplyResources(this.trackBarBackgroundTranspareny, "trackBarBackgroundTranspareny");
            this.trackBarBackgroundTranspareny.Maximum = 255;
            this.trackBarBackgroundTranspareny.Name = "trackBarBackgroundTranspareny";
            this.trackBarBackgroundTranspareny.SmallChange = 10;
            this.trackBarBackgroundTranspareny.Value = 255;
            this.trackBarBackgroundTranspareny.Scroll += new System.EventHandler(this.trackBarBackgroundTranspareny_Scroll);
            // 
            // trackBarBorderTranspareny
            // 
            this.trackBarBorderTranspareny.LargeChange = 50;
            resources.ApplyResources(this.trackBarBorderTranspareny, "trackBarBorderTranspareny");
            this.trackBarBorderTranspareny.Maximum = 255;
            this.trackBarBorderTranspareny.Name = "trackBarBorderTranspareny";
            this.trackBarBorderTranspareny.SmallChange = 10;
            this.trackBarBorderTranspareny.Value = 255;
            this.trackBarBorderTranspareny.Scroll += new System.EventHandler(this.trackBarBorderTranspareny_Scroll);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // checkBoxLabels
            // 
            resources.ApplyResources(this.checkBoxLabels, "checkBoxLabels");
            this.checkBoxLabels.Checked = true;
            this.checkBoxLabels.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxLabels.Name = "checkBoxLabels";
            this.checkBoxLabels.UseVisualStyleBackColor = true;
            this.checkBoxLabels.CheckedChanged += new System.EventHandler(this.checkBoxLabels_CheckedChanged);
            // 
            // checkBoxVordergrund
            // 
            resources.ApplyResources(this.checkBoxVordergrund, "checkBoxVordergrund");
            this.checkBoxVordergrund.Checked = true;
            this.checkBoxVordergrund.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVordergrund.Name = "checkBoxVordergrund";
            this.checkBoxVordergrund.UseVisualStyleBackColor = true;
            // 
            // checkBoxElevation
            // 
            resources.ApplyResources(this.checkBoxElevation, "checkBoxElevation");
            this.checkBoxElevation.Checked = true;
            this.checkBoxElevation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxElevation.Name = "checkBoxElevation";
            this.checkBoxElevation.UseVisualStyleBackColor = true;
            // 
            // groupBoxLabels
            // 
            resources.ApplyResources(this.groupBoxLabels, "groupBoxLabels");
            this.groupBoxLabels.Controls.Add(this.checkBoxLabels);
            this.groupBoxLabels.Controls.Add(this.checkBoxElevation);
            this.groupBoxLabels.Controls.Add(this.buttonLabelColor);
            this.groupBoxLabels.Controls.Add(this.checkBoxVordergrund);
            this.groupBoxLabels.Controls.Add(this.buttonFont);
            this.groupBoxLabels.Controls.Add(this.label1);
            this.groupBoxLabels.Controls.Add(this.label10);
            this.groupBoxLabels.Controls.Add(this.label2);
            this.groupBoxLabels.Controls.Add(this.trackBarBorderTranspareny);
            this.groupBoxLabels.Controls.Add(this.label3);
            this.groupBoxLabels.Controls.Add(this.trackBarBackgroundTranspareny);
            this.groupBoxLabels.Controls.Add(this.label4);
            this.groupBoxLabels.Controls.Add(this.trackBarLabelTransparency);
            this.groupBoxLabels.Controls.Add(this.label5);
            this.groupBoxLabels.Controls.Add(this.panelBGColor);
            this.groupBoxLabels.Controls.Add(this.labelFontName);
            this.groupBoxLabels.Controls.Add(this.panelBorderColor);
            this.groupBoxLabels.Controls.Add(this.trackBarSize);
            this.groupBoxLabels.Controls.Add(this.panelLabelColor);
            this.groupBoxLabels.Controls.Add(this.buttonBGColor);
            this.groupBoxLabels.Controls.Add(this.buttonBorderColor);
            this.groupBoxLabels.Name = "groupBoxLabels";
            this.groupBoxLabels.TabStop = false;
            // 
            // groupBoxWaypoints
            // 
            resources.ApplyResources(this.groupBoxWaypoints, "groupBoxWaypoints");
            this.groupBoxWaypoints.Controls.Add(this.label11);
            this.groupBoxWaypoints.Controls.Add(this.trackBarIconTransparency);
            this.groupBoxWaypoints.Controls.Add(this.label9);
            this.groupBoxWaypoints.Controls.Add(this.trackBarIconSize);
            this.groupBoxWaypoints.Name = "groupBoxWaypoints";
            this.groupBoxWaypoints.TabStop = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // trackBarIconTransparency
            // 
            this.trackBarIconTransparency.LargeChange = 25;
            resources.ApplyResources(this.trackBarIconTransparency, "trackBarIconTransparency");
            this.trackBarIconTransparency.Maximum = 100;
            this.trackBarIconTransparency.Name = "trackBarIconTransparency";
            this.trackBarIconTransparency.SmallChange = 5;
            this.trackBarIconTransparency.Value = 75;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // trackBarIconSize
            // 
            this.trackBarIconSize.LargeChange = 4;
            resources.ApplyResources(this.trackBarIconSize, "trackBarIconSize");
            this.trackBarIconSize.Maximum = 24;
            this.trackBarIconSize.Minimum = 4;
            this.trackBarIconSize.Name = "trackBarIconSize";
            this.trackBarIconSize.Value = 10;
            // 
            // LabelSettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBoxWaypoints);
            this.Controls.Add(this.groupBoxLabels);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LabelSettingsForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSize)).EndInit();
            this.panelLabelColor.ResumeLayout(false);
            this.panelLabelColor.PerformLayout();
            this.panelBGColor.ResumeLayout(false);
            this.panelBGColor.PerformLayout();
            this.panelBorderColor.ResumeLayout(false);
            this.panelBorderColor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarLabelTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBackgroundTranspareny)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBorderTranspareny)).EndInit();
            this.groupBoxLabels.ResumeLayout(false);
            this.groupBoxLabels.PerformLayout();
            this.groupBoxWaypoints.ResumeLayout(false);
            this.groupBoxWaypoints.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarIconTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarIconSize)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ColorDialog colorDialog;
        private FontDialog fontDialog;
        private Button buttonLabelColor;
        private Button buttonFont;
        private Button buttonOK;
        private Button buttonCancel;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label labelFontName;
        private TrackBar trackBarSize;
        private Button buttonBGColor;
        private Button buttonBorderColor;
        private Panel panelLabelColor;
        private Panel panelBGColor;
        private Panel panelBorderColor;
        private TrackBar trackBarLabelTransparency;
        private TrackBar trackBarBackgroundTranspareny;
        private TrackBar trackBarBorderTranspareny;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label10;
        private CheckBox checkBoxLabels;
        private CheckBox checkBoxVordergrund;
        private CheckBox checkBoxElevation;
        private GroupBox groupBoxLabels;
        private GroupBox groupBoxWaypoints;
        private Label label11;
        private TrackBar trackBarIconTransparency;
        private Label label9;
        private TrackBar trackBarIconSize;
    }
}
