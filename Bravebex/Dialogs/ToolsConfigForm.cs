/*
 * A settings dialog that fills its controls from the application profile when it is constructed
 * and writes the same values back when OK is clicked. Each value lives under the "Density" or
 * "Tools" section, and the constructor supplies a default for any key that is missing. The profile
 * is only written in buttonOK_Click, so closing by Cancel leaves the stored settings as they were.
 * The colour panels and the path button edit control state through standard dialogs before
 * anything is saved. A static field carries the selected tab from one instance of the dialog to
 * the next: it is saved on FormClosed and restored on Load.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using Bravebex.Utils;

namespace Bravebex.Dialogs {
	public partial class ToolsConfigForm : Form {

		public enum LOGS_MODE { KEEP, SHORTEN, DELETE };

		/// <summary>
		/// Fetched once in the constructor; the constructor reads from this same instance and
		/// buttonOK_Click writes back to it.
		/// </summary>
		private AMS.Profile.Profile profile;

		/// <summary>
		/// Static, so the value outlives each dialog instance for the rest of the process. It
		/// starts at 0, so the first opening shows the first tab.
		/// </summary>
		protected static int lastUsedTabPage;

		/// <summary>
		/// InitializeComponent has to run first, because the controls are null until it creates
		/// them. The profile values read afterwards then replace the defaults set in the designer.
		/// </summary>
		public ToolsConfigForm() {
			InitializeComponent();

			// get actual profile
			profile = AMS.Profile.FormHelper.GetProfile();

			checkBoxDensityInForeground.Checked = profile.GetValue("Density", "DensityInForeground", false);
			// Opacity is stored as an int with a default of 50, and is cast to double for the
			// helper.
			SpinUpDownHelper.Value(upDownDensityDeckungsgrad, (double)profile.GetValue("Density", "Opacity", 50));

			// When a key is missing, these defaults decide the state; they tick levels 1 to 4
			// whatever the designer had checked.
			checkBoxDensity1.Checked = profile.GetValue("Density", "Active1", true);
			checkBoxDensity2.Checked = profile.GetValue("Density", "Active2", true);
			checkBoxDensity3.Checked = profile.GetValue("Density", "Active3", true);
			checkBoxDensity4.Checked = profile.GetValue("Density", "Active4", true);
			checkBoxDensity5.Checked = profile.GetValue("Density", "Active5", false);
			checkBoxDensity6.Checked = profile.GetValue("Density", "Active6", false);
			checkBoxDensity7.Checked = profile.GetValue("Density", "Active7", false);
			checkBoxDensity8.Checked = profile.GetValue("Density", "Active8", false);

			tNumEditBoxDensity1.IntValue = profile.GetValue("Density", "Number1", 5);
			tNumEditBoxDensity2.IntValue = profile.GetValue("Density", "Number2", 10);
			tNumEditBoxDensity3.IntValue = profile.GetValue("Density", "Number3", 15);
			tNumEditBoxDensity4.IntValue = profile.GetValue("Density", "Number4", 20);
			tNumEditBoxDensity5.IntValue = profile.GetValue("Density", "Number5", 30);
			tNumEditBoxDensity6.IntValue = profile.GetValue("Density", "Number6", 50);
			tNumEditBoxDensity7.IntValue = profile.GetValue("Density", "Number7", 80);
			tNumEditBoxDensity8.IntValue = profile.GetValue("Density", "Number8", 100);

			// Colours are stored as ARGB ints; FromArgb here and ToArgb in buttonOK_Click convert
			// in both directions.
			panelDensity1.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color1", Color.Red.ToArgb()));
            panelDensity2.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color2", Color.Green.ToArgb()));
            panelDensity3.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color3", Color.Blue.ToArgb()));
            panelDensity4.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color4", Color.Fuchsia.ToArgb()));
            panelDensity5.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color5", Color.Yellow.ToArgb()));
            panelDensity6.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color6", Color.Cyan.ToArgb()));
            panelDensity7.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color7", Color.Black.ToArgb()));
			panelDensity8.BackColor = System.Drawing.Color.FromArgb(profile.GetValue("Density", "Color8", Color.White.ToArgb()));

            checkBoxPurgeEvenMoreLogs.Checked = profile.GetValue("Tools", "PurgeEvenMoreLogs", true);
            checkBoxClearUserFlag.Checked = profile.GetValue("Tools", "ClearUserFlag", true);
            // GDAKKeepNumberOfLogs and KeepRadius are stored as strings and go through Text, while
            // KeepNumberOfLogs and DoNotDeleteAge are ints set through IntValue. Keep each key's
            // type the same in the constructor and in buttonOK_Click.
            textBoxGDAKKeepNumberOfLogs.Text = profile.GetValue("Tools", "GDAKKeepNumberOfLogs", "8");
			textBoxOutputPfad.Text = profile.GetValue("Tools", "OutputPath", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
			// These three radio buttons share panelDeleteCaches. Setting one to true unchecks its
			// siblings, and setting one to false checks nothing else. So the last stored true
			// wins: for example, if DeleteNoCaches and DeleteDeleteInvisible were both true, only
			// Invisible ends up selected.
			radioButtonDeleteNoCaches.Checked = profile.GetValue("Tools", "DeleteNoCaches", true);
			radioButtonDeleteCachesRadius.Checked = profile.GetValue("Tools", "DeleteCachesRadius", false);
			radioButtonDeleteInvisible.Checked = profile.GetValue("Tools", "DeleteDeleteInvisible", false);
			textBoxRadius.Text = profile.GetValue("Tools", "KeepRadius", "100");
            checkBoxSplitCountries.Checked = profile.GetValue("Tools", "SplitCountries", true);

            checkBoxPurgeUnusedLogs.Checked = profile.GetValue("Tools", "PurgeUnusedLogs", true);
            textBoxKeepNumberOfLogs.IntValue = profile.GetValue("Tools", "KeepNumberOfLogs", 20);
            textBoxDoNotDeleteAge.IntValue = profile.GetValue("Tools", "DoNotDeleteAge", 31);
			// The same last-true-wins rule applies within panel1 (friends) and panel2 (foreigner),
			// which are separate radio groups.
			rbFriendsKeep.Checked = profile.GetValue("Tools", "FriendsKeepBool", true);
			rbFriendsShorten.Checked = profile.GetValue("Tools", "FriendsShortenBool", false);
			rbFriendsDelete.Checked = profile.GetValue("Tools", "FriendsDeleteBool", false);
			rbForeigenerKeep.Checked = profile.GetValue("Tools", "ForeigenerKeepBool", true);
			rbForeigenerShorten.Checked = profile.GetValue("Tools", "ForeigenerShortenBool", false);
			rbForeigenerDelete.Checked = profile.GetValue("Tools", "ForeigenerDeleteBool", false);
		}


		/// <summary>
		/// All eight density panels share this handler, and sender is cast to Panel on that basis.
		/// The dialog opens on the panel's current colour.
		/// </summary>
		private void buttonColor_Click(object sender, EventArgs e) {

			Panel panelSender = (Panel) sender;

			colorDialog.Color = panelSender.BackColor;
			if (colorDialog.ShowDialog() == DialogResult.OK) {
                // Alpha is forced to 255, so the colour saved through ToArgb is always fully
                // opaque.
                panelSender.BackColor = Color.FromArgb(255, colorDialog.Color);
            }
        }


		/// <summary>
		/// The browser starts at the path currently typed, and the text box changes only when the
		/// user confirms.
		/// </summary>
		private void buttonPath_Click(object sender, EventArgs e) {

			FolderBrowserDialog dialog = new FolderBrowserDialog();

			dialog.SelectedPath = textBoxOutputPfad.Text;

			if (dialog.ShowDialog(this) == DialogResult.OK) {
				textBoxOutputPfad.Text = dialog.SelectedPath;
			}

			dialog.Dispose();
		}


		/// <summary>
		/// The radius box can be edited only while the radius option is selected. The handler is
		/// wired to CheckedChanged, so it also runs when the constructor sets Checked and the state
		/// changes.
		/// </summary>
		private void radioButtonDeleteCachesRadius_CheckedChanged(object sender, EventArgs e) {
			textBoxRadius.Enabled = radioButtonDeleteCachesRadius.Checked;
		}


		/// <summary>
		/// Writes exactly the keys the constructor reads, in the same sections. The button's
		/// DialogResult is OK, so the form closes after this handler returns.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e) {

			profile.SetValue("Density", "DensityInForeground", checkBoxDensityInForeground.Checked);
            profile.SetValue("Density", "Opacity", SpinUpDownHelper.Value(upDownDensityDeckungsgrad));


            profile.SetValue("Density", "Active1", checkBoxDensity1.Checked);
            profile.SetValue("Density", "Active2", checkBoxDensity2.Checked);
            profile.SetValue("Density", "Active3", checkBoxDensity3.Checked);
            profile.SetValue("Density", "Active4", checkBoxDensity4.Checked);
            profile.SetValue("Density", "Active5", checkBoxDensity5.Checked);
            profile.SetValue("Density", "Active6", checkBoxDensity6.Checked);
            profile.SetValue("Density", "Active7", checkBoxDensity7.Checked);
            profile.SetValue("Density", "Active8", checkBoxDensity8.Checked);

            profile.SetValue("Density", "Number1", tNumEditBoxDensity1.IntValue);
            profile.SetValue("Density", "Number2", tNumEditBoxDensity2.IntValue);
            profile.SetValue("Density", "Number3", tNumEditBoxDensity3.IntValue);
            profile.SetValue("Density", "Number4", tNumEditBoxDensity4.IntValue);
            profile.SetValue("Density", "Number5", tNumEditBoxDensity5.IntValue);
            profile.SetValue("Density", "Number6", tNumEditBoxDensity6.IntValue);
            profile.SetValue("Density", "Number7", tNumEditBoxDensity7.IntValue);
            profile.SetValue("Density", "Number8", tNumEditBoxDensity8.IntValue);

			profile.SetValue("Density", "Color1", panelDensity1.BackColor.ToArgb());
			profile.SetValue("Density", "Color2", panelDensity2.BackColor.ToArgb());
            profile.SetValue("Density", "Color3", panelDensity3.BackColor.ToArgb());
			profile.SetValue("Density", "Color4", panelDensity4.BackColor.ToArgb());
			profile.SetValue("Density", "Color5", panelDensity5.BackColor.ToArgb());
			profile.SetValue("Density", "Color6", panelDensity6.BackColor.ToArgb());
			profile.SetValue("Density", "Color7", panelDensity7.BackColor.ToArgb());
            profile.SetValue("Density", "Color8", panelDensity8.BackColor.ToArgb());

            profile.SetValue("Tools", "PurgeEvenMoreLogs", checkBoxPurgeEvenMoreLogs.Checked);
            profile.SetValue("Tools", "ClearUserFlag", checkBoxClearUserFlag.Checked);
            profile.SetValue("Tools", "GDAKKeepNumberOfLogs", textBoxGDAKKeepNumberOfLogs.Text);
			profile.SetValue("Tools", "OutputPath", textBoxOutputPfad.Text);
			profile.SetValue("Tools", "DeleteNoCaches", radioButtonDeleteNoCaches.Checked);
			profile.SetValue("Tools", "DeleteCachesRadius", radioButtonDeleteCachesRadius.Checked);
			profile.SetValue("Tools", "DeleteDeleteInvisible", radioButtonDeleteInvisible.Checked);
			profile.SetValue("Tools", "KeepRadius", textBoxRadius.Text);
            profile.SetValue("Tools", "SplitCountries", checkBoxSplitCountries.Checked);

            profile.SetValue("Tools", "PurgeUnusedLogs", checkBoxPurgeUnusedLogs.Checked);
			profile.SetValue("Tools", "KeepNumberOfLogs", textBoxKeepNumberOfLogs.IntValue);
			profile.SetValue("Tools", "DoNotDeleteAge", textBoxDoNotDeleteAge.IntValue);
			profile.SetValue("Tools", "FriendsKeepBool", rbFriendsKeep.Checked);
			profile.SetValue("Tools", "FriendsShortenBool", rbFriendsShorten.Checked);
			profile.SetValue("Tools", "FriendsDeleteBool", rbFriendsDelete.Checked);
			profile.SetValue("Tools", "ForeigenerKeepBool", rbForeigenerKeep.Checked);
			profile.SetValue("Tools", "ForeigenerShortenBool", rbForeigenerShorten.Checked);
			profile.SetValue("Tools", "ForeigenerDeleteBool", rbForeigenerDelete.Checked);
        }

        /// <summary>
        /// Restores the tab that was active when the previous instance closed.
        /// </summary>
        private void ToolsConfigForm_Load(object sender, EventArgs e) {
            tabControl.SelectedIndex = lastUsedTabPage;
        }

        /// <summary>
        /// Runs on every close, including Cancel, so the tab is remembered even when settings are
        /// not saved.
        /// </summary>
        private void ToolsConfigForm_FormClosed(object sender, FormClosedEventArgs e) {
            lastUsedTabPage = tabControl.SelectedIndex;
        }
    }
}
