using System.Globalization;
using System.Windows.Forms;

namespace Bravebex.UserControls
{
    /// <summary>
    /// Ein Textfeld für ganze Zahlen: nimmt nur Ziffern an, ein Minus am Anfang nur mit AllowNegative.
    /// </summary>
    public class TNumEditBox : TextBox
    {
        public bool AllowNegative { get; set; }

        /// <summary>
        /// Die Zahl im Feld; 0, wenn das Feld keine Zahl enthält.
        /// </summary>
        public int IntValue
        {
            get
            {
                int value;
                return int.TryParse(Text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
            set
            {
                Text = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            bool minusAtStart = e.KeyChar == '-' && AllowNegative && SelectionStart == 0 && !Text.Contains("-");
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && !minusAtStart)
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
