using System.Drawing;
using System.Windows.Forms;

namespace Bravebex.UserControls
{
    /// <summary>
    /// Ein Eintrag der ImageComboBox: der Text in seiner Schrift und Farbe, davor das Bild ImageIndex aus der
    /// ImageList der Box (-1: keines).
    /// </summary>
    public class ImageComboItem
    {
        public string Text { get; set; }

        public Font Font { get; set; } = Control.DefaultFont;

        public Color ForeColor { get; set; } = SystemColors.WindowText;

        public int ImageIndex { get; set; } = -1;

        public override string ToString()
        {
            return Text;
        }
    }
}
