using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AMS.Profile;
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.CacheProviders;
using GMap.NET.MapProviders;

namespace Bravebex
{
    /// <summary>
    /// Das Hauptfenster: die Karte mit Menü, Werkzeugleiste und Statuszeile.
    /// </summary>
    public partial class BravebexForm : Form
    {
        public delegate void VoidVoidEventHandler();

        public BravebexForm()
        {
            InitializeComponent();
            GMaps.Instance.PrimaryCache = new SQLitePureImageCache(FormHelper.DataPath);
            gMapControl.MapProvider = GMapProviders.OpenStreetMap;
            gMapControl.Position = new PointLatLng(46.8, 8.2);
            gMapControl.Zoom = 8;
            CommandLineArgument = DecodeArguments(Environment.GetCommandLineArgs(), 1);
        }

        /// <summary>
        /// Die Datei (und der Filter) aus der Befehlszeile, in der Form von DecodeArguments
        /// </summary>
        public string CommandLineArgument { get; private set; }

        /// <summary>
        /// Alle geladenen Waypoints
        /// </summary>
        public Waypoints Waypoints { get; private set; } = new Waypoints();

        /// <summary>
        /// Die Argumente ab startIndex als ein Text "datei" oder "datei||filter||zusätzliche Waypoints".
        /// </summary>
        public static string DecodeArguments(IList<string> args, int startIndex)
        {
            return string.Join(" ", args.Skip(startIndex)).Trim();
        }

        /// <summary>
        /// Eine weitere Instanz des Programms wurde mit diesen Argumenten gestartet.
        /// </summary>
        public void OpenFromOtherInstance(string args)
        {
            CommandLineArgument = args;
            statusLabel.Text = args;
        }

        public static DateTime GetBuildDateTime(Assembly assembly)
        {
            return File.GetLastWriteTime(assembly.Location);
        }

        public static void ShowError(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void BravebexForm_Load(object sender, EventArgs e)
        {
            FormHelper.RestoreFormPosition(this, "BravebexForm");
            // Program wartet nach dem Ende dieses Fensters auf das Löschen des Merkers; sonst öffnet es ein neues.
            Utils.FileSemaphore.Clear();
        }

        private void BravebexForm_Shown(object sender, EventArgs e)
        {
            SplashScreen.CloseSplashScreen();
            Activate();
        }

        private void BravebexForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            FormHelper.SaveFormPosition(this, "BravebexForm");
        }

        private void beendenMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
