/*
 * Ranks labels by overlap count plus (Priority minus Corr), larger first. Ties go to neighbour
 * count plus that adjusted priority, then to the lower raw Priority, then to the higher Index.
 */
using System;
using System.Collections.Generic;

namespace LabelPlacement
{
    public class UnnoetigComparator : IComparer<LabelPos>
    {
        public int Compare(LabelPos x, LabelPos y)
        {
            int xPri = x.Priority - x.Corr;
            int yPri = y.Priority - y.Corr;
            int res = x.NumberOfLabelOverlaps + xPri
                          - y.NumberOfLabelOverlaps - yPri;
            if (res == 0)
            {

                res = x.Neighbours.Count + xPri
                    - y.Neighbours.Count - yPri;

                if (res == 0)
                    res = y.Priority - x.Priority;

                if (res == 0)
                    // sort equal labels by index.
                    res = x.Index - y.Index;
            }
            // Negating the result puts labels with larger keys first; x with 3 overlaps and
            // adjusted priority 1 scores 4, beats y's 1 + 2 = 3, and sorts ahead.
            return -res;
        }
    }
}
