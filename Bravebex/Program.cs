/*
 * Picks one of several tools at start-up from the executable's file name or from a first argument,
 * both compared in lower case. If neither matches, it starts the main solver window behind a
 * splash screen. The global exception handler is installed before any of this. Before the
 * single-instance application runs, a file flag is set. If the flag is still set once that run
 * returns, the code waits about two seconds and may then open its own window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ch.taldevik.geo.SpoilerCopyUI;
using SpoilerDownloaderUI;
using Bravebex.Dialogs;
using Application = System.Windows.Forms.Application;

namespace Bravebex {
    static class Program {
        static SplashScreen splash;

        [ STAThread ]
        static void Main( string[] args ) {
            UserFriendlyExceptionHandling.UnhandledExceptionManager.AddHandler( false );
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );

            // For example, a copy renamed to SpoilerCopy.exe, or any exe started with the argument
            // "spoilercopy", opens the spoiler copy form.
            if ( Application.ExecutablePath.ToLower().EndsWith( "spoilercopy.exe" ) || 
                args.Length > 0 && args[0].ToLower() == "spoilercopy" ) {
                StartSpoilerCopy();
            }
            else if ( Application.ExecutablePath.ToLower().EndsWith( "spoilerdownloader.exe" ) ||
                      args.Length > 0 && args[0].ToLower() == "spoilerdownloader" ) {
                StartSpoilerDownloader();
            }
            else if ( Application.ExecutablePath.ToLower().EndsWith( "gefundenvon.exe" ) ||
                      args.Length > 0 && args[0].ToLower() == "gefundenvon" ) {
                StartGefundenVon( args );
            }
            else if ( Application.ExecutablePath.ToLower().EndsWith( "routeimporter.exe" ) ||
                      args.Length > 0 && args[0].ToLower() == "routeimporter" ) {
                RouteImporter.Main( args );
            }
            else {
                StartGCRouter( args );
            }
            
        }

        private static void StartSpoilerCopy() {
            Application.Run( new SpoilerCopyUIForm() );
        }

        private static void StartSpoilerDownloader() {
            Application.Run( new SpoilerDownloaderForm() );
        }

        /// <summary>
        /// The GSAK database directory must be args[1]. If args[2] starts with "auto", the
        /// automatic mode flag is set. Missing or invalid input shows a German error box and ends
        /// without running a form.
        /// </summary>
        private static void StartGefundenVon( string[] args ) {
            if ( args.Length < 2 ) {
                MessageBox.Show( "Angabe des GSAK Datenbankverzeichnisses fehlt!", "Nix gut!",MessageBoxButtons.OK, MessageBoxIcon.Hand );
                return;
            }
            string gsakDbDir = args[1];
            if ( string.IsNullOrEmpty( gsakDbDir ) || !Directory.Exists( gsakDbDir ) ) {
                MessageBox.Show( "Ungültige GSAK Datenbankverzeichnis Angabe!\n" + gsakDbDir, "Nix gut!",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand );
                return;
            }
            bool auto = args.Length > 2 && args[2].ToLower().StartsWith( "auto" );
            var gefundenVonForm = new GefundenVonForm();
            gefundenVonForm.Init( null, gsakDbDir, auto );
            Application.Run( gefundenVonForm );
        }

        private static void StartGCRouter( string[] args) {
            Point pFormText    = new Point(25, 42);
            Point pStatusText  = new Point(25, 400);

            // The splash screen is fully configured before ShowSplashScreen. Fuchsia pixels of the
            // background image are made transparent.
            splash = SplashScreen.Current;
            splash.SetTransparentKey = Color.Fuchsia;
            // The stream goes straight into a Bitmap, so the resource must be embedded in the
            // assembly.
            var stream = GetResourceStream( "europe3.png" );
            splash.SetBackgroundImage = new Bitmap(stream);
            splash.SetInfoLabel( pFormText, 499, 117 );
            splash.SetStatusLabel( pStatusText, 490, 17 );
            splash.Fade = true;
            splash.ShowSplashScreen();
            splash.SetInfo = "BRAVEBEX Solver and Map Viewer\nJordan Sample\n" + BravebexForm.GetBuildDateTime( Assembly.GetCallingAssembly() ).ToShortDateString();

            // Every assembly that loads from here on updates the splash status text.
            AppDomain.CurrentDomain.AssemblyLoad += asmLoadHandler;

            // Holding Alt at start-up skips the semaphore and single-instance path and opens a
            // main form directly.
            if ( ( Control.ModifierKeys & Keys.Alt ) == Keys.Alt ) {
                Application.Run( new BravebexForm() );
            }
            else {
                // The flag is set before the run so that, after Run returns, IsSet shows whether
                // it was cleared in the meantime.
                Utils.FileSemaphore.Set();

                SingleMDIApplication singleMDIApplication = new SingleMDIApplication();
                singleMDIApplication.Run( args );

                if ( Utils.FileSemaphore.IsSet() ) {
                    // the instance that owns the semaphore has not released it within 2 seconds
                    // perhaps the last instance has crashed. Try to claim the semaphore again (takeover situation, instance 3 after crash of instance2)
                    int i = 20;
                    do {
                        System.Threading.Thread.Sleep( 100 );  // allow instance0 to unset the flag
                        // Pumping messages during the twenty 100 ms waits keeps this process's
                        // windows responsive.
                        Application.DoEvents();
                        i--;
                    } while ( i > 0 && Utils.FileSemaphore.IsSet() );

                    if ( Utils.FileSemaphore.IsSet() ) {
                        // the instance that owns the semaphore is not responding    
                        // ignore the semaphore and start a new instance.

                        Application.Run( new BravebexForm() );
                    }
                }
            }
        }

        /// <summary>
        /// Matches by suffix, so a short name like "europe3.png" finds the namespace-prefixed
        /// manifest name. The first match in manifest order wins, and null is returned if nothing
        /// matches.
        /// </summary>
        private static Stream GetResourceStream(string resource) {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] names = assembly.GetManifestResourceNames();
            foreach ( string name in names ) {
                if ( name.EndsWith( resource ) ) {
                    return assembly.GetManifestResourceStream( name );
                }
            }

            return null;
        }

        /// <summary>
        /// asmLoaderHandler is invoked for each DLL as it loads.
        /// </summary>
        /// <param name="sender">Object - the source of the event.</param>
        /// <param name="args">AssemblyLoadEventArgs - The event arguments.</param>  
        private static void asmLoadHandler(object sender, AssemblyLoadEventArgs args) {
            if ( splash != null ) {
                splash.SetStatus = "Lade Assembly: " + args.LoadedAssembly.GetName().Name + " …";
                // DoEvents lets the splash repaint the new status while assemblies load on the UI
                // thread.
                Application.DoEvents();
            }
        }
    }
}
