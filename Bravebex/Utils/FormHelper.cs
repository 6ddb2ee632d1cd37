/*
 * Locates the per-user data folder under roaming application data and keeps one XML profile there.
 * It saves and restores window positions in the profile's FormPosition section, under the keys
 * name.Left, .Top, .Width, .Height and .Maximized. Saving and restoring must use the same name for
 * a window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace AMS.Profile
{
    /// <summary>
    /// Der Datenordner des Programms, seine Einstellungen (ein Xml-Profil in diesem Ordner) und die Fensterpositionen.
    /// </summary>
    public static class FormHelper
    {
        private static Profile profile;

        /// <summary>
        /// Datenordner des Benutzers, mit abschliessendem Backslash
        /// </summary>
        public static string DataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Bravebex") + "\\";
                // CreateDirectory does nothing if the folder exists, so every access makes sure it
                // is there before the profile or FileSemaphore writes into it.
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static Profile GetProfile()
        {
            // Created on the first call and shared by all later ones.
            return profile ?? (profile = new Xml(DataPath + "Bravebex.xml"));
        }

        public static void SaveFormPosition(Form form, string name)
        {
            // When the window is maximised or minimised, RestoreBounds gives the normal-state
            // rectangle, so the stored size stays usable; the maximised state is kept apart.
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            Profile pp = GetProfile();
            pp.SetValue("FormPosition", name + ".Left", bounds.Left);
            pp.SetValue("FormPosition", name + ".Top", bounds.Top);
            pp.SetValue("FormPosition", name + ".Width", bounds.Width);
            pp.SetValue("FormPosition", name + ".Height", bounds.Height);
            pp.SetValue("FormPosition", name + ".Maximized", form.WindowState == FormWindowState.Maximized);
        }

        /// <summary>
        /// Setzt die gespeicherte Position, sofern es eine gibt und sie auf einem Bildschirm liegt.
        /// </summary>
        public static void RestoreFormPosition(Form form, string name)
        {
            Profile pp = GetProfile();
            int width = pp.GetValue("FormPosition", name + ".Width", 0);
            int height = pp.GetValue("FormPosition", name + ".Height", 0);
            Rectangle bounds = new Rectangle(pp.GetValue("FormPosition", name + ".Left", 0), pp.GetValue("FormPosition", name + ".Top", 0), width, height);
            // A width or height of 0 is the default when nothing was saved; the rectangle must
            // also touch some screen's working area, else the window keeps its default place.
            if (width > 0 && height > 0 && Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
            {
                // The Manual start position makes the given Bounds count when the form is shown;
                // maximising comes after, so the saved rectangle is the normal size.
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
                if (pp.GetValue("FormPosition", name + ".Maximized", false))
                    form.WindowState = FormWindowState.Maximized;
            }
        }
    }
}
