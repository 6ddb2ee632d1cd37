/*
 * Axis-aligned rectangle whose top-left corner comes from Point2D, plus a width and height.
 * LabelPos builds one per label and measures overlap area with createIntersection. Intersection
 * results are not clamped, so disjoint inputs give a negative width or height, which isEmpty
 * reports.
 */
using System;
using System.Linq;

namespace LabelPlacement
{
    public class Rectangle2D : Point2D
    {
        public float w;
        public float h;
        public Rectangle2D()
            : this(0.0f, 0.0f, 0.0f, 0.0f)
        {
        }
        public Rectangle2D(float x, float y, float w, float h)
            : base(x, y)
        {
            this.w = w;
            this.h = h;
        }

        public bool contains(Point2D p)
        {
            return contains(p.getX(), p.getY());
        }

        /// <summary>
        /// Half-open: the left and top edges count as inside, the right and bottom edges do not.
        /// </summary>
        public bool contains(float x1, float y1)
        {
            return (x1 >= x &&
                     y1 >= y &&
                     x1 < x + w &&
                     y1 < y + h);
        }


        public float getMinX()
        {
            return getX();
        }

        public float getMinY()
        {
            return getY();
        }

        public float getMaxX()
        {
            return getX() + getWidth();
        }

        public float getWidth()
        {
            return w;
        }

        public float getMaxY()
        {
            return getY() + getHeight();
        }

        public float getHeight()
        {
            return h;
        }

        public bool intersects(Rectangle2D r)
        {
            return intersects(r.x, r.y, r.w, r.h);
        }

        /// <summary>
        /// Only the receiver is checked for empty size; the strict comparisons make rectangles that
        /// only touch at an edge not intersect.
        /// </summary>
        public bool intersects(float x1, float y1, float w1, float h1)
        {
            if (w <= 0 || h <= 0)
            {
                return false;
            }

            return ((x1 + w1 > x) &&
                     (y1 + h1 > y) &&
                     (x1 < x + w) &&
                     (y1 < y + h));
        }
        /// <summary>
        /// Takes the larger of the left and top edges and the smaller of the right and bottom
        /// edges; (0,0,10,10) and (5,5,10,10) give (5,5,5,5).
        /// </summary>
        public static void intersect(Rectangle2D src1, Rectangle2D src2, Rectangle2D dest)
        {
            float x1 = Math.Max(src1.getMinX(), src2.getMinX());
            float y1 = Math.Max(src1.getMinY(), src2.getMinY());
            float x2 = Math.Min(src1.getMaxX(), src2.getMaxX());
            float y2 = Math.Min(src1.getMaxY(), src2.getMaxY());

            dest.setFrame(x1, y1, x2 - x1, y2 - y1);
        }


        public void setFrame(float x, float y, float w, float h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }

        /// <summary>
        /// Writes into a new rectangle, so neither input is changed.
        /// </summary>
        public Rectangle2D createIntersection(Rectangle2D r)
        {
            Rectangle2D dest = new Rectangle2D();
            intersect(this, r, dest);
            return dest;
        }

        public bool isEmpty()
        {
            return (w <= 0.0 || h <= 0.0);
        }

        public override string ToString()
        {
            return x + ", " + y + " , " + w + ", " + h;
        }
    }
}
