using System.IO;
using AMS.Profile;

namespace Bravebex.Utils
{
    /// <summary>
    /// Ein Merker, den alle laufenden Instanzen des Programms sehen: eine Datei im Datenordner.
    /// </summary>
    public static class FileSemaphore
    {
        private static string FileName
        {
            get { return FormHelper.DataPath + "Bravebex.semaphore"; }
        }

        public static void Set()
        {
            File.WriteAllText(FileName, "");
        }

        public static bool IsSet()
        {
            return File.Exists(FileName);
        }

        public static void Clear()
        {
            File.Delete(FileName);
        }
    }
}
