/*
 * Shows a statistics window for the main form's waypoints: the total count, plus the count,
 * bounding corners, box midpoint and mean position of the waypoints whose markers are visible. It
 * also shows a grid bound to the main form's MaxCacheDensities list. Assigning the BravebexForm
 * property wires everything up, and UpdateAll recomputes the figures from the main form's current
 * state whenever it is called. Clipboard buttons copy the shown coordinate text, and closing the
 * window unchecks the main form's menu entry for it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ch.taldevik.GPXLib;

namespace Bravebex.Dialogs
{
	public class InfoForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Main form that supplies waypoints, markers and densities; UpdateAll and the event
		/// handlers dereference it, so it must be assigned through the property before they run.
		/// </summary>
		protected BravebexForm bravebexForm;
		private System.Windows.Forms.CheckBox checkBoxVordergrund;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxAnazhlWegpunkte;
		private System.Windows.Forms.TextBox textBoxAnzahlSichtbarerWegpunkte;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxSoutWestBorder;
		private System.Windows.Forms.TextBox textBoxNorthEastBorder;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxMittelpunkt;
		private System.Windows.Forms.TextBox textBoxSchwerpunkt;
		private System.Windows.Forms.Button buttonClipboardSW;
		private System.Windows.Forms.Button buttonClipboardNE;
		private System.Windows.Forms.Button buttonClipboardMittelpunkt;
		private System.Windows.Forms.Button buttonClippboardSchwerpunkt;
		private System.Windows.Forms.GroupBox groupBoxSichtbare;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.DataGridView dataGridViewCacheDichte;
		private System.Windows.Forms.DataGridViewTextBoxColumn colAnzahl;
		private System.Windows.Forms.DataGridViewTextBoxColumn colCenter;
		private System.Windows.Forms.DataGridViewTextBoxColumn colRadius;
		private System.Windows.Forms.DataGridViewButtonColumn colCopyClipboard;

		public InfoForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The setter stores the form before calling UpdateAll, which reads it; checking the box
		/// raises CheckedChanged, which makes the window topmost.
		/// </summary>
		public BravebexForm BravebexForm
		{
			set
			{
				bravebexForm = value;
				UpdateAll();
				checkBoxVordergrund.Checked = true;
				dataGridViewCacheDichte.DataSource = bravebexForm.MaxCacheDensities;
			}
			get
			{
				return bravebexForm;
			}
		}

		/// <summary>
		/// Diese Unterprozedur stößt manuell ein komplettes Update des Datenblattes an.
		/// </summary>
		public void UpdateAll()
		{		
			textBoxAnazhlWegpunkte.Text = bravebexForm.Waypoints.Count.ToString();

			// Each extreme starts at the opposite end of its valid range, so the first visible
			// waypoint replaces all four.
			int countVisible = 0;
			double north = -90;
			double south = 90;
			double west = 180;
			double east = -180;
			double latSum = 0;
			double lonSum = 0;
			foreach (GCMarker marker in bravebexForm.WpToMarker.Values)
			{
				if (marker.IsVisible)
				{
					countVisible++;

					Waypoint wp = marker.Waypoint;
					north = Math.Max(north, wp.Lat);
					south = Math.Min(south, wp.Lat);
					east = Math.Max(east, wp.Lon);
					west = Math.Min(west, wp.Lon);

					latSum += wp.Lat;
					lonSum += wp.Lon;
				}
			}

			textBoxAnzahlSichtbarerWegpunkte.Text = countVisible.ToString();
			// With no visible markers the division below would be by zero, so the coordinate boxes
			// are cleared instead.
			if (countVisible > 0)
			{
				WGS84Coordinate sw = new WGS84Coordinate(south, west);
				textBoxSoutWestBorder.Text = sw.ToGCString();

				WGS84Coordinate ne = new WGS84Coordinate(north, east);
				textBoxNorthEastBorder.Text = ne.ToGCString();

				// Midpoint is the centre of the bounding box, while the next value is the
				// arithmetic mean: for visible latitudes 47, 47 and 50 the midpoint gives 48.5 and
				// the mean gives 48.
				WGS84Coordinate midPoint = new WGS84Coordinate((north + south) / 2, (east + west) / 2);
				textBoxMittelpunkt.Text = midPoint.ToGCString();

				WGS84Coordinate center = new WGS84Coordinate(latSum / countVisible, lonSum / countVisible);
				textBoxSchwerpunkt.Text = center.ToGCString();
			}
			else
			{
				textBoxSoutWestBorder.Text = "";
				textBoxNorthEastBorder.Text = "";
				textBoxMittelpunkt.Text = "";
				textBoxSchwerpunkt.Text = "";
			}
		}

		private void checkBoxVordergrund_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the window above other windows while the box is checked.
			TopMost = checkBoxVordergrund.Checked;
		}

		private void InfoForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Keeps the main form's menu check mark in step with the window being closed.
			bravebexForm.infoFensterMenuItem.Checked = false;
		}

		protected override void Dispose( bool disposing )
		{
		}

		private void buttonClipboardSW_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(textBoxSoutWestBorder.Text);
		}

		private void buttonClipboardNE_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(textBoxNorthEastBorder.Text);
		}

		private void buttonClipboardMittelpunkt_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(textBoxMittelpunkt.Text);
		}

		private void buttonClippboardSchwerpunkt_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(textBoxSchwerpunkt.Text);
		}

		private void dataGridViewCacheDichte_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Bound values are raw objects, so coordinates are shown in GC notation and radii are
			// rounded up with a unit, for example 123.2 becomes "124m".
			if (e.ColumnIndex == colCenter.Index && e.Value is WGS84Coordinate)
			{
				e.Value = ((WGS84Coordinate)e.Value).ToGCString();
			}
			else if (e.ColumnIndex == colRadius.Index && e.Value is double)
			{
				e.Value = Math.Ceiling((double)e.Value) + "m";
			}
		}

		private void dataGridViewCacheDichte_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header clicks report row -1 and are ignored; the row index is used directly as the
			// index into MaxCacheDensities.
			if (e.ColumnIndex == colCopyClipboard.Index && e.RowIndex >= 0)
			{
				Cursor = Cursors.WaitCursor;
				Clipboard.SetText(bravebexForm.MaxCacheDensities[e.RowIndex].Center.ToGCString());
				Cursor = Cursors.Default;
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Builds the controls, binds the grid columns to the Anzahl, Center and Radius properties,
		/// and hooks up the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxVordergrund = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxAnazhlWegpunkte = new System.Windows.Forms.TextBox();
			this.textBoxAnzahlSichtbarerWegpunkte = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxSoutWestBorder = new System.Windows.Forms.TextBox();
			this.textBoxNorthEastBorder = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxMittelpunkt = new System.Windows.Forms.TextBox();
			this.textBoxSchwerpunkt = new System.Windows.Forms.TextBox();
			this.buttonClipboardSW = new System.Windows.Forms.Button();
			this.buttonClipboardNE = new System.Windows.Forms.Button();
			this.buttonClipboardMittelpunkt = new System.Windows.Forms.Button();
			this.buttonClippboardSchwerpunkt = new System.Windows.Forms.Button();
			this.groupBoxSichtbare = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.dataGridViewCacheDichte = new System.Windows.Forms.DataGridView();
			this.colAnzahl = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colCenter = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colRadius = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colCopyClipboard = new System.Windows.Forms.DataGridViewButtonColumn();
			this.groupBoxSichtbare.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewCacheDichte)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBoxVordergrund
			// 
			this.checkBoxVordergrund.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxVordergrund.AutoSize = true;
			this.checkBoxVordergrund.Location = new System.Drawing.Point(348, 12);
			this.checkBoxVordergrund.Name = "checkBoxVordergrund";
			this.checkBoxVordergrund.Size = new System.Drawing.Size(84, 17);
			this.checkBoxVordergrund.TabIndex = 0;
			this.checkBoxVordergrund.Text = "Vordergrund";
			this.checkBoxVordergrund.UseVisualStyleBackColor = true;
			this.checkBoxVordergrund.CheckedChanged += new System.EventHandler(this.checkBoxVordergrund_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 58);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(101, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Anzahl Wegpunkte:";
			// 
			// textBoxAnazhlWegpunkte
			// 
			this.textBoxAnazhlWegpunkte.Location = new System.Drawing.Point(181, 50);
			this.textBoxAnazhlWegpunkte.Name = "textBoxAnazhlWegpunkte";
			this.textBoxAnazhlWegpunkte.ReadOnly = true;
			this.textBoxAnazhlWegpunkte.Size = new System.Drawing.Size(120, 20);
			this.textBoxAnazhlWegpunkte.TabIndex = 2;
			// 
			// textBoxAnzahlSichtbarerWegpunkte
			// 
			this.textBoxAnzahlSichtbarerWegpunkte.Location = new System.Drawing.Point(174, 19);
			this.textBoxAnzahlSichtbarerWegpunkte.Name = "textBoxAnzahlSichtbarerWegpunkte";
			this.textBoxAnzahlSichtbarerWegpunkte.ReadOnly = true;
			this.textBoxAnzahlSichtbarerWegpunkte.Size = new System.Drawing.Size(120, 20);
			this.textBoxAnzahlSichtbarerWegpunkte.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 27);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(42, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Anzahl:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 51);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(115, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Südwestlichster Punkt:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 75);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(111, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Nordöstlichster Punkt:";
			// 
			// textBoxSoutWestBorder
			// 
			this.textBoxSoutWestBorder.Location = new System.Drawing.Point(174, 48);
			this.textBoxSoutWestBorder.Name = "textBoxSoutWestBorder";
			this.textBoxSoutWestBorder.ReadOnly = true;
			this.textBoxSoutWestBorder.Size = new System.Drawing.Size(120, 20);
			this.textBoxSoutWestBorder.TabIndex = 7;
			// 
			// textBoxNorthEastBorder
			// 
			this.textBoxNorthEastBorder.Location = new System.Drawing.Point(174, 72);
			this.textBoxNorthEastBorder.Name = "textBoxNorthEastBorder";
			this.textBoxNorthEastBorder.ReadOnly = true;
			this.textBoxNorthEastBorder.Size = new System.Drawing.Size(120, 20);
			this.textBoxNorthEastBorder.TabIndex = 8;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 98);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(62, 13);
			this.label5.TabIndex = 9;
			this.label5.Text = "Mittelpunkt:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 121);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(73, 13);
			this.label6.TabIndex = 10;
			this.label6.Text = "Schwerpunkt:";
			// 
			// textBoxMittelpunkt
			// 
			this.textBoxMittelpunkt.Location = new System.Drawing.Point(174, 95);
			this.textBoxMittelpunkt.Name = "textBoxMittelpunkt";
			this.textBoxMittelpunkt.ReadOnly = true;
			this.textBoxMittelpunkt.Size = new System.Drawing.Size(120, 20);
			this.textBoxMittelpunkt.TabIndex = 11;
			// 
			// textBoxSchwerpunkt
			// 
			this.textBoxSchwerpunkt.Location = new System.Drawing.Point(174, 121);
			this.textBoxSchwerpunkt.Name = "textBoxSchwerpunkt";
			this.textBoxSchwerpunkt.ReadOnly = true;
			this.textBoxSchwerpunkt.Size = new System.Drawing.Size(120, 20);
			this.textBoxSchwerpunkt.TabIndex = 12;
			// 
			// buttonClipboardSW
			// 
			this.buttonClipboardSW.Image = global::Bravebex.Properties.Resources.clipboard20;
			this.buttonClipboardSW.Location = new System.Drawing.Point(300, 46);
			this.buttonClipboardSW.Name = "buttonClipboardSW";
			this.buttonClipboardSW.Size = new System.Drawing.Size(29, 23);
			this.buttonClipboardSW.TabIndex = 13;
			this.buttonClipboardSW.UseVisualStyleBackColor = true;
			this.buttonClipboardSW.Click += new System.EventHandler(this.buttonClipboardSW_Click);
			// 
			// buttonClipboardNE
			// 
			this.buttonClipboardNE.Image = global::Bravebex.Properties.Resources.clipboard20;
			this.buttonClipboardNE.Location = new System.Drawing.Point(300, 70);
			this.buttonClipboardNE.Name = "buttonClipboardNE";
			this.buttonClipboardNE.Size = new System.Drawing.Size(29, 23);
			this.buttonClipboardNE.TabIndex = 14;
			this.buttonClipboardNE.UseVisualStyleBackColor = true;
			this.buttonClipboardNE.Click += new System.EventHandler(this.buttonClipboardNE_Click);
			// 
			// buttonClipboardMittelpunkt
			// 
			this.buttonClipboardMittelpunkt.Image = global::Bravebex.Properties.Resources.clipboard20;
			this.buttonClipboardMittelpunkt.Location = new System.Drawing.Point(300, 93);
			this.buttonClipboardMittelpunkt.Name = "buttonClipboardMittelpunkt";
			this.buttonClipboardMittelpunkt.Size = new System.Drawing.Size(29, 23);
			this.buttonClipboardMittelpunkt.TabIndex = 15;
			this.buttonClipboardMittelpunkt.UseVisualStyleBackColor = true;
			this.buttonClipboardMittelpunkt.Click += new System.EventHandler(this.buttonClipboardMittelpunkt_Click);
			// 
			// buttonClippboardSchwerpunkt
			// 
			this.buttonClippboardSchwerpunkt.Image = global::Bravebex.Properties.Resources.clipboard20;
			this.buttonClippboardSchwerpunkt.Location = new System.Drawing.Point(300, 116);
			this.buttonClippboardSchwerpunkt.Name = "buttonClippboardSchwerpunkt";
			this.buttonClippboardSchwerpunkt.Size = new System.Drawing.Size(29, 23);
			this.buttonClippboardSchwerpunkt.TabIndex = 16;
			this.buttonClippboardSchwerpunkt.UseVisualStyleBackColor = true;
			this.buttonClippboardSchwerpunkt.Click += new System.EventHandler(this.buttonClippboardSchwerpunkt_Click);
			// 
			// groupBoxSichtbare
			// 
			this.groupBoxSichtbare.Controls.Add(this.label2);
			this.groupBoxSichtbare.Controls.Add(this.buttonClippboardSchwerpunkt);
			this.groupBoxSichtbare.Controls.Add(this.textBoxAnzahlSichtbarerWegpunkte);
			this.groupBoxSichtbare.Controls.Add(this.buttonClipboardMittelpunkt);
			this.groupBoxSichtbare.Controls.Add(this.label3);
			this.groupBoxSichtbare.Controls.Add(this.buttonClipboardNE);
			this.groupBoxSichtbare.Controls.Add(this.label4);
			this.groupBoxSichtbare.Controls.Add(this.buttonClipboardSW);
			this.groupBoxSichtbare.Controls.Add(this.textBoxSoutWestBorder);
			this.groupBoxSichtbare.Controls.Add(this.textBoxSchwerpunkt);
			this.groupBoxSichtbare.Controls.Add(this.textBoxNorthEastBorder);
			this.groupBoxSichtbare.Controls.Add(this.textBoxMittelpunkt);
			this.groupBoxSichtbare.Controls.Add(this.label5);
			this.groupBoxSichtbare.Controls.Add(this.label6);
			this.groupBoxSichtbare.Location = new System.Drawing.Point(7, 80);
			this.groupBoxSichtbare.Name = "groupBoxSichtbare";
			this.groupBoxSichtbare.Size = new System.Drawing.Size(335, 151);
			this.groupBoxSichtbare.TabIndex = 17;
			this.groupBoxSichtbare.TabStop = false;
			this.groupBoxSichtbare.Text = "Sichtbare Wegpunkte";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.dataGridViewCacheDichte);
			this.groupBox1.Location = new System.Drawing.Point(13, 238);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(413, 165);
			this.groupBox1.TabIndex = 18;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Maximale Cache Dichte";
			// 
			// dataGridViewCacheDichte
			// 
			this.dataGridViewCacheDichte.AllowUserToAddRows = false;
			this.dataGridViewCacheDichte.AllowUserToDeleteRows = false;
			this.dataGridViewCacheDichte.AllowUserToOrderColumns = true;
			this.dataGridViewCacheDichte.AllowUserToResizeRows = false;
			this.dataGridViewCacheDichte.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewCacheDichte.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colAnzahl,
            this.colCenter,
            this.colRadius,
            this.colCopyClipboard});
			this.dataGridViewCacheDichte.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewCacheDichte.Location = new System.Drawing.Point(3, 16);
			this.dataGridViewCacheDichte.MultiSelect = false;
			this.dataGridViewCacheDichte.Name = "dataGridViewCacheDichte";
			this.dataGridViewCacheDichte.ReadOnly = true;
			this.dataGridViewCacheDichte.RowHeadersVisible = false;
			this.dataGridViewCacheDichte.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewCacheDichte.Size = new System.Drawing.Size(407, 146);
			this.dataGridViewCacheDichte.TabIndex = 0;
			this.dataGridViewCacheDichte.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewCacheDichte_CellContentClick);
			this.dataGridViewCacheDichte.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewCacheDichte_CellFormatting);
			// 
			// colAnzahl
			// 
			this.colAnzahl.DataPropertyName = "Anzahl";
			this.colAnzahl.HeaderText = "Anzahl";
			this.colAnzahl.Name = "colAnzahl";
			this.colAnzahl.ReadOnly = true;
			this.colAnzahl.Width = 50;
			// 
			// colCenter
			// 
			this.colCenter.DataPropertyName = "Center";
			this.colCenter.HeaderText = "Zentrum";
			this.colCenter.Name = "colCenter";
			this.colCenter.ReadOnly = true;
			this.colCenter.Width = 150;
			// 
			// colRadius
			// 
			this.colRadius.DataPropertyName = "Radius";
			this.colRadius.HeaderText = "Radius";
			this.colRadius.Name = "colRadius";
			this.colRadius.ReadOnly = true;
			// 
			// colCopyClipboard
			// 
			this.colCopyClipboard.HeaderText = "Copy";
			this.colCopyClipboard.Name = "colCopyClipboard";
			this.colCopyClipboard.ReadOnly = true;
			this.colCopyClipboard.Text = "Copy";
			this.colCopyClipboard.UseColumnTextForButtonValue = true;
			this.colCopyClipboard.Width = 80;
			// 
			// InfoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(438, 415);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBoxSichtbare);
			this.Controls.Add(this.textBoxAnazhlWegpunkte);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBoxVordergrund);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "InfoForm";
			this.Text = "Infos und Statistik";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InfoForm_FormClosing);
			this.groupBoxSichtbare.ResumeLayout(false);
			this.groupBoxSichtbare.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewCacheDichte)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
