/*
 * Holds a mutable pair of float coordinates; LabelPos uses it for corners and centres, and
 * Rectangle2D extends it with width and height.
 */
namespace LabelPlacement
{
    public class Point2D
    {
        public float x;
        public float y;
        public Point2D(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float getX()
        {
            return x;
        }
        public float getY()
        {
            return y;
        }
        public override string ToString()
        {
            return x + ", " + y;
        }
    }
}
