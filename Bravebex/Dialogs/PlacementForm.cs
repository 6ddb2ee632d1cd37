/*
 * Edits shared label placement settings. The constructor loads them from ForceDirectedLabeling and
 * PlacementManager.Instance into the controls, and only the OK click writes them back, so Cancel
 * changes nothing.
 */
using System;
using System.Windows.Forms;
using LabelPlacement;
using Bravebex.Utils;

namespace Bravebex.Dialogs
{
    public partial class PlacementForm : Form
    {
        public PlacementForm()
        {
            InitializeComponent();
            comboBoxLabelPosition.DataSource = Enum.GetValues(typeof(LabelPos.POSITION));
            // This must follow the DataSource assignment, because the item can only be selected
            // once it is in the bound list.
            comboBoxLabelPosition.SelectedItem = ForceDirectedLabeling.PREFERRED_POSITION;

            // The combo's item order must match the numeric order of the enum.
            comboBoxMethode.SelectedIndex = (int)PlacementManager.Instance.Methode;
            trackBarAmount.Value = PlacementManager.Instance.Menge;
            checkBoxAfterbruner.Checked = PlacementManager.Instance.PerformAfterburner;
        }

        #region Events

        private void buttonOK_Click(object sender, EventArgs e)
        {
            ForceDirectedLabeling.PREFERRED_POSITION = (LabelPos.POSITION)comboBoxLabelPosition.SelectedItem;
            PlacementManager.Instance.Menge = trackBarAmount.Value;
            PlacementManager.Instance.PerformAfterburner = checkBoxAfterbruner.Checked;
            PlacementManager.Instance.Methode = (PlacementManager.METHODE)comboBoxMethode.SelectedIndex;
        }

        /// <summary>
        /// Displays each position's description, while SelectedItem keeps the enum value.
        /// </summary>
        private void comboBoxLabelPosition_Format(object sender, ListControlConvertEventArgs e)
        {
            LabelPos.POSITION item = (LabelPos.POSITION)e.Value;
            e.Value = EnumHelper.GetDescription(item);
        }

        #endregion
    }
}
