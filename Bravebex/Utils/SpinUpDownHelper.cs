/*
 * Adds get and set extension methods for NumericUpDown that work in double instead of decimal,
 * clamping values before assignment.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Bravebex.Utils
{
    public static class SpinUpDownHelper
    {
        public static void Value(this NumericUpDown numericUpDown, double value)
        {
            decimal d = (decimal)value;
            // NumericUpDown.Value throws when a value falls outside Minimum..Maximum, so the value
            // is clamped first.
            d = Math.Max(d, numericUpDown.Minimum);
            d = Math.Min(d, numericUpDown.Maximum);
            numericUpDown.Value = d;
        }

        public static double Value(this NumericUpDown numericUpDown)
        {
            return (double)numericUpDown.Value;
        }
    }
}
