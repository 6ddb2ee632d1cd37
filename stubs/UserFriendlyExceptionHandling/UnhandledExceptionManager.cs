// Stand-in for the UserFriendlyExceptionHandling library, which no package registry serves here:
// it shows an unhandled error to the user, in a message box (or on the console for a console
// program), from the UI thread and from other threads.
using System;
using System.Windows.Forms;

namespace UserFriendlyExceptionHandling
{
    public static class UnhandledExceptionManager
    {
        private static bool consoleApp;

        /// <summary>
        /// Hooks the unhandled exceptions of the application's UI thread and of every other thread.
        /// </summary>
        public static void AddHandler(bool blnConsoleApp)
        {
            consoleApp = blnConsoleApp;
            if (!consoleApp)
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += (sender, e) => GenericExceptionHandler(e.Exception);
            }
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => GenericExceptionHandler((Exception)e.ExceptionObject);
        }

        /// <summary>
        /// Shows the error to the user.
        /// </summary>
        public static void GenericExceptionHandler(Exception ex)
        {
            string text = "Es ist ein unerwarteter Fehler aufgetreten:\n\n" + ex.Message + "\n\n" + ex;
            if (consoleApp)
                Console.Error.WriteLine(text);
            else
                MessageBox.Show(text, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
