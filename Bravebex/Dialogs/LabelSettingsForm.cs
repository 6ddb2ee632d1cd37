/*
 * Lets the caller set label and waypoint icon options through the public properties, show the
 * dialog, and read them back after OK. Each property reads and writes the control that shows it,
 * so the controls are the stored state. The only exception is the font style, kept in a field.
 * Each font setter refreshes the preview font on labelFontName. Each color setter moves its alpha
 * slider, and the slider's handler writes the alpha back into the color.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Bravebex.Dialogs
{
    public partial class LabelSettingsForm : Form
    {

        #region Constructor

        public LabelSettingsForm()
        {
            // Must run before any property is touched, because every property reads or writes
            // controls created here.
            InitializeComponent();
        }

        #endregion

        #region Methods

        #region Events

        /// <summary>
        /// Seeds the shared color dialog with the current color. On OK it takes only the picked RGB
        /// and keeps the current alpha, so the slider's transparency survives a color pick.
        /// </summary>
        private void buttonBGColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = BackgroundColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                BackgroundColor = Color.FromArgb(BackgroundColor.A, colorDialog.Color);
            }
        }

        /// <summary>
        /// On OK each of the three setters calls UpdateFont. FontSize truncates and clips the
        /// picked size, so 9.75 becomes 9 and 72 becomes 48.
        /// </summary>
        private void buttonFont_Click(object sender, EventArgs e)
        {
            fontDialog.Font = new Font(FontName, FontSize, FontStyle);
            if (fontDialog.ShowDialog() == DialogResult.OK)
            {
                FontName = fontDialog.Font.FontFamily.Name;
                FontSize = fontDialog.Font.Size;
                FontStyle = fontDialog.Font.Style;
            }
        }

        private void buttonLabelColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = LabelColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                LabelColor = Color.FromArgb(LabelColor.A, colorDialog.Color);
            }
        }

        private void buttonBorderColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = BorderColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                BorderColor = Color.FromArgb(BorderColor.A, colorDialog.Color);
            }
        }

        /// <summary>
        /// Rebuilds the preview font from the current name, size and style.
        /// </summary>
        private void UpdateFont()
        {
            labelFontName.Font = new Font(FontName, FontSize, FontStyle);
        }

        /// <summary>
        /// This handler uses ValueChanged, so it also runs when the LabelColor setter moves the
        /// slider. That re-enters the setter with the same alpha, the slider value no longer
        /// changes, and the round trip stops.
        /// </summary>
        private void trackBarLabelTransparency_ValueChanged(object sender, EventArgs e)
        {
            LabelColor = Color.FromArgb(trackBarLabelTransparency.Value, LabelColor);
        }

        /// <summary>
        /// Scroll is raised by user moves, not by the setter's own slider assignment, so there is
        /// no round trip here.
        /// </summary>
        private void trackBarBackgroundTranspareny_Scroll(object sender, EventArgs e)
        {
            BackgroundColor = Color.FromArgb(trackBarBackgroundTranspareny.Value, BackgroundColor);
        }

        private void trackBarBorderTranspareny_Scroll(object sender, EventArgs e)
        {
            BorderColor = Color.FromArgb(trackBarBorderTranspareny.Value, BorderColor);
        }

        /// <summary>
        /// The foreground option is enabled only while labels are shown. This handler also runs
        /// when ShowLabels changes the box.
        /// </summary>
        private void checkBoxLabels_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxVordergrund.Enabled = checkBoxLabels.Checked;
        }

        #endregion

        #endregion

        #region Attributes

        #endregion

        #region Properties

        public string FontName
        {
            get { return labelFontName.Text; }
            set
            {
                labelFontName.Text = value;
                UpdateFont();
            }
        }

        /// <summary>
        /// The value is held as a whole slider value from 4 to 48. For example, 10.5 reads back as
        /// 10, 2 as 4, and 60 as 48.
        /// </summary>
        public float FontSize
        {
            get { return trackBarSize.Value; }
            set
            {
                // Wert Clipping
                int iVal = (int)value;
                iVal = Math.Min(iVal, trackBarSize.Maximum);
                iVal = Math.Max(iVal, trackBarSize.Minimum);
                trackBarSize.Value = iVal;
                UpdateFont();
            }
        }

        /// <summary>
        /// The only font setting not held by a control. It starts as Regular.
        /// </summary>
        FontStyle fontStyle;
        public FontStyle FontStyle
        {
            get { return fontStyle; }
            set
            {
                fontStyle = value;
                UpdateFont();
            }
        }

        public bool ShowLabels
        {
            get { return checkBoxLabels.Checked; }
            set { checkBoxLabels.Checked = value; }
        }

        public bool LabelsImVordergrund
        {
            get { return checkBoxVordergrund.Checked; }
            set { checkBoxVordergrund.Checked = value; }
        }

        public bool InclusiveElevation
        {
            get { return checkBoxElevation.Checked; }
            set { checkBoxElevation.Checked = value; }
        }

        /// <summary>
        /// Setting the color also moves the 0..255 alpha slider to value.A.
        /// </summary>
        public Color LabelColor
        {
            get { return panelLabelColor.BackColor; }
            set
            {
                panelLabelColor.BackColor = value;
                trackBarLabelTransparency.Value = value.A;
            }
        }

        public Color BackgroundColor
        {
            get { return panelBGColor.BackColor; }
            set
            {
                panelBGColor.BackColor = value;
                trackBarBackgroundTranspareny.Value = value.A;
            }
        }

        public Color BorderColor
        {
            get { return panelBorderColor.BackColor; }
            set
            {
                panelBorderColor.BackColor = value;
                trackBarBorderTranspareny.Value = value.A;
            }
        }

        /// <summary>
        /// Maps the 0..100 slider to a fraction. Setting 0.759 stores 75, which reads back as 0.75;
        /// values outside 0..1 are clipped.
        /// </summary>
        public float IconTransparency
        {
            get { return ((float)trackBarIconTransparency.Value / trackBarIconTransparency.Maximum); }
            set
            {
                // Wert Clipping
                int iVal = (int)(value * trackBarIconTransparency.Maximum);
                iVal = Math.Min(iVal, trackBarIconTransparency.Maximum);
                iVal = Math.Max(iVal, trackBarIconTransparency.Minimum);
                trackBarIconTransparency.Value = iVal;
            }
        }

        /// <summary>
        /// The slider holds tenths from 4 to 24, so sizes run from 0.4 to 2.4. Setting 1.0 stores
        /// 10, and 3.0 clips to 24.
        /// </summary>
        public double IconSize
        {
            get { return trackBarIconSize.Value / 10.0; }
            set
            {
                // Wert Clipping
                int iVal = (int)(value * 10.0);
                iVal = Math.Min(iVal, trackBarIconSize.Maximum);
                iVal = Math.Max(iVal, trackBarIconSize.Minimum);
                trackBarIconSize.Value = iVal;
            }
        }

        #endregion

    }
}
