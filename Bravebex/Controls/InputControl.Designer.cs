namespace Bravebex.Controls
{
  partial class InputControl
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.fileNameCombobox = new System.Windows.Forms.ComboBox();
      this.filterCombobox = new System.Windows.Forms.ComboBox();
      this.splitContainer = new System.Windows.Forms.SplitContainer();
      this.textBoxWaypoints = new System.Windows.Forms.TextBox();
      this.buttonWaypoints = new System.Windows.Forms.Button();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // fileNameCombobox
      // 
      this.fileNameCombobox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.fileNameCombobox.DropDownWidth = 500;
      this.fileNameCombobox.Font = new System.Drawing.Font("Verdana", 6.75F);
      this.fileNameCombobox.Location = new System.Drawing.Point(0, 0);
      this.fileNameCombobox.Name = "fileNameCombobox";
      this.fileNameCombobox.Size = new System.Drawing.Size(192, 20);
      this.fileNameCombobox.TabIndex = 0;
      this.fileNameCombobox.Text = "test.gpx";
      this.fileNameCombobox.SelectedIndexChanged += new System.EventHandler(this.combobox_SelectedIndexChanged);
      this.fileNameCombobox.TextChanged += new System.EventHandler(this.fileNameCombobox_TextChanged);
      this.fileNameCombobox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.combobox_KeyPress);
      // 
      // filterCombobox
      // 
      this.filterCombobox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.filterCombobox.DropDownWidth = 700;
      this.filterCombobox.Font = new System.Drawing.Font("Verdana", 6.75F);
      this.filterCombobox.Location = new System.Drawing.Point(0, 0);
      this.filterCombobox.Name = "filterCombobox";
      this.filterCombobox.Size = new System.Drawing.Size(209, 20);
      this.filterCombobox.TabIndex = 1;
      this.filterCombobox.SelectedIndexChanged += new System.EventHandler(this.combobox_SelectedIndexChanged);
      this.filterCombobox.TextChanged += new System.EventHandler(this.filterCombobox_TextChanged);
      this.filterCombobox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.combobox_KeyPress);
      // 
      // splitContainer
      // 
      this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer.Location = new System.Drawing.Point(0, 0);
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.fileNameCombobox);
      this.splitContainer.Panel1MinSize = 50;
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.Controls.Add(this.filterCombobox);
      this.splitContainer.Panel2.Controls.Add(this.textBoxWaypoints);
      this.splitContainer.Panel2.Controls.Add(this.buttonWaypoints);
      this.splitContainer.Panel2MinSize = 100;
      this.splitContainer.Size = new System.Drawing.Size(482, 20);
      this.splitContainer.SplitterDistance = 192;
      this.splitContainer.SplitterWidth = 3;
      this.splitContainer.TabIndex = 3;
      // 
      // textBoxWaypoints
      // 
      this.textBoxWaypoints.Dock = System.Windows.Forms.DockStyle.Right;
      this.textBoxWaypoints.Location = new System.Drawing.Point(209, 0);
      this.textBoxWaypoints.MaxLength = 6;
      this.textBoxWaypoints.Name = "textBoxWaypoints";
      this.textBoxWaypoints.Size = new System.Drawing.Size(53, 20);
      this.textBoxWaypoints.TabIndex = 4;
      this.textBoxWaypoints.Text = "   ";
      this.toolTip.SetToolTip(this.textBoxWaypoints, "* = Alle\r\nF = Final Location\r\nP = Parking Area\r\nQ = Virtual Stage\r\nR = Reference Point\r\nS = Physical Stage\r\nT = Trailhead\r\n");
      // 
      // buttonWaypoints
      // 
      this.buttonWaypoints.Dock = System.Windows.Forms.DockStyle.Right;
      this.buttonWaypoints.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.buttonWaypoints.Location = new System.Drawing.Point(262, 0);
      this.buttonWaypoints.Name = "buttonWaypoints";
      this.buttonWaypoints.Size = new System.Drawing.Size(25, 20);
      this.buttonWaypoints.TabIndex = 3;
      this.buttonWaypoints.Text = "…";
      this.buttonWaypoints.UseVisualStyleBackColor = true;
      this.buttonWaypoints.Click += new System.EventHandler(this.buttonWaypoints_Click);
      // 
      // toolTip
      // 
      this.toolTip.AutoPopDelay = 10000;
      this.toolTip.InitialDelay = 300;
      this.toolTip.ReshowDelay = 60;
      // 
      // InputControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer);
      this.Name = "InputControl";
      this.Size = new System.Drawing.Size(482, 20);
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      this.splitContainer.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
      this.splitContainer.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.ComboBox fileNameCombobox;
    private System.Windows.Forms.ComboBox filterCombobox;
    public System.Windows.Forms.SplitContainer splitContainer;
    private System.Windows.Forms.TextBox textBoxWaypoints;
    private System.Windows.Forms.Button buttonWaypoints;
    private System.Windows.Forms.ToolTip toolTip;
  }
}
