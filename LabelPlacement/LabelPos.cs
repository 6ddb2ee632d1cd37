/*
 * Models one candidate label rectangle for a PointFeature, placed by offsets from the feature's
 * point: the top-left corner is the point minus (h_offset, v_offset). The neighbour list holds the
 * labels it is checked against. Overlap counts and areas skip unplacable neighbours, and the
 * counts are cached until the offsets, the unplacable flag or the neighbour list change. MoveTo
 * places the label at one of eight standard positions or at arbitrary offsets, but not when the
 * label is unmoveable. DoLocalOptimization samples each integer offset on the rectangle's border
 * via Rundherum and moves to the middle of the longest run of smallest overlap area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;

namespace LabelPlacement
{
    public class LabelPos
    {
        /// <summary>
        /// Tolerance for float comparisons; the Is* corner tests and the plateau scan in
        /// DoLocalOptimization treat values within it as equal.
        /// </summary>
        public const double EPSILON = 1E-5;
        /// <summary>
        /// Values 1 to 8 are the placed positions that FindInitialPlacement draws from; NONE marks
        /// offsets not set through MoveTo(POSITION).
        /// </summary>
        public enum POSITION
        {
            [Description("Irgendwo")]
            NONE = 0,
            [Description("Oben")]
            TOP = 1,
            [Description("Unten")]
            BOTTOM=2,
            [Description("Links")]
            LEFT = 3,
            [Description("Rechts")]
            RIGHT = 4,
            [Description("Oben Links")]
            TOPLEFT = 5,
            [Description("Oben Rechts")]
            TOPRIGHT=6,
            [Description("Unten Links")]
            BOTTOMLEFT = 7,
            [Description("Unten Rechts")]
            BOTTOMRIGHT=8,
        } 
               
        private readonly IList<LabelPos> neighbours = new List<LabelPos>();
        private readonly PointFeature node;
        private float h_offset;
        private float v_offset;
        private POSITION position=0;
        private bool unplacable;
        /// <summary>
        /// Cached counts, where -1 means stale; each setter that changes the offsets, the
        /// unplacable flag or the neighbour list sets both back to -1.
        /// </summary>
        private int numberOfLabelOverlaps = -1;
        private int numberOfOverlaps = -1;
        private readonly int index;
        private int corr;

        /// <summary>
        /// A non-fixed feature starts with its label centred on the point (offsets W/2, H/2); a
        /// fixed feature keeps zero offsets, so its top-left corner sits on the point.
        /// </summary>
        public LabelPos(PointFeature n, int idx)
        {
            this.index = idx;
            this.node = n;
            if (!n.FixedLocation)
            {
                MoveTo(Width/2, Height/2);
            }
        }

        /// <summary>
        /// The neighbour list is not copied, so the copy reports no overlaps until neighbours are
        /// added to it.
        /// </summary>
        public LabelPos(LabelPos label)
        {
            this.node = label.Node;
            this.h_offset = label.OffsetHorizontal;
            this.v_offset = label.OffsetVertical;
            this.unplacable = label.Unplacable;
            this.index = label.Index;
        }

        public bool Unplacable
        {
            get { return unplacable; }
            // Clears this label's counts only when the flag really changes; neighbours' cached
            // counts that include this label are left as they are.
            set { 
                if( value!=unplacable )
                {
                    unplacable = value;
                    numberOfOverlaps = -1;
                    numberOfLabelOverlaps = -1;
                }
            }
        }
        /// <summary>
        /// MoveTo does nothing while this is true.
        /// </summary>
        public bool Unmoveable
        {
            get { return unplacable || node.FixedLocation; }
        }
        public int Priority
        {
            get { return node.Priority; }
            set { node.Priority = value; }
        }
        /// <summary>
        /// Computed fresh on each call; an unplacable label never reports overlap, and unplacable
        /// neighbours are skipped.
        /// </summary>
        public bool IsOverlapping
        {
            get
            {
                return !unplacable && neighbours.Where(next => !next.Unplacable).Any(next => DoesIntersect(next));
            }
        }

        public POSITION Position { get { return position; } }

        public IList<LabelPos> Overlaps
        {
            get
            {
                return neighbours.Where(next => !next.Unplacable && DoesIntersect(next)).ToList();
            }
        }


        /// <summary>
        /// Sums the intersection areas with each overlapping neighbour, recomputed every time, so
        /// GetAreaAt can read it at trial offsets.
        /// </summary>
        public float TotalOverlapArea
        {
            get
            {
                float area = 0;
                foreach (LabelPos overlap in Overlaps)
                {
                    area += GetFastOverlapArea(overlap);
                }
                return area;
            }
        }

        public int NumberOfOverlaps
        {
            get
            {
                // Filled lazily on the first read after any reset.
                if (numberOfOverlaps < 0)
                {
                    numberOfOverlaps = neighbours.Where(next => !next.Unplacable).Count(DoesIntersect);
                }
                return numberOfOverlaps;
            }
        }

        /// <summary>
        /// This label's offsets enter the neighbours' counts too, so after a move passing true
        /// clears theirs one level deep; MoveTo alone clears only its own.
        /// </summary>
        public void ResetNumberOfOverlaps(bool andAlsoOnNeighbours)
        {
            numberOfOverlaps = -1;
            numberOfLabelOverlaps = -1;
            if (andAlsoOnNeighbours)
            {
                foreach (LabelPos lbl in Neighbours)
                {
                    lbl.ResetNumberOfOverlaps(false);
                }
            }
        }

        public int NumberOfLabelOverlaps
        {
            get
            {
                if (numberOfLabelOverlaps < 0)
                {
                    // Like NumberOfOverlaps, but neighbours of fixed features are ignored, so it
                    // counts only conflicts with movable labels.
                    numberOfLabelOverlaps = neighbours.Where(next => !next.Unplacable && !next.Node.FixedLocation).Count(DoesIntersect);
                }
                return numberOfLabelOverlaps;
            }
        }

        /// <summary>
        /// The comparisons are strict, so rectangles that only share an edge do not intersect: this
        /// at x 0..10 and l2 starting at x = 10 gives 10 &lt; 10, which is false.
        /// </summary>
        public bool DoesIntersect(LabelPos l2)
        {
            Point2D this_topleft = this.Topleft;
            Point2D l2_topleft = l2.Topleft;
            bool result =
                            l2_topleft.x + l2.Width > this_topleft.x &&
                l2_topleft.x       < this_topleft.x + this.Width &&
                l2_topleft.y + l2.Height > this_topleft.y &&
                l2_topleft.y       < this_topleft.y + this.Height
                             ;
            return result;
        }
        /// <summary>
        /// Tests only whether the x ranges overlap; DoesIntersectVertical does the same for y.
        /// </summary>
        public bool DoesIntersectHorizontal(LabelPos l2)
        {
            Point2D this_topleft = this.Topleft;
            Point2D l2_topleft = l2.Topleft;
            return
                            l2_topleft.x + l2.Width > this_topleft.x &&
                l2_topleft.x < this_topleft.x + this.Width;
        }
        public bool DoesIntersectVertical(LabelPos l2)
        {
            Point2D this_topleft = this.Topleft;
            Point2D l2_topleft = l2.Topleft;
            return
                l2_topleft.y + l2.Height > this_topleft.y &&
                l2_topleft.y < this_topleft.y + this.Height;
        }

        /// <summary>
        /// Next(8) + 1 yields 1 to 8, so one of the eight non-NONE positions, each equally likely.
        /// </summary>
        public void FindInitialPlacement(Instance instance)
        {
            MoveTo((POSITION) (instance.random.Next(8) + 1));
        }

        /// <summary>
        /// h and v are fractions of width and height that the point loses to give the top-left
        /// corner; TOP with W = 40 and H = 10 gives offsets (20, 10) and top-left (X-20, Y-10), so
        /// the label's bottom edge is centred on the point. NONE leaves both at 0, the same offsets
        /// as BOTTOMRIGHT.
        /// </summary>
        public void MoveTo(POSITION pos)
        {
            float h = 0;
            float v = 0;
            switch (pos)
            {
                case POSITION.TOP:
                    h = 0.5F;
                    v = 1.0F;
                    break;
                case POSITION.BOTTOM:
                    h = 0.5F;
                    v = 0.0F;
                    break;
                case POSITION.LEFT:
                    h = 1.0F;
                    v = 0.5F;
                    break;
                case POSITION.RIGHT:
                    h = 0.0F;
                    v = 0.5F;
                    break;
                case POSITION.TOPLEFT:
                    h = 1.0F;
                    v = 1.0F;
                    break;
                case POSITION.TOPRIGHT:
                    h = 0.0F;
                    v = 1.0F;
                    break;
                case POSITION.BOTTOMLEFT:
                    h = 1.0F;
                    v = 0.0F;
                    break;
                case POSITION.BOTTOMRIGHT:
                    h = 0.0F;
                    v = 0.0F;
                    break;
            }

            MoveTo(h * Width, v * Height,pos);
        }

        /// <summary>
        /// Records POSITION.NONE even when the offsets match a standard slot; the Is* corner
        /// properties test the geometry instead.
        /// </summary>
        public void MoveTo(float hOffset, float vOffset)
        {
            MoveTo(hOffset, vOffset, POSITION.NONE);
        }
        /// <summary>
        /// Ignored for unmoveable labels; otherwise stores the offsets and clears only this label's
        /// cached counts.
        /// </summary>
        public void MoveTo(float hOffset, float vOffset, POSITION pos)
        {
            if (!Unmoveable)
            {
                h_offset = hOffset;
                v_offset = vOffset;
                numberOfOverlaps = -1;
                numberOfLabelOverlaps=-1;
                this.position = pos;
            }
        }

        /// <summary>
        /// Links one way only, so l does not gain this label as a neighbour; the same label added
        /// twice is counted twice.
        /// </summary>
        public void AddNeighbour(LabelPos l)
        {
            neighbours.Add(l);
            numberOfOverlaps = -1;
            numberOfLabelOverlaps = -1;
        }

        public bool HasNeighbours { get { return neighbours.Count != 0; } }

        public IList<LabelPos> Neighbours { get { return neighbours; } }

        public PointFeature Node { get { return node; } }

        public Point2D Center { get { return new Point2D(node.X - h_offset + Width / 2, node.Y - v_offset + Height / 2); } }
        /// <summary>
        /// Point minus offsets, so offsets within [0, W] × [0, H] keep the point on or inside the
        /// rectangle.
        /// </summary>
        public Point2D Topleft { get { return new Point2D(node.X - h_offset, node.Y - v_offset); } }

        public float Width { get { return node.Width; } }
        public float Height { get { return node.Height; } }

        public float OffsetHorizontal { get { return h_offset; } set { h_offset = value; numberOfOverlaps = -1; numberOfLabelOverlaps = -1; } }
        public float OffsetVertical { get { return v_offset; } set { v_offset = value; numberOfOverlaps = -1; numberOfLabelOverlaps = -1; } }

        /// <summary>
        /// Geometric tests within EPSILON that do not look at the stored Position.
        /// </summary>
        public bool IsTopLeft { get { return Math.Abs(OffsetHorizontal - Width) < EPSILON && Math.Abs(OffsetVertical - Height) < EPSILON; } }
        public bool IsTopRight { get { return Math.Abs(OffsetHorizontal) < EPSILON && Math.Abs(OffsetVertical - Height) < EPSILON; } }
        public bool IsBottomLeft { get { return Math.Abs(OffsetHorizontal - Width) < EPSILON && Math.Abs(OffsetVertical) < EPSILON; } }
        public bool IsBottomRight { get { return Math.Abs(OffsetHorizontal) < EPSILON && Math.Abs(OffsetVertical) < EPSILON; } }


        public Rectangle2D Rectangle { get { Point2D tl = Topleft; return new Rectangle2D(tl.getX(), tl.getY(), Width, Height); } }

        /// <summary>
        /// The check comes first because GetFastOverlapArea on disjoint rectangles can multiply a
        /// negative width by a negative height and return a positive number.
        /// </summary>
        public float GetOverlapArea(LabelPos l2)
        {
            if (!DoesIntersect(l2)) return 0;
            return GetFastOverlapArea(l2);
        }

        /// <summary>
        /// Assumes the rectangles intersect: x ranges 0..10 and 5..20 meet in a width of 5, which
        /// is multiplied by the shared height.
        /// </summary>
        protected float GetFastOverlapArea(LabelPos l2)
        {
             Rectangle2D r2 = l2.Rectangle;
            Rectangle2D inter = r2.createIntersection(Rectangle);
            float area = inter.getWidth() * inter.getHeight();
           return area;
        }

        /// <summary>
        /// Returns -1 when the rectangles intersect. If only the x ranges overlap, it returns the
        /// vertical gap: tops at 0 and 15 with an upper height of 10 give 5. If only the y ranges
        /// overlap, it returns the horizontal gap in the same way. Otherwise it returns the
        /// straight-line distance between the two facing corners.
        /// </summary>
        public float GetDistance(LabelPos l2)
        {
            Point2D this_topleft = this.Topleft;
            Point2D l2_topleft = l2.Topleft;
            float dist;
            bool thisDoesIntersectHorizontal = DoesIntersectHorizontal(l2);
            bool thisDoesIntersectVertical = DoesIntersectVertical(l2);
            if( thisDoesIntersectVertical && thisDoesIntersectHorizontal )
            {
                dist = -1;
            } else if( thisDoesIntersectHorizontal )
            {
                dist = Math.Abs(this_topleft.y - l2_topleft.y);
                if (this_topleft.y < l2_topleft.y)
                    dist -= Height;
                else
                    dist -= l2.Height;
            }
            else if( thisDoesIntersectVertical )
            {
                dist = Math.Abs(this_topleft.x - l2_topleft.x);
                if (this_topleft.x < l2_topleft.x)
                    dist -= Width;
                else
                    dist -= l2.Width;
            } else
            {
                float p1x = this_topleft.x;
                float p1y = this_topleft.y;
                float p2x = l2_topleft.x;
                float p2y = l2_topleft.y;
                // Shifts p1 and p2 to the facing corners; when this lies right of and below l2,
                // this label's top-left is paired with l2's bottom-right.
                if (this_topleft.x > l2_topleft.x)
                {
                    if (this_topleft.y > l2_topleft.y)
                    {
                        p2y += l2.Height;
                        p2x += l2.Width;
                    }
                    else
                    {
                        p2x += l2.Width;
                        p1y += Height;
                    }
                }
                else
                {
                    if (this_topleft.y > l2_topleft.y)
                    {
                        p1x += Width;
                        p2y += l2.Height;
                    }
                    else
                    {
                        p1y += Height;
                        p1x += Width;
                    }
                }
                float dist_x = p1x - p2x;
                float dist_y = p1y - p2y;
                dist = (float)Math.Sqrt(dist_x * dist_x + dist_y * dist_y);
            }
            return dist;
        }

        /// <summary>
        /// Set only by the constructors; UnnoetigComparator uses it as its last tie-break.
        /// </summary>
        public int Index
        {
            get { return index; }
        }
        public override string ToString()
        {
            string s= node.Text
                            + "(X:" + node.X
                            + ", Y:" + node.Y
                            + ", W:" + node.Width
                            + ", H:" + node.Height
                            + ", HO:" + h_offset
                            + ", VO:" + v_offset
                            + ", CX:" + Center.getX()
                            + ", CY:" + Center.getY()
                            + ", Pos: " + this.position
                            + ", Fix:" + node.FixedLocation
                            + ")";
            // Feature text can hold several lines split on '\n'; replacing them keeps the string
            // on one line.
            s = s.Replace("\n", " ");
            return s;
        }

        /// <summary>
        /// UnnoetigComparator subtracts this from Priority when it ranks labels.
        /// </summary>
        public int Corr { get { return corr; } set { corr = value; } }

        /// <summary>
        /// Returns the old overlap minus the smallest sampled area. When every sample is equal
        /// within EPSILON the label stays put. A move goes through the two-argument MoveTo, so
        /// Position becomes NONE, and the neighbours' cached counts are not reset here.
        /// </summary>
        public float DoLocalOptimization()
        {
            float oldOverlap = this.TotalOverlapArea;
            // Rundherum yields exactly 2*w + 2*h points; for w = 3 and h = 2 that is 3 + 2 + 3 + 2
            // = 10, so the arrays of 14 have room to spare. max is then cut to the filled slots,
            // which the plateau scan reads.
            int max = 2 * (int)Width + 2 * (int)Height + 4;
            int[] xs = new int[max];
            int[] ys = new int[max];
            float[] areas = new float[max];
            float minArea = float.MaxValue;
            float maxArea = 0;
            int minIdx = 0;
            int i = 0;
            foreach (PointF p in Rundherum((int)Width,(int)Height))
            {
                float area = GetAreaAt(p);
                xs[i] = (int)p.X;
                ys[i] = (int)p.Y;
                areas[i] = area;
                if (area < minArea)
                {
                    minArea = area;
                    minIdx = i;
                }
                maxArea = Math.Max(maxArea, area);
                i++;
            }
            max = i;
            if (Math.Abs(minArea - maxArea) > EPSILON)
            {
                // Scans from minIdx for the longest run of consecutive minimum samples, where s
                // marks the start of the current run; areas 0,0,5,0,0,0,5 end with the best run
                // 3..5 and bestIdx 4.
                int bestStart = minIdx;
                int bestEnd = bestStart;
                bool onMin = true;
                int s = minIdx;
                for (i = minIdx + 1; i < max; i++)
                {
                    float area = areas[i];
                    if (Math.Abs(area - minArea) < EPSILON)
                    {
                        if (!onMin)
                        {
                            s = i;
                            onMin = true;
                        }
                    }
                    else
                    {
                        if (onMin)
                        {
                            onMin = false;
                            if (i - 1 - s > bestEnd - bestStart)
                            {
                                bestStart = s;
                                bestEnd = i - 1;
                            }
                        }
                    }

                }
                // taking the middle of the best plateau - trying to always take the shift that moves the label the least
                int bestIdx = (bestStart + bestEnd) / 2;
                // The samples form a closed loop, so a run that reaches the last index goes on at
                // index 0; when the scan ends on the minimum and index 0 is minimal, the run that
                // wraps across the end is measured and its middle is taken modulo max. Areas
                // 0,0,5,0,0 give the wrapped run 3,4,0,1 and bestIdx 4.
                if (onMin /* still on min */ && minIdx == 0)
                {
                    // Stops at the first sample above the minimum, which exists because min and
                    // max differ.
                    for (i = 1; Math.Abs(areas[i] - minArea) < EPSILON; i++) ;
                    if (i + max - 1 - s > bestEnd - bestStart)
                    {
                        bestStart = s;
                        bestEnd = i - 1;
                        bestIdx = (bestStart + bestEnd + max) / 2;
                        if (bestIdx >= max)
                            bestIdx -= max;
                    }
                }
                MoveTo(xs[bestIdx], ys[bestIdx]);
            }
                        
            return oldOverlap - minArea;
        }

        protected float GetAreaAt(PointF pointF)
        {
            return GetAreaAt(pointF.X, pointF.Y);
        }

        /// <summary>
        /// Sets the fields directly, bypassing MoveTo, so the Unmoveable check and the cached
        /// counts are left alone; the old offsets are restored before returning.
        /// </summary>
        protected float GetAreaAt(float hOffset, float vOffset)
        {
            float oldH = h_offset;
            float oldV = v_offset;
            h_offset = hOffset;
            v_offset = vOffset;
            float area = TotalOverlapArea;
            h_offset = oldH;
            v_offset = oldV;
            return area;
        }
                

        /// <summary>
        /// Works only for top or bottom positions. It slides the label one unit at a time along x,
        /// in whichever direction first lowers the overlap, trying right first. It goes on while
        /// the overlap does not rise and stays above zero. The fields are changed directly, so the
        /// counts of this label and its neighbours are cleared at the end.
        /// </summary>
        public void DoLocalOptimizationOld()
        {
            float oldOverlap = this.TotalOverlapArea;
            if (position == POSITION.BOTTOM || position == POSITION.BOTTOMLEFT || position == POSITION.BOTTOMRIGHT
                || position == POSITION.TOP || position == POSITION.TOPLEFT || position == POSITION.TOPRIGHT)
            {
                // try right
                h_offset++;
                float rightOverlap = this.TotalOverlapArea;
                // try left
                h_offset -= 2;
                float leftOverlap = this.TotalOverlapArea;
                //reset
                h_offset++;

                // find out which direction is better, if any.
                int bestdir = 0;
                if (rightOverlap < oldOverlap)
                    bestdir = 1;
                else if (leftOverlap < oldOverlap)
                    bestdir = -1;

                if (bestdir != 0)
                {
                    // move in the good direction
                    h_offset += bestdir;
                    float local_minOverlap = this.TotalOverlapArea;
                    for (; local_minOverlap > 0; local_minOverlap = this.TotalOverlapArea)
                    {
                        // keep moving in this direction
                        h_offset += bestdir;
                        float curOverlap = this.TotalOverlapArea;
                        if (curOverlap > local_minOverlap)
                        {
                            // moved to far. undo
                            h_offset -= bestdir;
                            break;
                        }
                    }

                    this.ResetNumberOfOverlaps(true);
                }
            }
        }

        /// <summary>
        /// Walks the border of integer offsets: up from (0,0) to (0,h), along (1..w-1, h), down
        /// from (w,h) to (w,0), then back along (w-1..1, 0). Consecutive points are adjacent and
        /// the last point is next to the first, which the wraparound in DoLocalOptimization relies
        /// on. PointF is a struct, so each yield hands out its own copy of p.
        /// </summary>
        public static IEnumerable<PointF> Rundherum(int w, int h)
        {
            PointF p = new PointF();
            for (int voff = 0; voff <= h; voff++)
            {
                p.X = 0;
                p.Y = voff;
                yield return p;
            }
            for (int hoff = 1; hoff < w; hoff++)
            {
                p.X = hoff;
                p.Y = h;
                yield return p;
            }
            for (int voff = h; voff >= 0; voff--)
            {
                p.X = w;
                p.Y = voff;
                yield return p;
            }
            for (int hoff = w - 1; hoff >= 1; hoff--)
            {
                p.X = hoff;
                p.Y = 0;
                yield return p;
            }
        }
    }
}
