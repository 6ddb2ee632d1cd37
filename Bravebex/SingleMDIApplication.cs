/*
 * Runs the app as a single instance whose main window is a BravebexForm. When the app is launched
 * again, the running instance receives that launch's command line, restores and activates its
 * window, and passes the decoded arguments to the form.
 */
using Microsoft.VisualBasic.ApplicationServices;
using System.Windows.Forms;

namespace Bravebex
{
    public class SingleMDIApplication : WindowsFormsApplicationBase
    {
        public SingleMDIApplication() : base()
        {
            // With this set, a second launch calls OnStartupNextInstance in the first process
            // instead of opening another window.
            this.IsSingleInstance = true;
        }

        protected override void OnCreateMainForm()
        {
            this.MainForm = new global::Bravebex.BravebexForm();
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs evt)
        {
            base.OnStartupNextInstance(evt);
            if (this.MainForm != null)
            {
                if (this.MainForm.IsDisposed)
                    Application.Exit();

                try
                {
                    // Arguments are decoded before the window is touched, so a decoding exception
                    // exits without restoring the window.
                    string args = BravebexForm.DecodeArguments(evt.CommandLine, 0);
                    this.MainForm.Visible = true;
                    this.MainForm.WindowState = FormWindowState.Normal;
                    this.MainForm.BringToFront();
                    this.MainForm.Activate();
                    Utils.FileSemaphore.Clear();
                    ((BravebexForm)this.MainForm).OpenFromOtherInstance(args);
                }
                catch
                {
                    // Any exception while restoring the window or opening the arguments ends the
                    // application.
                    Application.Exit();
                }
            }
            else
                Application.Exit();
        }
    }
}
