namespace Bravebex.Dialogs
{
	partial class ToolsConfigForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolsConfigForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxPurgeUnusedLogs = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxPurgeEvenMoreLogs = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxOutputPfad = new System.Windows.Forms.TextBox();
            this.radioButtonDeleteNoCaches = new System.Windows.Forms.RadioButton();
            this.panelDeleteCaches = new System.Windows.Forms.Panel();
            this.radioButtonDeleteInvisible = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.radioButtonDeleteCachesRadius = new System.Windows.Forms.RadioButton();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonPath = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxSplitCountries = new System.Windows.Forms.CheckBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageGSAKDBOptimieren = new System.Windows.Forms.TabPage();
            this.label13 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbForeigenerDelete = new System.Windows.Forms.RadioButton();
            this.rbForeigenerShorten = new System.Windows.Forms.RadioButton();
            this.rbForeigenerKeep = new System.Windows.Forms.RadioButton();
            this.label12 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbFriendsDelete = new System.Windows.Forms.RadioButton();
            this.rbFriendsShorten = new System.Windows.Forms.RadioButton();
            this.rbFriendsKeep = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tabPageDBForMobile = new System.Windows.Forms.TabPage();
            this.labelInfo2 = new System.Windows.Forms.Label();
            this.tabPageCacheDichte = new System.Windows.Forms.TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.upDownDensityDeckungsgrad = new System.Windows.Forms.NumericUpDown();
            this.panelDensity7 = new System.Windows.Forms.Panel();
            this.panelDensity1 = new System.Windows.Forms.Panel();
            this.panelDensity6 = new System.Windows.Forms.Panel();
            this.panelDensity4 = new System.Windows.Forms.Panel();
            this.panelDensity3 = new System.Windows.Forms.Panel();
            this.panelDensity2 = new System.Windows.Forms.Panel();
            this.panelDensity5 = new System.Windows.Forms.Panel();
            this.panelDensity8 = new System.Windows.Forms.Panel();
            this.checkBoxDensity8 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensity7 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensity6 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensity5 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensity4 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensity3 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensity2 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensity1 = new System.Windows.Forms.CheckBox();
            this.checkBoxDensityInForeground = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.checkBoxClearUserFlag = new System.Windows.Forms.CheckBox();
            this.textBoxDoNotDeleteAge = new Bravebex.UserControls.TNumEditBox();
            this.textBoxKeepNumberOfLogs = new Bravebex.UserControls.TNumEditBox();
            this.textBoxGDAKKeepNumberOfLogs = new Bravebex.UserControls.TNumEditBox();
            this.textBoxRadius = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity8 = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity7 = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity6 = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity5 = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity4 = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity3 = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity2 = new Bravebex.UserControls.TNumEditBox();
            this.tNumEditBoxDensity1 = new Bravebex.UserControls.TNumEditBox();
            this.panelDeleteCaches.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageGSAKDBOptimieren.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPageDBForMobile.SuspendLayout();
            this.tabPageCacheDichte.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownDensityDeckungsgrad)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxPurgeUnusedLogs
            // 
            resources.ApplyResources(this.checkBoxPurgeUnusedLogs, "checkBoxPurgeUnusedLogs");
            this.checkBoxPurgeUnusedLogs.Checked = true;
            this.checkBoxPurgeUnusedLogs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPurgeUnusedLogs.Name = "checkBoxPurgeUnusedLogs";
            this.toolTip.SetToolTip(this.checkBoxPurgeUnusedLogs, resources.GetString("checkBoxPurgeUnusedLogs.ToolTip"));
            this.checkBoxPurgeUnusedLogs.UseVisualStyleBackColor = true;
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
            // checkBoxPurgeEvenMoreLogs
            // 
            resources.ApplyResources(this.checkBoxPurgeEvenMoreLogs, "checkBoxPurgeEvenMoreLogs");
            this.checkBoxPurgeEvenMoreLogs.Checked = true;
            this.checkBoxPurgeEvenMoreLogs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPurgeEvenMoreLogs.Name = "checkBoxPurgeEvenMoreLogs";
            this.toolTip.SetToolTip(this.checkBoxPurgeEvenMoreLogs, resources.GetString("checkBoxPurgeEvenMoreLogs.ToolTip"));
            this.checkBoxPurgeEvenMoreLogs.UseVisualStyleBackColor = true;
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
            // textBoxOutputPfad
            // 
            resources.ApplyResources(this.textBoxOutputPfad, "textBoxOutputPfad");
            this.textBoxOutputPfad.Name = "textBoxOutputPfad";
            // 
            // radioButtonDeleteNoCaches
            // 
            resources.ApplyResources(this.radioButtonDeleteNoCaches, "radioButtonDeleteNoCaches");
            this.radioButtonDeleteNoCaches.Checked = true;
            this.radioButtonDeleteNoCaches.Name = "radioButtonDeleteNoCaches";
            this.radioButtonDeleteNoCaches.TabStop = true;
            this.radioButtonDeleteNoCaches.UseVisualStyleBackColor = true;
            // 
            // panelDeleteCaches
            // 
            this.panelDeleteCaches.Controls.Add(this.radioButtonDeleteInvisible);
            this.panelDeleteCaches.Controls.Add(this.label5);
            this.panelDeleteCaches.Controls.Add(this.textBoxRadius);
            this.panelDeleteCaches.Controls.Add(this.radioButtonDeleteCachesRadius);
            this.panelDeleteCaches.Controls.Add(this.radioButtonDeleteNoCaches);
            resources.ApplyResources(this.panelDeleteCaches, "panelDeleteCaches");
            this.panelDeleteCaches.Name = "panelDeleteCaches";
            // 
            // radioButtonDeleteInvisible
            // 
            resources.ApplyResources(this.radioButtonDeleteInvisible, "radioButtonDeleteInvisible");
            this.radioButtonDeleteInvisible.Name = "radioButtonDeleteInvisible";
            this.radioButtonDeleteInvisible.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // radioButtonDeleteCachesRadius
            // 
            resources.ApplyResources(this.radioButtonDeleteCachesRadius, "radioButtonDeleteCachesRadius");
            this.radioButtonDeleteCachesRadius.Name = "radioButtonDeleteCachesRadius";
            this.radioButtonDeleteCachesRadius.UseVisualStyleBackColor = true;
            this.radioButtonDeleteCachesRadius.CheckedChanged += new System.EventHandler(this.radioButtonDeleteCachesRadius_CheckedChanged);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonPath
            // 
            resources.ApplyResources(this.buttonPath, "buttonPath");
            this.buttonPath.Name = "buttonPath";
            this.buttonPath.UseVisualStyleBackColor = true;
            this.buttonPath.Click += new System.EventHandler(this.buttonPath_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // checkBoxSplitCountries
            // 
            resources.ApplyResources(this.checkBoxSplitCountries, "checkBoxSplitCountries");
            this.checkBoxSplitCountries.Checked = true;
            this.checkBoxSplitCountries.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSplitCountries.Name = "checkBoxSplitCountries";
            this.checkBoxSplitCountries.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPageGSAKDBOptimieren);
            this.tabControl.Controls.Add(this.tabPageDBForMobile);
            this.tabControl.Controls.Add(this.tabPageCacheDichte);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageGSAKDBOptimieren
            // 
            this.tabPageGSAKDBOptimieren.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageGSAKDBOptimieren.Controls.Add(this.label13);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.panel2);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.label12);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.panel1);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.label11);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.label10);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.textBoxDoNotDeleteAge);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.label9);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.textBoxKeepNumberOfLogs);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.label8);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.label1);
            this.tabPageGSAKDBOptimieren.Controls.Add(this.checkBoxPurgeUnusedLogs);
            resources.ApplyResources(this.tabPageGSAKDBOptimieren, "tabPageGSAKDBOptimieren");
            this.tabPageGSAKDBOptimieren.Name = "tabPageGSAKDBOptimieren";
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rbForeigenerDelete);
            this.panel2.Controls.Add(this.rbForeigenerShorten);
            this.panel2.Controls.Add(this.rbForeigenerKeep);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // rbForeigenerDelete
            // 
            resources.ApplyResources(this.rbForeigenerDelete, "rbForeigenerDelete");
            this.rbForeigenerDelete.Name = "rbForeigenerDelete";
            this.rbForeigenerDelete.UseVisualStyleBackColor = true;
            // 
            // rbForeigenerShorten
            // 
            resources.ApplyResources(this.rbForeigenerShorten, "rbForeigenerShorten");
            this.rbForeigenerShorten.Name = "rbForeigenerShorten";
            this.rbForeigenerShorten.UseVisualStyleBackColor = true;
            // 
            // rbForeigenerKeep
            // 
            resources.ApplyResources(this.rbForeigenerKeep, "rbForeigenerKeep");
            this.rbForeigenerKeep.Checked = true;
            this.rbForeigenerKeep.Name = "rbForeigenerKeep";
            this.rbForeigenerKeep.TabStop = true;
            this.rbForeigenerKeep.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbFriendsDelete);
            this.panel1.Controls.Add(this.rbFriendsShorten);
            this.panel1.Controls.Add(this.rbFriendsKeep);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // rbFriendsDelete
            // 
            resources.ApplyResources(this.rbFriendsDelete, "rbFriendsDelete");
            this.rbFriendsDelete.Name = "rbFriendsDelete";
            this.rbFriendsDelete.UseVisualStyleBackColor = true;
            // 
            // rbFriendsShorten
            // 
            resources.ApplyResources(this.rbFriendsShorten, "rbFriendsShorten");
            this.rbFriendsShorten.Name = "rbFriendsShorten";
            this.rbFriendsShorten.UseVisualStyleBackColor = true;
            // 
            // rbFriendsKeep
            // 
            resources.ApplyResources(this.rbFriendsKeep, "rbFriendsKeep");
            this.rbFriendsKeep.Checked = true;
            this.rbFriendsKeep.Name = "rbFriendsKeep";
            this.rbFriendsKeep.TabStop = true;
            this.rbFriendsKeep.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // tabPageDBForMobile
            // 
            this.tabPageDBForMobile.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageDBForMobile.Controls.Add(this.checkBoxClearUserFlag);
            this.tabPageDBForMobile.Controls.Add(this.labelInfo2);
            this.tabPageDBForMobile.Controls.Add(this.label2);
            this.tabPageDBForMobile.Controls.Add(this.checkBoxSplitCountries);
            this.tabPageDBForMobile.Controls.Add(this.checkBoxPurgeEvenMoreLogs);
            this.tabPageDBForMobile.Controls.Add(this.buttonPath);
            this.tabPageDBForMobile.Controls.Add(this.textBoxGDAKKeepNumberOfLogs);
            this.tabPageDBForMobile.Controls.Add(this.label3);
            this.tabPageDBForMobile.Controls.Add(this.panelDeleteCaches);
            this.tabPageDBForMobile.Controls.Add(this.label4);
            this.tabPageDBForMobile.Controls.Add(this.textBoxOutputPfad);
            resources.ApplyResources(this.tabPageDBForMobile, "tabPageDBForMobile");
            this.tabPageDBForMobile.Name = "tabPageDBForMobile";
            // 
            // labelInfo2
            // 
            resources.ApplyResources(this.labelInfo2, "labelInfo2");
            this.labelInfo2.Name = "labelInfo2";
            // 
            // tabPageCacheDichte
            // 
            this.tabPageCacheDichte.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageCacheDichte.Controls.Add(this.label15);
            this.tabPageCacheDichte.Controls.Add(this.upDownDensityDeckungsgrad);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity7);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity1);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity6);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity4);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity3);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity2);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity5);
            this.tabPageCacheDichte.Controls.Add(this.panelDensity8);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity8);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity7);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity6);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity5);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity4);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity3);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity2);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensity1);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity8);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity7);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity6);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity5);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity4);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity3);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity2);
            this.tabPageCacheDichte.Controls.Add(this.tNumEditBoxDensity1);
            this.tabPageCacheDichte.Controls.Add(this.checkBoxDensityInForeground);
            this.tabPageCacheDichte.Controls.Add(this.label14);
            this.tabPageCacheDichte.Controls.Add(this.label6);
            resources.ApplyResources(this.tabPageCacheDichte, "tabPageCacheDichte");
            this.tabPageCacheDichte.Name = "tabPageCacheDichte";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // upDownDensityDeckungsgrad
            // 
            resources.ApplyResources(this.upDownDensityDeckungsgrad, "upDownDensityDeckungsgrad");
            this.upDownDensityDeckungsgrad.Name = "upDownDensityDeckungsgrad";
            this.upDownDensityDeckungsgrad.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // panelDensity7
            // 
            this.panelDensity7.BackColor = System.Drawing.Color.Black;
            this.panelDensity7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity7, "panelDensity7");
            this.panelDensity7.Name = "panelDensity7";
            this.panelDensity7.TabStop = true;
            this.panelDensity7.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // panelDensity1
            // 
            this.panelDensity1.BackColor = System.Drawing.Color.Red;
            this.panelDensity1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity1, "panelDensity1");
            this.panelDensity1.Name = "panelDensity1";
            this.panelDensity1.TabStop = true;
            this.panelDensity1.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // panelDensity6
            // 
            this.panelDensity6.BackColor = System.Drawing.Color.Cyan;
            this.panelDensity6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity6, "panelDensity6");
            this.panelDensity6.Name = "panelDensity6";
            this.panelDensity6.TabStop = true;
            this.panelDensity6.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // panelDensity4
            // 
            this.panelDensity4.BackColor = System.Drawing.Color.Fuchsia;
            this.panelDensity4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity4, "panelDensity4");
            this.panelDensity4.Name = "panelDensity4";
            this.panelDensity4.TabStop = true;
            this.panelDensity4.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // panelDensity3
            // 
            this.panelDensity3.BackColor = System.Drawing.Color.Blue;
            this.panelDensity3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity3, "panelDensity3");
            this.panelDensity3.Name = "panelDensity3";
            this.panelDensity3.TabStop = true;
            this.panelDensity3.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // panelDensity2
            // 
            this.panelDensity2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.panelDensity2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity2, "panelDensity2");
            this.panelDensity2.Name = "panelDensity2";
            this.panelDensity2.TabStop = true;
            this.panelDensity2.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // panelDensity5
            // 
            this.panelDensity5.BackColor = System.Drawing.Color.Yellow;
            this.panelDensity5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity5, "panelDensity5");
            this.panelDensity5.Name = "panelDensity5";
            this.panelDensity5.TabStop = true;
            this.panelDensity5.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // panelDensity8
            // 
            this.panelDensity8.BackColor = System.Drawing.Color.White;
            this.panelDensity8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelDensity8, "panelDensity8");
            this.panelDensity8.Name = "panelDensity8";
            this.panelDensity8.TabStop = true;
            this.panelDensity8.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // checkBoxDensity8
            // 
            resources.ApplyResources(this.checkBoxDensity8, "checkBoxDensity8");
            this.checkBoxDensity8.Name = "checkBoxDensity8";
            this.checkBoxDensity8.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensity7
            // 
            resources.ApplyResources(this.checkBoxDensity7, "checkBoxDensity7");
            this.checkBoxDensity7.Name = "checkBoxDensity7";
            this.checkBoxDensity7.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensity6
            // 
            resources.ApplyResources(this.checkBoxDensity6, "checkBoxDensity6");
            this.checkBoxDensity6.Checked = true;
            this.checkBoxDensity6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDensity6.Name = "checkBoxDensity6";
            this.checkBoxDensity6.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensity5
            // 
            resources.ApplyResources(this.checkBoxDensity5, "checkBoxDensity5");
            this.checkBoxDensity5.Name = "checkBoxDensity5";
            this.checkBoxDensity5.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensity4
            // 
            resources.ApplyResources(this.checkBoxDensity4, "checkBoxDensity4");
            this.checkBoxDensity4.Checked = true;
            this.checkBoxDensity4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDensity4.Name = "checkBoxDensity4";
            this.checkBoxDensity4.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensity3
            // 
            resources.ApplyResources(this.checkBoxDensity3, "checkBoxDensity3");
            this.checkBoxDensity3.Name = "checkBoxDensity3";
            this.checkBoxDensity3.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensity2
            // 
            resources.ApplyResources(this.checkBoxDensity2, "checkBoxDensity2");
            this.checkBoxDensity2.Checked = true;
            this.checkBoxDensity2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDensity2.Name = "checkBoxDensity2";
            this.checkBoxDensity2.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensity1
            // 
            resources.ApplyResources(this.checkBoxDensity1, "checkBoxDensity1");
            this.checkBoxDensity1.Name = "checkBoxDensity1";
            this.checkBoxDensity1.UseVisualStyleBackColor = true;
            // 
            // checkBoxDensityInForeground
            // 
            resources.ApplyResources(this.checkBoxDensityInForeground, "checkBoxDensityInForeground");
            this.checkBoxDensityInForeground.Name = "checkBoxDensityInForeground";
            this.checkBoxDensityInForeground.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 300;
            this.toolTip.AutoPopDelay = 8000;
            this.toolTip.InitialDelay = 300;
            this.toolTip.ReshowDelay = 60;
            // 
            // checkBoxClearUserFlag
            // 
            resources.ApplyResources(this.checkBoxClearUserFlag, "checkBoxClearUserFlag");
            this.checkBoxClearUserFlag.Checked = true;
            this.checkBoxClearUserFlag.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxClearUserFlag.Name = "checkBoxClearUserFlag";
            this.toolTip.SetToolTip(this.checkBoxClearUserFlag, resources.GetString("checkBoxClearUserFlag.ToolTip"));
            this.checkBoxClearUserFlag.UseVisualStyleBackColor = true;
            // 
            // textBoxDoNotDeleteAge
            // 
            this.textBoxDoNotDeleteAge.AllowNegative = false;
            this.textBoxDoNotDeleteAge.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textBoxDoNotDeleteAge.IntValue = 31;
            resources.ApplyResources(this.textBoxDoNotDeleteAge, "textBoxDoNotDeleteAge");
            this.textBoxDoNotDeleteAge.Name = "textBoxDoNotDeleteAge";
            this.textBoxDoNotDeleteAge.ReadOnly = false;
            // 
            // textBoxKeepNumberOfLogs
            // 
            this.textBoxKeepNumberOfLogs.AllowNegative = false;
            this.textBoxKeepNumberOfLogs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textBoxKeepNumberOfLogs.IntValue = 20;
            resources.ApplyResources(this.textBoxKeepNumberOfLogs, "textBoxKeepNumberOfLogs");
            this.textBoxKeepNumberOfLogs.Name = "textBoxKeepNumberOfLogs";
            this.textBoxKeepNumberOfLogs.ReadOnly = false;
            // 
            // textBoxGDAKKeepNumberOfLogs
            // 
            this.textBoxGDAKKeepNumberOfLogs.AllowNegative = false;
            this.textBoxGDAKKeepNumberOfLogs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textBoxGDAKKeepNumberOfLogs.IntValue = 8;
            resources.ApplyResources(this.textBoxGDAKKeepNumberOfLogs, "textBoxGDAKKeepNumberOfLogs");
            this.textBoxGDAKKeepNumberOfLogs.Name = "textBoxGDAKKeepNumberOfLogs";
            this.textBoxGDAKKeepNumberOfLogs.ReadOnly = false;
            // 
            // textBoxRadius
            // 
            this.textBoxRadius.AllowNegative = false;
            resources.ApplyResources(this.textBoxRadius, "textBoxRadius");
            this.textBoxRadius.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textBoxRadius.IntValue = 100;
            this.textBoxRadius.Name = "textBoxRadius";
            this.textBoxRadius.ReadOnly = false;
            // 
            // tNumEditBoxDensity8
            // 
            this.tNumEditBoxDensity8.AllowNegative = false;
            this.tNumEditBoxDensity8.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity8.IntValue = 100;
            resources.ApplyResources(this.tNumEditBoxDensity8, "tNumEditBoxDensity8");
            this.tNumEditBoxDensity8.Name = "tNumEditBoxDensity8";
            this.tNumEditBoxDensity8.ReadOnly = false;
            // 
            // tNumEditBoxDensity7
            // 
            this.tNumEditBoxDensity7.AllowNegative = false;
            this.tNumEditBoxDensity7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity7.IntValue = 80;
            resources.ApplyResources(this.tNumEditBoxDensity7, "tNumEditBoxDensity7");
            this.tNumEditBoxDensity7.Name = "tNumEditBoxDensity7";
            this.tNumEditBoxDensity7.ReadOnly = false;
            // 
            // tNumEditBoxDensity6
            // 
            this.tNumEditBoxDensity6.AllowNegative = false;
            this.tNumEditBoxDensity6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity6.IntValue = 50;
            resources.ApplyResources(this.tNumEditBoxDensity6, "tNumEditBoxDensity6");
            this.tNumEditBoxDensity6.Name = "tNumEditBoxDensity6";
            this.tNumEditBoxDensity6.ReadOnly = false;
            // 
            // tNumEditBoxDensity5
            // 
            this.tNumEditBoxDensity5.AllowNegative = false;
            this.tNumEditBoxDensity5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity5.IntValue = 30;
            resources.ApplyResources(this.tNumEditBoxDensity5, "tNumEditBoxDensity5");
            this.tNumEditBoxDensity5.Name = "tNumEditBoxDensity5";
            this.tNumEditBoxDensity5.ReadOnly = false;
            // 
            // tNumEditBoxDensity4
            // 
            this.tNumEditBoxDensity4.AllowNegative = false;
            this.tNumEditBoxDensity4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity4.IntValue = 20;
            resources.ApplyResources(this.tNumEditBoxDensity4, "tNumEditBoxDensity4");
            this.tNumEditBoxDensity4.Name = "tNumEditBoxDensity4";
            this.tNumEditBoxDensity4.ReadOnly = false;
            // 
            // tNumEditBoxDensity3
            // 
            this.tNumEditBoxDensity3.AllowNegative = false;
            this.tNumEditBoxDensity3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity3.IntValue = 15;
            resources.ApplyResources(this.tNumEditBoxDensity3, "tNumEditBoxDensity3");
            this.tNumEditBoxDensity3.Name = "tNumEditBoxDensity3";
            this.tNumEditBoxDensity3.ReadOnly = false;
            // 
            // tNumEditBoxDensity2
            // 
            this.tNumEditBoxDensity2.AllowNegative = false;
            this.tNumEditBoxDensity2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity2.IntValue = 10;
            resources.ApplyResources(this.tNumEditBoxDensity2, "tNumEditBoxDensity2");
            this.tNumEditBoxDensity2.Name = "tNumEditBoxDensity2";
            this.tNumEditBoxDensity2.ReadOnly = false;
            // 
            // tNumEditBoxDensity1
            // 
            this.tNumEditBoxDensity1.AllowNegative = false;
            this.tNumEditBoxDensity1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tNumEditBoxDensity1.IntValue = 5;
            resources.ApplyResources(this.tNumEditBoxDensity1, "tNumEditBoxDensity1");
            this.tNumEditBoxDensity1.Name = "tNumEditBoxDensity1";
            this.tNumEditBoxDensity1.ReadOnly = false;
            // 
            // ToolsConfigForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToolsConfigForm";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ToolsConfigForm_FormClosed);
            this.Load += new System.EventHandler(this.ToolsConfigForm_Load);
            this.panelDeleteCaches.ResumeLayout(false);
            this.panelDeleteCaches.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageGSAKDBOptimieren.ResumeLayout(false);
            this.tabPageGSAKDBOptimieren.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPageDBForMobile.ResumeLayout(false);
            this.tabPageDBForMobile.PerformLayout();
            this.tabPageCacheDichte.ResumeLayout(false);
            this.tabPageCacheDichte.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownDensityDeckungsgrad)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.CheckBox checkBoxPurgeUnusedLogs;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox checkBoxPurgeEvenMoreLogs;
		private Bravebex.UserControls.TNumEditBox textBoxGDAKKeepNumberOfLogs;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxOutputPfad;
		private System.Windows.Forms.RadioButton radioButtonDeleteNoCaches;
		private System.Windows.Forms.Panel panelDeleteCaches;
		private System.Windows.Forms.RadioButton radioButtonDeleteInvisible;
		private System.Windows.Forms.Label label5;
		private Bravebex.UserControls.TNumEditBox textBoxRadius;
		private System.Windows.Forms.RadioButton radioButtonDeleteCachesRadius;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonPath;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox checkBoxSplitCountries;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageGSAKDBOptimieren;
		private System.Windows.Forms.TabPage tabPageDBForMobile;
		private System.Windows.Forms.TabPage tabPageCacheDichte;
		private Bravebex.UserControls.TNumEditBox textBoxKeepNumberOfLogs;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RadioButton rbForeigenerDelete;
		private System.Windows.Forms.RadioButton rbForeigenerShorten;
		private System.Windows.Forms.RadioButton rbForeigenerKeep;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rbFriendsDelete;
		private System.Windows.Forms.RadioButton rbFriendsShorten;
		private System.Windows.Forms.RadioButton rbFriendsKeep;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private Bravebex.UserControls.TNumEditBox textBoxDoNotDeleteAge;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label labelInfo2;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.CheckBox checkBoxDensityInForeground;
		private System.Windows.Forms.Panel panelDensity8;
		private System.Windows.Forms.CheckBox checkBoxDensity8;
		private System.Windows.Forms.CheckBox checkBoxDensity7;
		private System.Windows.Forms.CheckBox checkBoxDensity6;
		private System.Windows.Forms.CheckBox checkBoxDensity5;
		private System.Windows.Forms.CheckBox checkBoxDensity4;
		private System.Windows.Forms.CheckBox checkBoxDensity3;
		private System.Windows.Forms.CheckBox checkBoxDensity2;
		private System.Windows.Forms.CheckBox checkBoxDensity1;
		private UserControls.TNumEditBox tNumEditBoxDensity8;
		private UserControls.TNumEditBox tNumEditBoxDensity7;
		private UserControls.TNumEditBox tNumEditBoxDensity6;
		private UserControls.TNumEditBox tNumEditBoxDensity5;
		private UserControls.TNumEditBox tNumEditBoxDensity4;
		private UserControls.TNumEditBox tNumEditBoxDensity3;
		private UserControls.TNumEditBox tNumEditBoxDensity2;
		private UserControls.TNumEditBox tNumEditBoxDensity1;
		private System.Windows.Forms.Panel panelDensity7;
		private System.Windows.Forms.Panel panelDensity1;
		private System.Windows.Forms.Panel panelDensity6;
		private System.Windows.Forms.Panel panelDensity4;
		private System.Windows.Forms.Panel panelDensity3;
        private System.Windows.Forms.Panel panelDensity2;
        private System.Windows.Forms.Panel panelDensity5;
        private System.Windows.Forms.Label label15;
        public System.Windows.Forms.NumericUpDown upDownDensityDeckungsgrad;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.CheckBox checkBoxClearUserFlag;
    }
}
