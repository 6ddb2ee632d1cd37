using System.ComponentModel;
using System.Windows.Forms;

namespace Bravebex.Dialogs
{
    partial class PlacementForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlacementForm));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxLabelPosition = new System.Windows.Forms.ComboBox();
            this.trackBarAmount = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxMethode = new System.Windows.Forms.ComboBox();
            this.checkBoxAfterbruner = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAmount)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxLabelPosition
            // 
            this.comboBoxLabelPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLabelPosition.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLabelPosition, "comboBoxLabelPosition");
            this.comboBoxLabelPosition.Name = "comboBoxLabelPosition";
            this.comboBoxLabelPosition.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.comboBoxLabelPosition_Format);
            // 
            // trackBarAmount
            // 
            this.trackBarAmount.LargeChange = 20;
            resources.ApplyResources(this.trackBarAmount, "trackBarAmount");
            this.trackBarAmount.Maximum = 100;
            this.trackBarAmount.Name = "trackBarAmount";
            this.trackBarAmount.SmallChange = 10;
            this.trackBarAmount.Value = 50;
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
            // comboBoxMethode
            // 
            this.comboBoxMethode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMethode.FormattingEnabled = true;
            this.comboBoxMethode.Items.AddRange(new object[] {
            resources.GetString("comboBoxMethode.Items"),
            resources.GetString("comboBoxMethode.Items1"),
            resources.GetString("comboBoxMethode.Items2"),
            resources.GetString("comboBoxMethode.Items3")});
            resources.ApplyResources(this.comboBoxMethode, "comboBoxMethode");
            this.comboBoxMethode.Name = "comboBoxMethode";
            // 
            // checkBoxAfterbruner
            // 
            resources.ApplyResources(this.checkBoxAfterbruner, "checkBoxAfterbruner");
            this.checkBoxAfterbruner.Checked = true;
            this.checkBoxAfterbruner.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAfterbruner.Name = "checkBoxAfterbruner";
            this.checkBoxAfterbruner.UseVisualStyleBackColor = true;
            // 
            // PlacementForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkBoxAfterbruner);
            this.Controls.Add(this.comboBoxMethode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.trackBarAmount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxLabelPosition);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Name = "PlacementForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAmount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button buttonCancel;
        private Button buttonOK;
        private Label label9;
        private Label label1;
        private ComboBox comboBoxLabelPosition;
        private TrackBar trackBarAmount;
        private Label label2;
        private Label label3;
        private ComboBox comboBoxMethode;
        private CheckBox checkBoxAfterbruner;
    }
}
