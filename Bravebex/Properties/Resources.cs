/*
 * Gives typed access to the program's embedded resources through a single ResourceManager created
 * on first use.
 */
using System.Globalization;
using System.Resources;

namespace Bravebex.Properties
{
    /// <summary>
    /// Die eingebetteten Ressourcen des Programms (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return resourceManager ?? (resourceManager = new ResourceManager("Bravebex.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>Symbol der Kopieren-Knöpfe (20×20)</summary>
        internal static System.Drawing.Bitmap clipboard20
        {
            // With Culture left null, GetObject uses the current UI culture; a resource of another
            // type fails the cast to Bitmap.
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("clipboard20", Culture); }
        }
    }
}
