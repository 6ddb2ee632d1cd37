/*
 * A small label that shows, once per second, the available physical memory and the managed heap
 * size in megabytes, as "available/used". The designer-set Timer drives UpdateInfo; a double-click
 * forces a garbage collection and refreshes at once, tinting the label pink meanwhile.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bravebex.Controls
{
	public class MemoryIndicator : UserControl
	{
		private System.ComponentModel.IContainer components;
		private Label memoryLabel;
		private Timer updateTimer;

		public MemoryIndicator()
		{
			InitializeComponent();
		}
		private void memoryLabel_DoubleClick(object sender, EventArgs e)
		{
			Color col = memoryLabel.BackColor;
			memoryLabel.BackColor = Color.LightPink;
			// Lets the pink color paint before the blocking collection.
			Application.DoEvents();
			GC.Collect();
			UpdateInfo();
			// Holds the pink for 200 ms on the UI thread before restoring the old color.
			System.Threading.Thread.Sleep(200);
			memoryLabel.BackColor = col;
		}
		private void updateTimer_Tick(object sender, EventArgs e)
		{
			UpdateInfo();
		}
		protected void UpdateInfo()
		{
			// Calls from other threads are posted to the UI thread, where the label must be
			// changed.
			if (InvokeRequired)
			{
				BeginInvoke(new BravebexForm.VoidVoidEventHandler(UpdateInfo));
			}
			else
			{
				// Integer division truncates: 157,286,400 bytes gives 150 MB.
				int mbsGcMemoryUsed = (int)(GC.GetTotalMemory(false) / 1024 / 1024);
				int mbsWinAvailable = (int)(new Microsoft.VisualBasic.Devices.ComputerInfo().AvailablePhysicalMemory / 1024 / 1024);
				memoryLabel.Text = mbsWinAvailable + "/" + mbsGcMemoryUsed;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.memoryLabel = new Label();
			this.updateTimer = new Timer(this.components);
			this.SuspendLayout();
			// 
			// memoryLabel
			// 
			this.memoryLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.memoryLabel.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.memoryLabel.Location = new Point(0, 0);
			this.memoryLabel.Name = "memoryLabel";
			this.memoryLabel.Size = new Size(50, 11);
			this.memoryLabel.TabIndex = 0;
			this.memoryLabel.Text = "9999/999";
			this.memoryLabel.TextAlign = ContentAlignment.MiddleCenter;
			this.memoryLabel.DoubleClick += new EventHandler(this.memoryLabel_DoubleClick);
			// 
			// updateTimer
			// 
			this.updateTimer.Enabled = true;
			this.updateTimer.Interval = 1000;
			this.updateTimer.Tick += new EventHandler(this.updateTimer_Tick);
			// 
			// MemoryIndicator
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.memoryLabel);
			this.Name = "MemoryIndicator";
			this.Size = new Size(50, 11);
			this.ResumeLayout(false);
		}
	}
}
