using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using AMS.Profile;
using Bravebex.Dialogs;
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.CacheProviders;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using LabelPlacement;

namespace Bravebex
{
    /// <summary>
    /// Das Hauptfenster: die Karte mit Menü, Werkzeugleiste und Statuszeile.
    /// </summary>
    public partial class BravebexForm : Form
    {
        public delegate void VoidVoidEventHandler();

        private readonly GMapOverlay cachesOverlay = new GMapOverlay("caches");
        private readonly GMapOverlay labelsOverlay = new GMapOverlay("labels");
        private readonly BackgroundWorker placementWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
        private bool placementPending;
        private readonly IDictionary<Markierung, string> markierungen = new Dictionary<Markierung, string>();

        public BravebexForm()
        {
            InitializeComponent();
            GMaps.Instance.PrimaryCache = new SQLitePureImageCache(FormHelper.DataPath);
            gMapControl.MapProvider = GMapProviders.OpenStreetMap;
            gMapControl.Position = new PointLatLng(46.8, 8.2);
            gMapControl.Zoom = 8;
            gMapControl.Overlays.Add(cachesOverlay);
            labelsOverlay.Markers.Add(new GCLabelsMarker(cachesOverlay));
            gMapControl.Overlays.Add(labelsOverlay);
            gMapControl.OnMapZoomChanged += PlaceLabels;
            gMapControl.OnPositionChanged += point => PlaceLabels();
            placementWorker.DoWork += (sender, e) => PlacementManager.Instance.Run(e);
            placementWorker.RunWorkerCompleted += placementWorker_RunWorkerCompleted;
            inputControl.ReloadRequested += (sender, e) => LoadFile();

            Profile pp = FormHelper.GetProfile();
            LoadHistory(pp);
            LoadLabelSettings(pp);
            LoadMarkierungen(pp);
            CommandLineArgument = DecodeArguments(Environment.GetCommandLineArgs(), 1);
        }

        /// <summary>
        /// Die Marker der geladenen Waypoints
        /// </summary>
        public IDictionary<Waypoint, GCMarker> WpToMarker { get; } = new Dictionary<Waypoint, GCMarker>();

        /// <summary>
        /// Lädt die Datei oder GSAK-Datenbank des Eingabefelds mit Filter und zusätzlichen Waypoints; bei einem
        /// Fehler bleibt die Karte, wie sie ist.
        /// </summary>
        private void LoadFile()
        {
            string file = inputControl.Filename;
            Waypoints waypoints;
            try
            {
                if (inputControl.IsGSAK)
                    waypoints = GSAKReader.ReadWaypoints(inputControl.GsakFilename, inputControl.Filter, inputControl.AdditionalWaypoints);
                else
                    waypoints = new GPXReader { AdditionalWaypoints = inputControl.AdditionalWaypoints }.ReadWaypoints(file);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is XmlException || ex is FormatException || ex is SQLiteException)
            {
                ShowError(this, "Die Datei kann nicht geladen werden:\n" + file + "\n\n" + ex.Message);
                return;
            }
            Waypoints = waypoints;
            ShowWaypoints();
            inputControl.AddFilenameAndFilterToHistory();
            SaveHistory(FormHelper.GetProfile());
        }

        private void ShowWaypoints()
        {
            cachesOverlay.Markers.Clear();
            WpToMarker.Clear();
            foreach (Waypoint wp in Waypoints)
            {
                GCMarker marker = new GCMarker(wp);
                WpToMarker[wp] = marker;
                cachesOverlay.Markers.Add(marker);
            }
            UpdateMarkierungen();
            if (Waypoints.Count > 0)
            {
                WGS84Coordinate sw = Waypoints.MaxSouthWest, ne = Waypoints.MaxNorthEast;
                gMapControl.SetZoomToFitRect(RectLatLng.FromLTRB(sw.Lon, ne.Lat, ne.Lon, sw.Lat));
            }
            statusLabel.Text = Waypoints.Count + " Wegpunkte aus " + inputControl.Filename;
            PlaceLabels();
        }

        #region Labels

        /// <summary>
        /// Platziert die Labels der sichtbaren Marker im Hintergrund neu; die Karte zeichnet sie danach.
        /// </summary>
        private void PlaceLabels()
        {
            if (placementWorker.IsBusy)
            {
                placementPending = true;
                placementWorker.CancelAsync();
                return;
            }
            placementPending = false;
            gMapControl.UpdateLocalPositions();
            PlacementManager.Instance.Clear();
            foreach (GCMarker marker in WpToMarker.Values.Where(m => m.IsVisible && gMapControl.ClientRectangle.Contains(m.LocalPosition)))
                PlacementManager.Instance.Add(marker);
            GCMarker.LabelsPlaced = false;
            placementWorker.RunWorkerAsync();
        }

        private void placementWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (placementPending)
            {
                PlaceLabels();
                return;
            }
            GCMarker.LabelsPlaced = true;
            gMapControl.Invalidate();
        }

