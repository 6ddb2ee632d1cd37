using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Bravebex.Tests.MainWindow
{
    /// <summary>Drives the main window in the test's own thread.</summary>
    public static class Ui
    {
        /// <summary>A main window that asks no elevation service, unless the test turns it on.</summary>
        public static BravebexForm NewForm()
        {
            ElevationManager.Instance.OfflineMode = true;
            return new BravebexForm { CommandLineArgument = "" };
        }

        /// <summary>
        /// Runs the action; each modal window it opens is handed to answer (by default it is closed).
        /// Returns the titles of those windows.
        /// </summary>
        public static List<string> AnsweringDialogs(Action action, Action<Form> answer = null)
        {
            var titles = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        titles.Add(form.Text);
                        (answer ?? (f => f.Close()))(form);
                    }
                };
                timer.Start();
                action();
            }
            return titles;
        }

        public static void WaitForLabels(BravebexForm form)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            do
            {
                Application.DoEvents();
                Thread.Sleep(20);
            } while ((form.IsPlacingLabels || !GCMarker.LabelsPlaced) && DateTime.Now < end);
            Assert.False(form.IsPlacingLabels);
        }

        public static void ClickMenu(Form form, params string[] path)
        {
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string name in path)
            {
                item = (ToolStripMenuItem)items[name];
                items = item.DropDownItems;
            }
            item.PerformClick();
        }

        /// <summary>Hands the key to the control as a key press from the keyboard; returns whether the control handled it.</summary>
        public static bool KeyPress(Control control, char key)
        {
            var e = new KeyPressEventArgs(key);
            typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
            return e.Handled;
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
