/*
 * Holds a marker's drawing style (color, pen width, dash pattern, a size and an angle range) and,
 * optionally, a compiled Flee expression that is evaluated against waypoints. ToString and
 * FromString round-trip the six style fields as comma-separated text. A Pen is built lazily from
 * color, thickness and dash style, and it is cached until one of those three setters, or
 * FromString, clears it. Compile must succeed before the public SetVariables is called, because
 * that overload reads the context of the stored expression.
 */
using ch.taldevik.GPXLib;
using Flee.PublicTypes;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace Bravebex.Dialogs
{
    public class Markierung
    {

        protected Color color;
        protected float thickness;
        protected DashStyle dashStyle;
        protected int groesse;
        protected int angleFrom;
        protected int angleTo;

        protected IDynamicExpression dynamicExpression;

        /// <summary>
        /// Cached pen, where null means it is rebuilt on the next Pen access. Only color, thickness
        /// and dash style shape it, so the Groesse and angle setters leave it in place.
        /// </summary>
        protected Pen pen;

        // Ctor
        public Markierung(Color color, float thickness, DashStyle dashStyle, int groesse, int angleFrom, int angleTo)
        {
            Color = color;
            Thickness = thickness;
            DashStyle = dashStyle;
            Groesse = groesse;
            AngleFrom = angleFrom;
            AngleTo = angleTo;
        }

        // Als String (z.B. für Settings)
        public override string ToString()
        {
            // Example: opaque red, width 1.5, Dash (1), size 10 and angles 0 to 90 give
            // "-65536,1.5,1,10,0,90". The invariant culture keeps the decimal point a dot, so the
            // width never adds an extra comma.
            return color.ToArgb() + "," + thickness.ToString(CultureInfo.InvariantCulture) + "," + (int)dashStyle + "," + groesse + "," + angleFrom + "," + angleTo;
        }
        /// <summary>
        /// Restores the six comma-separated fields written by ToString. Fewer than six parts leaves
        /// every field unchanged. The fields are set directly, and the cached Pen is dropped.
        /// </summary>
        public void FromString(string text)
        {
            if (string.IsNullOrEmpty(text)) { return; }
            string[] parts = text.Split(',');
            if (parts.Length >= 6)
            {
                // A part that fails to parse throws, and any fields assigned before it stay
                // changed.
                color = Color.FromArgb(int.Parse(parts[0]));
                thickness = float.Parse(parts[1], CultureInfo.InvariantCulture);
                dashStyle = (DashStyle)int.Parse(parts[2]);
                groesse = int.Parse(parts[3]);
                angleFrom = int.Parse(parts[4]);
                angleTo = int.Parse(parts[5]);
                pen = null;
            }
        }

        // Dynamischen Ausdruck compilieren
        public void Compile(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Empty text clears the expression, so DynamicExpression returns null afterwards.
                dynamicExpression = null;
                return;
            }

            try
            {
                ExpressionContext context = new ExpressionContext();
                context.Imports.AddType(typeof(Math));
                context.Imports.AddType(typeof(String));
                // Registers every variable with an empty Waypoint, so the names exist when the
                // text compiles. The values are then replaced for each real waypoint.
                SetVariables(context, new Waypoint());

                dynamicExpression = context.CompileDynamic(text);
            }
            catch (Exception ex)
            {
                // On a compile error the message is shown, and the previously compiled expression
                // stays in place.
                MessageBox.Show(ex.Message, "DynamicExpression");
            }
        }

        // Variablen in der Expression setzen
        public void SetVariables(Waypoint wp)
        {
            // Throws NullReferenceException if no expression is compiled, for example after
            // Compile was given empty text.
            SetVariables(dynamicExpression.Context, wp);
        }
        protected void SetVariables(ExpressionContext context, Waypoint wp)
        {
            // The whole waypoint is exposed so that expressions can reach members not copied
            // below. The copies let expressions use bare names such as Difficulty.
            context.Variables["wp"] = wp;

            context.Variables["Difficulty"] = wp.Difficulty;
            context.Variables["Terrain"] = wp.Terrain;
            context.Variables["UserFlag"] = wp.UserFlag;
            context.Variables["Tour1"] = wp.Tour1;
            context.Variables["Tour2"] = wp.Tour2;
            context.Variables["Tour3"] = wp.Tour3;
            context.Variables["Tour4"] = wp.Tour4;
            context.Variables["Tour5"] = wp.Tour5;
            context.Variables["GefundenVon"] = wp.GefundenVon;
            context.Variables["Elevation"] = wp.Elevation;
            context.Variables["Name"] = wp.Name;
            context.Variables["ShortDesc"] = wp.ShortDesc;
            context.Variables["LongDesc"] = wp.LongDesc;
            context.Variables["GcvVoteCount"] = wp.GcvVoteCount;
            context.Variables["GcvAverageVote"] = wp.GcvAverageVote;
        }

        // Getter/Setter
        public Color Color
        {
            [DebuggerStepThrough]
            get => color;
            set { color = value; pen = null; }
        }
        public float Thickness
        {
            [DebuggerStepThrough]
            get => thickness;
            set { thickness = value; pen = null; }
        }
        public DashStyle DashStyle
        {
            [DebuggerStepThrough]
            get => dashStyle;
            set { dashStyle = value; pen = null; }
        }
        public int Groesse
        {
            [DebuggerStepThrough]
            get => groesse;
            set { groesse = value; }
        }
        public int AngleFrom
        {
            [DebuggerStepThrough]
            get => angleFrom;
            set { angleFrom = value; }
        }
        public int AngleTo
        {
            [DebuggerStepThrough]
            get => angleTo;
            set { angleTo = value; }
        }
        public IDynamicExpression DynamicExpression
        {
            get => dynamicExpression;
        }
        public Pen Pen
        {
            get
            {
                if (pen == null)
                {
                    // Built once from the current style and reused until a style setter or
                    // FromString sets the cache back to null.
                    pen = new Pen(Color, Thickness);
                    pen.DashStyle = DashStyle;
                }

                return pen;
            }
        }
    }
}