        /// <summary>
        /// Ob die Platzierung der Labels läuft
        /// </summary>
        public bool IsPlacingLabels => placementWorker.IsBusy;

        private void LoadLabelSettings(Profile pp)
        {
            const string section = "LabelSettings";
            GCMarker.LabelFont = new Font(pp.GetValue(section, "FontName", GCMarker.LabelFont.Name), (float)pp.GetValue(section, "FontSize", (double)GCMarker.LabelFont.Size),
                (FontStyle)pp.GetValue(section, "FontStyle", (int)GCMarker.LabelFont.Style));
            GCMarker.ShowLabels = pp.GetValue(section, "ShowLabels", GCMarker.ShowLabels);
            GCMarker.LabelsImVordergrund = pp.GetValue(section, "LabelsImVordergrund", GCMarker.LabelsImVordergrund);
            GCMarker.InclusiveElevation = pp.GetValue(section, "InclusiveElevation", GCMarker.InclusiveElevation);
            GCMarker.LabelColor = Color.FromArgb(pp.GetValue(section, "LabelColor", GCMarker.LabelColor.ToArgb()));
            GCMarker.BackgroundColor = Color.FromArgb(pp.GetValue(section, "BackgroundColor", GCMarker.BackgroundColor.ToArgb()));
            GCMarker.BorderColor = Color.FromArgb(pp.GetValue(section, "BorderColor", GCMarker.BorderColor.ToArgb()));
            GCMarker.IconTransparency = (float)pp.GetValue(section, "IconTransparency", (double)GCMarker.IconTransparency);
            GCMarker.IconSize = pp.GetValue(section, "IconSize", GCMarker.IconSize);

            PlacementManager.Instance.Methode = (PlacementManager.METHODE)pp.GetValue("Placement", "Methode", (int)PlacementManager.Instance.Methode);
            PlacementManager.Instance.Menge = pp.GetValue("Placement", "Menge", PlacementManager.Instance.Menge);
            PlacementManager.Instance.PerformAfterburner = pp.GetValue("Placement", "Afterburner", PlacementManager.Instance.PerformAfterburner);
            ForceDirectedLabeling.PREFERRED_POSITION = (LabelPos.POSITION)pp.GetValue("Placement", "PreferredPosition", (int)ForceDirectedLabeling.PREFERRED_POSITION);
        }

        private void labelPlatzierungMenuItem_Click(object sender, EventArgs e)
        {
            using (PlacementForm form = new PlacementForm())
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            Profile pp = FormHelper.GetProfile();
            pp.SetValue("Placement", "Methode", (int)PlacementManager.Instance.Methode);
            pp.SetValue("Placement", "Menge", PlacementManager.Instance.Menge);
            pp.SetValue("Placement", "Afterburner", PlacementManager.Instance.PerformAfterburner);
            pp.SetValue("Placement", "PreferredPosition", (int)ForceDirectedLabeling.PREFERRED_POSITION);
            PlaceLabels();
        }

