/*
 * Draws combobox items with an optional image before their text. Setting owner-draw mode in the
 * constructor makes the base ComboBox call OnDrawItem for each item. That method paints background
 * and focus, then draws ImageComboItem entries with their image from the ImageList and their text
 * offset by one image width. Any other item is drawn as its ToString text at the left edge.
 */
using System.Drawing;
using System.Windows.Forms;

// Simulates a combobox capable of displaying images

namespace Bravebex.UserControls
{
    public class ImageComboBox : ComboBox
    {
        private ImageList mImageList;

        public ImageComboBox()
        {
            // Without owner-draw mode OnDrawItem is not called and items render as plain text.
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public ImageList ImageList
        {
            get { return mImageList; }
            set { mImageList = value; }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            e.DrawBackground();
            e.DrawFocusRectangle();

            // Index can be -1; then only background and focus are painted.
            if (e.Index >= 0)
            {
                if (Items[e.Index] is ImageComboItem)
                {
                    if (mImageList != null)
                    {
                        var item = (ImageComboItem) Items[e.Index];

                        // ImageIndex -1 means no image, yet the text still starts one image width
                        // in, so rows with and without images line up.
                        if (item.ImageIndex != -1)
                        {
                            ImageList.Draw(e.Graphics, e.Bounds.Left, e.Bounds.Top, item.ImageIndex);
                            using (var brush = new SolidBrush(item.ForeColor))
                                e.Graphics.DrawString(item.Text, item.Font, brush,
                                                      e.Bounds.Left + mImageList.ImageSize.Width, e.Bounds.Top);
                        }
                        else
                        {
                            using (var brush = new SolidBrush(item.ForeColor))
                                e.Graphics.DrawString(item.Text, item.Font, brush,
                                                      e.Bounds.Left + mImageList.ImageSize.Width, e.Bounds.Top);
                        }
                    }
                }
                else
                {
                    // Items that are not ImageComboItem use the event's color and font and start
                    // at the left edge, with no image gap.
                    using (var brush = new SolidBrush(e.ForeColor))
                        e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush,
                                              e.Bounds.Left, e.Bounds.Top);
                }
            }
        }
    }
}
