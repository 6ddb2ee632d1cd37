using System;
using System.Diagnostics;

namespace LabelPlacement
{
    /// <summary>
    /// Basis der Platzierungsverfahren: precompute bereitet die Lösung vor, iterate verbessert sie
    /// schrittweise, bis es fertig meldet oder die Zeit abgelaufen ist.
    /// </summary>
    public abstract class SearchThread
    {
        /// <summary>
        /// NORMAL: ein ganzer Lauf; Initial: erster Lauf, erstellt die Lösung;
        /// Improve und Reset: weitere Läufe auf der bestehenden Lösung, nachdem Labels entfernt wurden.
        /// </summary>
        public enum SEARCH_MODE { NORMAL, Initial, Improve, Reset }

        /// <summary>
        /// Zeitbudget eines Laufs
        /// </summary>
        private const int MAX_MILLISECONDS = 2000;

        protected string name;
        protected Solution solution;
        protected Instance instance;

        private int iterations;
        private long milliseconds;

        protected SearchThread(Instance instance)
        {
            this.instance = instance;
        }

        protected abstract void precompute(SEARCH_MODE searchMode);

        /// <returns>true, wenn das Verfahren fertig ist</returns>
        protected abstract bool iterate();

        /// <returns>true, wenn der Lauf wegen des Zeitbudgets beendet wurde</returns>
        public bool Run(SEARCH_MODE mode)
        {
            Stopwatch watch = Stopwatch.StartNew();
            precompute(mode);
            iterations = 0;
            bool done = false;
            while (!done && watch.ElapsedMilliseconds < MAX_MILLISECONDS)
            {
                done = iterate();
                iterations++;
            }
            milliseconds = watch.ElapsedMilliseconds;
            return !done;
        }

        public Solution Solution
        {
            get { return solution; }
        }

        public string StatusString
        {
            get
            {
                string result = name + ": " + iterations + " Iterationen, " + milliseconds + " ms";
                if (solution != null)
                    result += ", " + solution.CountUnlabeledCities + " von " + solution.Size + " Labels überlappen oder fehlen";
                return result;
            }
        }

        /// <summary>
        /// Schiebt das Label um (dx, dy), aber nur so weit, dass es seinen Punkt noch berührt.
        /// </summary>
        protected static void Slide(LabelPos label, float dx, float dy)
        {
            float h = Math.Max(0, Math.Min(label.Width, label.OffsetHorizontal - dx));
            float v = Math.Max(0, Math.Min(label.Height, label.OffsetVertical - dy));
            label.MoveTo(h, v);
            label.ResetNumberOfOverlaps(true);
        }
    }
}