        private void labelAussehenMenuItem_Click(object sender, EventArgs e)
        {
            using (LabelSettingsForm form = new LabelSettingsForm
            {
                FontName = GCMarker.LabelFont.Name,
                FontSize = GCMarker.LabelFont.Size,
                FontStyle = GCMarker.LabelFont.Style,
                ShowLabels = GCMarker.ShowLabels,
                LabelsImVordergrund = GCMarker.LabelsImVordergrund,
                InclusiveElevation = GCMarker.InclusiveElevation,
                LabelColor = GCMarker.LabelColor,
                BackgroundColor = GCMarker.BackgroundColor,
                BorderColor = GCMarker.BorderColor,
                IconTransparency = GCMarker.IconTransparency,
                IconSize = GCMarker.IconSize
            })
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                const string section = "LabelSettings";
                Profile pp = FormHelper.GetProfile();
                pp.SetValue(section, "FontName", form.FontName);
                pp.SetValue(section, "FontSize", form.FontSize);
                pp.SetValue(section, "FontStyle", (int)form.FontStyle);
                pp.SetValue(section, "ShowLabels", form.ShowLabels);
                pp.SetValue(section, "LabelsImVordergrund", form.LabelsImVordergrund);
                pp.SetValue(section, "InclusiveElevation", form.InclusiveElevation);
                pp.SetValue(section, "LabelColor", form.LabelColor.ToArgb());
                pp.SetValue(section, "BackgroundColor", form.BackgroundColor.ToArgb());
                pp.SetValue(section, "BorderColor", form.BorderColor.ToArgb());
                pp.SetValue(section, "IconTransparency", form.IconTransparency);
                pp.SetValue(section, "IconSize", form.IconSize);
                LoadLabelSettings(pp);
            }
            ShowWaypoints();
        }

        #endregion

        #region Markierungen

        private void LoadMarkierungen(Profile pp)
        {
            for (int i = 0; pp.GetValue("Markierungen", "Markierung." + i, (string)null) != null; i++)
                AddMarkierung(pp.GetValue("Markierungen", "Markierung." + i, "") + ";" + pp.GetValue("Markierungen", "Formel." + i, ""), false);
        }

        private void SaveMarkierungen()
        {
            Profile pp = FormHelper.GetProfile();
            int i = 0;
            foreach (var entry in markierungen)
            {
                pp.SetValue("Markierungen", "Markierung." + i, entry.Key.ToString());
                pp.SetValue("Markierungen", "Formel." + i, entry.Value);
                i++;
            }
            for (; pp.GetValue("Markierungen", "Markierung." + i, (string)null) != null; i++)
            {
                pp.RemoveEntry("Markierungen", "Markierung." + i);
                pp.RemoveEntry("Markierungen", "Formel." + i);
            }
        }

        /// <summary>
        /// Fügt eine Markierung hinzu, gegeben in der Form "Farbe,Dicke,Stil,Grösse,Winkel von,Winkel bis;Formel"
        /// (Markierung.ToString, dann die Flee-Formel).
        /// </summary>
        public void AddMarkierung(string text, bool save = true)
        {
            int idx = text.IndexOf(';');
            if (idx == -1)
                return;
            Markierung markierung = new Markierung(Color.Red, 2, DashStyle.Solid, 24, 0, 360);
            markierung.FromString(text.Substring(0, idx));
            markierung.Compile(text.Substring(idx + 1).Trim());
            if (markierung.DynamicExpression == null)
                return;
            markierungen[markierung] = text.Substring(idx + 1).Trim();
            if (save)
                SaveMarkierungen();
            UpdateMarkierungen();
        }

        /// <summary>
        /// Gibt jedem Marker die Markierungen, deren Formel für seinen Waypoint gilt.
        /// </summary>
        private void UpdateMarkierungen()
        {
            foreach (GCMarker marker in WpToMarker.Values)
            {
                marker.Markierungen = markierungen.Keys.Where(m =>
                {
                    try
                    {
                        m.SetVariables(marker.Waypoint);
                        return m.DynamicExpression.Evaluate() is bool result && result;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }).ToList();
            }
            gMapControl.Invalidate();
        }

        private void markierungHinzufuegenMenuItem_Click(object sender, EventArgs e)
        {
            string text = Microsoft.VisualBasic.Interaction.InputBox(
                "Markierung als \"Farbe,Dicke,Stil,Grösse,Winkel von,Winkel bis;Formel\",\nz.B. -65536,2,0,24,0,360;Difficulty >= 3",
                "Markierung hinzufügen", "-65536,2,0,24,0,360;Difficulty >= 3");
            if (!string.IsNullOrWhiteSpace(text))
                AddMarkierung(text);
        }

        private void markierungenEntfernenMenuItem_Click(object sender, EventArgs e)
        {
            markierungen.Clear();
            SaveMarkierungen();
            UpdateMarkierungen();
        }

        #endregion

        /// <summary>
        /// Hält ein Steuerelement in seiner eigenen Grösse in der Werkzeugleiste (unter Mono wäre ein UserControl dort 0 breit).
        /// </summary>
        private class ControlHost : ToolStripControlHost
        {
            public ControlHost(Control control)
                : base(control)
            {
            }

            public override Size GetPreferredSize(Size constrainingSize)
            {
                return Control.Size;
            }
        }

        #region Verlauf

        private void LoadHistory(Profile pp)
        {
            inputControl.SuspendEvents = true;
            for (int i = 0; i < 10; i++)
            {
                string file = pp.GetValue("History", "File." + i, (string)null);
                if (file != null)
                    inputControl.FilenameItems.Add(file);
                string filter = pp.GetValue("History", "Filter." + i, (string)null);
                if (filter != null)
                    inputControl.FilterItems.Add(filter);
            }
            inputControl.Filename = inputControl.FilenameItems.Count > 0 ? (string)inputControl.FilenameItems[0] : "";
            inputControl.Filter = "";
            inputControl.AdditionalWaypoints = pp.GetValue("History", "AdditionalWaypoints", "");
            inputControl.SuspendEvents = false;
        }

        private void SaveHistory(Profile pp)
        {
            for (int i = 0; i < 10; i++)
            {
                pp.RemoveEntry("History", "File." + i);
                pp.RemoveEntry("History", "Filter." + i);
            }
            for (int i = 0; i < inputControl.FilenameItems.Count; i++)
                pp.SetValue("History", "File." + i, inputControl.FilenameItems[i]);
            for (int i = 0; i < inputControl.FilterItems.Count; i++)
                pp.SetValue("History", "Filter." + i, inputControl.FilterItems[i]);
            pp.SetValue("History", "AdditionalWaypoints", inputControl.AdditionalWaypoints);
        }

        #endregion

        /// <summary>
        /// Die Datei (und der Filter) aus der Befehlszeile, in der Form von DecodeArguments
        /// </summary>
        public string CommandLineArgument { get; set; }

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
            inputControl.CommandLineArgument = args;
            LoadFile();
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
            if (!string.IsNullOrEmpty(CommandLineArgument))
            {
                inputControl.CommandLineArgument = CommandLineArgument;
                LoadFile();
            }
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
