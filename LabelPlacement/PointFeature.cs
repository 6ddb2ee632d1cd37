/*
 * Describes a point to be labelled: coordinates, label box size, text, font, fixed flag and
 * priority. The size is either given by the caller or measured from the text line by line.
 * Measuring uses one static Graphics over a small bitmap that all instances share. canIntersect is
 * a quick test of whether labels of two features could overlap anywhere around their points.
 */
using System;
using System.Linq;
using System.Drawing;

namespace LabelPlacement
{
    public class PointFeature
    {
        public static String DEFAULT_FONT = "Arial";
        public static int DEFAULT_FONT_SIZE = 16;
        /// <summary>
        /// The static constructor sets MeasureTrailingSpaces, so trailing spaces add to the
        /// measured width.
        /// </summary>
        protected static StringFormat stringFormat = new StringFormat();
        private static readonly Graphics g =
                    Graphics.FromImage(new Bitmap(10, 10));
        /// <summary>
        /// Upper bound on the layout box passed to each measurement.
        /// </summary>
        private static readonly SizeF layoutSize =  new SizeF(1000, 1000);
        static PointFeature()
        {
            stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
        }

            private float x;
        private float y;
        private float width;
        private float height;
        private readonly String text = "";
        private bool fixedLocation;
        private int priority=1;
        
        private PointFeature partnerPointFeature;

        protected Font font;

        public PointFeature(float _x, float _y, float lbl_size_x, float lbl_size_y, String _text, Font _font)
        {
            x = _x;
            y = _y;
            width = lbl_size_x;
            height = lbl_size_y;
            text = _text;
            font = _font;
            fixedLocation = false;
        }

        public PointFeature(float _x, float _y, String _text)
        {
            x = _x;
            y = _y;
            text = _text;

            font = new Font(DEFAULT_FONT, DEFAULT_FONT_SIZE);
            calcLabelSize();
            fixedLocation = false;
        }

        public PointFeature(float _x, float _y, String _text, Font _font)
        {
            x = _x;
            y = _y;
            text = _text;
            font = _font;
            calcLabelSize();
            fixedLocation = false;
        }

        /// <summary>
        /// No font is set here, so Font returns null for features built this way.
        /// </summary>
        public PointFeature(float _x, float _y, float _w, float _h, String _text)
        {
            x = _x;
            y = _y;
            width = _w;
            height = _h;
            text = _text;
            fixedLocation = false;
        }

        /// <summary>
        /// Width is the widest line and height the sum of the lines; lines measuring 50×18 and
        /// 30×18 give a width of 48 after the subtraction and Ceiling, and a height of 36.
        /// </summary>
        private void calcLabelSize() {
		    width = 0;
            height = 0;
		    string[] chunks = text.Split(new Char[]{'\n'});
            foreach (String line in chunks) {
                SizeF measure = g.MeasureString(line,font, layoutSize,stringFormat);
                width = Math.Max(width, measure.Width);
                height += measure.Height;
            }
            width = (float) Math.Ceiling(width - 2);// -2 for bugfix..
            height = (float) Math.Ceiling(height);
	    }


        /// <summary>
        /// With offsets in [0, Width] × [0, Height], a label reaches at most Width or Height from
        /// its point, so when the points are farther apart than the summed sizes on either axis no
        /// placement can overlap; &gt;= keeps the touching case.
        /// </summary>
        public bool canIntersect(PointFeature node)
        {
            return Width + node.Width >= Math.Abs(X - node.X)
                        && Height + node.Height >= Math.Abs(Y - node.Y);
        }

        public Font Font { get { return font; } }

        public float Height { get { return height; } }

        public float Width { get { return width; } }

        public String Text { get { return text; } }

        public bool FixedLocation { get { return fixedLocation;  } set { fixedLocation=value; } }

        public int Priority { get { return priority; } set { priority=value; } }

        public PointFeature PartnerPointFeature
        {
            get { return partnerPointFeature;  }
            set { partnerPointFeature = value; }
        }

        public float X
        {
            get{ return x; }
            set{ x = value; }
        }
        public float Y
        {
            get{ return y; }
            set{ y = value; }
        }
    }
}
