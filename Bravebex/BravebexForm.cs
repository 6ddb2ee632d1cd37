/*
 * Loads waypoints from a GPX file or a GSAK database into marker overlays on a GMap.NET map, and
 * from that state runs tour calculation, label placement, cache densities, distance circles, track
 * statistics and tile maintenance. LoadFile replaces Waypoints, and ShowWaypoints rebuilds the
 * markers and WpToMarker; Markierungen, densities, the info window and label placement are then
 * all derived from that dictionary. Two BackgroundWorkers keep long work off the UI thread:
 * tourWorker computes a tour and reads the volatile BravebexHalt flag, and placementWorker runs
 * the PlacementManager singleton, using placementPending to chain a new run after a cancelled one.
 * File history, label settings and Markierungen are read from and written to the profile returned
 * by FormHelper.GetProfile.
 */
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
using Bravebex.Utils;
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
        /// <summary>
        /// Supports cancellation because PlaceLabels cancels a running placement whenever the view
        /// changes again before it finishes.
        /// </summary>
        private readonly BackgroundWorker placementWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
        /// <summary>
        /// True while a cancelled placement is still finishing; the completion handler then starts
        /// a fresh placement instead of showing the stale result.
        /// </summary>
        private bool placementPending;
        /// <summary>
        /// Maps each Markierung to its formula text; SaveMarkierungen stores the key's ToString and
        /// this value as a pair of profile entries.
        /// </summary>
        private readonly IDictionary<Markierung, string> markierungen = new Dictionary<Markierung, string>();
        private readonly GMapOverlay routesOverlay = new GMapOverlay("routes");
        private readonly GMapOverlay tracksOverlay = new GMapOverlay("tracks");
        /// <summary>
        /// Starts hidden; only dichteMenuItem switches it on, but its markers are recomputed on
        /// every load regardless.
        /// </summary>
        private readonly GMapOverlay densityOverlay = new GMapOverlay("density") { IsVisibile = false };
        private InfoForm infoForm;
        private DistanceCircle.DistCirclesMapOverlay distCircles;
        /// <summary>
        /// True from switching the distance circles on until the next left click on the map, which
        /// then sets their center.
        /// </summary>
        private bool pickDistCircleCenter;
        /// <summary>
        /// Kept apart from gMapControl.MapProvider because, while an overlay is active, the control
        /// shows the hill-shade provider and this field still holds the chosen base map.
        /// </summary>
        private GMapProvider baseMapProvider = GMapProviders.OpenStreetMap;
        private readonly PrefetchTiles prefetchTiles = new PrefetchTiles();
        /// <summary>
        /// Polls the prefetch progress every 500 ms; ShowPrefetchProgress stops it once the run has
        /// ended.
        /// </summary>
        private readonly Timer prefetchTimer = new Timer { Interval = 500 };
        private readonly BackgroundWorker tourWorker = new BackgroundWorker();
        /// <summary>
        /// BEELINE_ERROR is left out; the combo box items are added in this same order, so a combo
        /// index and an array index mean the same mode.
        /// </summary>
        private readonly TRAVEL_MODE[] travelModes = ((TRAVEL_MODE[])Enum.GetValues(typeof(TRAVEL_MODE))).Where(m => m != TRAVEL_MODE.BEELINE_ERROR).ToArray();
        /// <summary>
        /// Set from the marker context menu; null means the tour has no fixed start or end.
        /// </summary>
        private Waypoint startDerTour, endeDerTour;
        /// <summary>
        /// The marker last right-clicked; the three context-menu handlers act on it.
        /// </summary>
        private GCMarker clickedMarker;

        public BravebexForm()
        {
            InitializeComponent();
            // The SQLite tile cache is installed before any map provider is assigned, so tiles
            // requested from here on go through the database under DataPath.
            GMaps.Instance.PrimaryCache = new SQLitePureImageCache(FormHelper.DataPath);
            gMapControl.MapProvider = baseMapProvider;
            gMapControl.Position = new PointLatLng(46.8, 8.2);
            gMapControl.Zoom = 8;
            // Overlays are drawn in insertion order: densities at the bottom, then tracks, routes,
            // caches and the labels overlay on top. UpdateDensities may later move densityOverlay.
            gMapControl.Overlays.Add(densityOverlay);
            gMapControl.Overlays.Add(tracksOverlay);
            gMapControl.Overlays.Add(routesOverlay);
            gMapControl.Overlays.Add(cachesOverlay);
            // One GCLabelsMarker handles all labels and is given the caches overlay to read the
            // markers from.
            labelsOverlay.Markers.Add(new GCLabelsMarker(cachesOverlay));
            gMapControl.Overlays.Add(labelsOverlay);
            // Both zooming and panning start a new label placement, since the set of visible
            // markers changes.
            gMapControl.OnMapZoomChanged += PlaceLabels;
            gMapControl.OnPositionChanged += point => PlaceLabels();
            // Runs on a worker thread; the DoWorkEventArgs are handed on to PlacementManager.
            placementWorker.DoWork += (sender, e) => PlacementManager.Instance.Run(e);
            placementWorker.RunWorkerCompleted += placementWorker_RunWorkerCompleted;
            inputControl.ReloadRequested += (sender, e) => LoadFile();
            gMapControl.OnMarkerClick += gMapControl_OnMarkerClick;
            // Enter and leave are each subscribed twice; every handler gets null from the "as"
            // cast for the other route type and returns at once.
            gMapControl.OnRouteEnter += route => SetRouteTooltip(route as DrawableRoute, true);
            gMapControl.OnRouteLeave += route => SetRouteTooltip(route as DrawableRoute, false);
            gMapControl.OnRouteEnter += route => SetTrackTooltip(route as Statistic.TrackGMapRoute, true);
            gMapControl.OnRouteLeave += route => SetTrackTooltip(route as Statistic.TrackGMapRoute, false);
            gMapControl.MouseMove += (sender, e) => UpdateTrackReference(e.Location);
            gMapControl.MouseClick += gMapControl_MouseClick;
            tourWorker.DoWork += tourWorker_DoWork;
            tourWorker.RunWorkerCompleted += tourWorker_RunWorkerCompleted;
            travelModeComboBox.Items.AddRange(travelModes.Select(m => (object)m.GetDescription()).ToArray());
            // Selecting the first entry up front means the TravelMode getter has a valid index
            // from the start.
            travelModeComboBox.SelectedIndex = 0;
            // Enter arrives as '\r'; marking it handled keeps the character out of the text box.
            searchTextBox.KeyPress += (sender, e) => { if (e.KeyChar == '\r') { SearchPlace(searchTextBox.Text); e.Handled = true; } };
            prefetchTimer.Tick += (sender, e) => ShowPrefetchProgress();
            BuildMapMenus();
            // Font scale relative to 96 dpi, e.g. a 144 dpi screen gives 144 / 96 = 1.5.
            using (Graphics g = CreateGraphics())
                ZoomFactor = g.DpiX / 96f;

            // Profile settings are applied only after InitializeComponent, since history and
            // labels write into controls and GCMarker statics.
            Profile pp = FormHelper.GetProfile();
            LoadHistory(pp);
            LoadLabelSettings(pp);
            LoadMarkierungen(pp);
            // Index 0 is the program path, so arguments start at 1; the file is loaded later in
            // BravebexForm_Shown, not here.
            CommandLineArgument = DecodeArguments(Environment.GetCommandLineArgs(), 1);
        }

        /// <summary>
        /// Wird gesetzt, um eine laufende Berechnung der Tour anzuhalten.
        /// </summary>
        public volatile bool BravebexHalt;

        /// <summary>
        /// Massstab der Schrift (Bildschirmauflösung, 1 bei 96 dpi)
        /// </summary>
        public float ZoomFactor { get; private set; }

        /// <summary>
        /// Die gewählte Art der Routen
        /// </summary>
        public TRAVEL_MODE TravelMode
        {
            // Maps the combo selection back through travelModes, relying on both having the same
            // order.
            get { return travelModes[travelModeComboBox.SelectedIndex]; }
            // Array.IndexOf yields -1 for a mode not in travelModes, such as BEELINE_ERROR, which
            // the combo box takes as no selection.
            set { travelModeComboBox.SelectedIndex = Array.IndexOf(travelModes, value); }
        }

        /// <summary>
        /// Die zuletzt berechnete Tour
        /// </summary>
        public Tour Tour { get; private set; }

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
            // Used only by the GPX branch and the error text; the GSAK branch reads GsakFilename
            // and also passes the filter.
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
                // Returns before Waypoints is replaced, so the previous markers, tour flags and
                // history stay untouched.
                ShowError(this, "Die Datei kann nicht geladen werden:\n" + file + "\n\n" + ex.Message);
                return;
            }
            // Assigned only after a successful read, so every later step works on the new set.
            Waypoints = waypoints;
            // An unreachable elevation service does not stop the load; the waypoints simply keep
            // missing elevations.
            AddElevations(() => ElevationManager.Instance.AddElevations(Waypoints));
            ShowWaypoints();
            // The file and filter enter the history only after a successful load, and the history
            // is saved at once.
            inputControl.AddFilenameAndFilterToHistory();
            SaveHistory(FormHelper.GetProfile());
        }

        /// <summary>
        /// Holt Höhen; ist der Höhendienst nicht erreichbar, bleiben die Höhen offen.
        /// </summary>
        private static void AddElevations(Action action)
        {
            // Only WebException is absorbed; any other exception from the action reaches the
            // caller.
            try
            {
                action();
            }
            catch (System.Net.WebException)
            {
            }
        }

        private void ShowWaypoints()
        {
            // The overlay and WpToMarker are cleared together so that every marker on the map has
            // exactly one dictionary entry.
            cachesOverlay.Markers.Clear();
            WpToMarker.Clear();
            foreach (Waypoint wp in Waypoints)
            {
                GCMarker marker = new GCMarker(wp);
                WpToMarker[wp] = marker;
                cachesOverlay.Markers.Add(marker);
            }
            // Runs after WpToMarker is filled, because UpdateMarkierungen walks its values;
            // densities work from Waypoints directly.
            UpdateMarkierungen();
            UpdateDensities();
            infoForm?.UpdateAll();
            // With no waypoints the view is left where it was.
            if (Waypoints.Count > 0)
            {
                WGS84Coordinate sw = Waypoints.MaxSouthWest, ne = Waypoints.MaxNorthEast;
                // FromLTRB takes west longitude, north latitude, east longitude, south latitude;
                // e.g. sw (46.0, 7.0) and ne (47.0, 9.0) give left 7, top 47, right 9, bottom 46.
                gMapControl.SetZoomToFitRect(RectLatLng.FromLTRB(sw.Lon, ne.Lat, ne.Lon, sw.Lat));
            }
            statusLabel.Text = Waypoints.Count + " Wegpunkte aus " + inputControl.Filename;
            // Labels are placed last, once the new markers and their view exist.
            PlaceLabels();
        }

        #region Tour

        /// <summary>
        /// A right click opens the start/end context menu for the marker; any other button toggles
        /// its waypoint in or out of the tour.
        /// </summary>
        private void gMapControl_OnMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            GCMarker marker = item as GCMarker;
            if (marker == null)
                return;
            if (e.Button == MouseButtons.Right)
            {
                // Stored so the context-menu handlers, which receive only the menu item, know
                // which waypoint was meant.
                clickedMarker = marker;
                markerContextMenu.Show(gMapControl, e.Location);
                return;
            }
            marker.Waypoint.InTour = !marker.Waypoint.InTour;
            // Redraws so the marker shows its new tour state.
            gMapControl.Invalidate();
        }

        private void startMenuItem_Click(object sender, EventArgs e)
        {
            // Choosing a start also puts the waypoint into the tour, so it is counted when the
            // tour is built.
            startDerTour = clickedMarker.Waypoint;
            startDerTour.InTour = true;
            ShowTourStatus();
        }

        private void endeMenuItem_Click(object sender, EventArgs e)
        {
            endeDerTour = clickedMarker.Waypoint;
            endeDerTour.InTour = true;
            ShowTourStatus();
        }

        private void ohneStartUndEndeMenuItem_Click(object sender, EventArgs e)
        {
            // Only the fixed start and end are dropped; the waypoints stay in the tour.
            startDerTour = endeDerTour = null;
            ShowTourStatus();
        }

        private void ShowTourStatus()
        {
            statusLabel.Text = "Start: " + (startDerTour?.Name ?? "-") + ", Ende: " + (endeDerTour?.Name ?? "-");
            gMapControl.Invalidate();
        }

        /// <summary>
        /// Nimmt alle sichtbaren Caches in die Tour auf.
        /// </summary>
        private void sichtbareCachesMenuItem_Click(object sender, EventArgs e)
        {
            // Refreshes LocalPosition for the current view, otherwise the ClientRectangle test
            // below would use old pixel positions.
            gMapControl.UpdateLocalPositions();
            // Only caches that are visible and lie inside the map area are added; other waypoint
            // kinds are left as they are.
            foreach (GCMarker marker in WpToMarker.Values.Where(m => m.IsVisible && m.Waypoint.IsCache && gMapControl.ClientRectangle.Contains(m.LocalPosition)))
                marker.Waypoint.InTour = true;
            gMapControl.Invalidate();
        }

        /// <summary>
        /// Resets every tour flag, start, end, the drawn legs and Tour, so the elevation profile
        /// needs a new calculation afterwards; tracks are kept.
        /// </summary>
        private void tourLeerenMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Waypoint wp in Waypoints)
                wp.InTour = false;
            startDerTour = endeDerTour = null;
            routesOverlay.Routes.Clear();
            Tour = null;
            gMapControl.Invalidate();
        }

        /// <summary>
        /// Berechnet im Hintergrund die Tour durch die Wegpunkte der Tour und zeichnet ihre Etappen.
        /// </summary>
        private void tourBerechnenMenuItem_Click(object sender, EventArgs e)
        {
            // A second click while a calculation is running is ignored.
            if (tourWorker.IsBusy)
                return;
            // Captures the current travel mode and start/end now, so later menu changes do not
            // affect the running calculation.
            Cities cities = new Cities { BravebexForm = this, TravelMode = TravelMode, StartDerTour = startDerTour, EndeDerTour = endeDerTour };
            cities.SetWaypoints(Waypoints);
            // cities.Count is checked after SetWaypoints; with fewer than two there is nothing to
            // connect.
            if (cities.Count < 2)
            {
                ShowError(this, "Für eine Tour braucht es mindestens zwei Wegpunkte in der Tour (Klick auf einen Cache nimmt ihn auf).");
                return;
            }
            // No-go points come from waypoints flagged IsNoGoPoint only when the menu item is
            // checked; otherwise they are set to null for this run.
            RouteManager.Instance.NoGoPoints = noGoMenuItem.Checked
                ? Waypoints.Where(wp => wp.IsNoGoPoint).Select(wp => new NoGoPoint(wp.Lat, wp.Lon, wp.Radius)).ToList()
                : null;
            // The bounding box of all cities determines the area whose stored elevations are
            // loaded next.
            foreach (City city in cities)
                cities.UpdateBoundingBox(city.Waypoint);
            // die gespeicherten Höhen des Gebiets, die die Kosten der Routen brauchen
            ElevationManager.Instance.LoadElevations(cities.SoutWestBorder.ToPointLatLng(), cities.NorthEastBorder.ToPointLatLng());
            // Cleared before starting, since a previous Stopp leaves it set.
            BravebexHalt = false;
            statusLabel.Text = "Die Tour durch " + cities.Count + " Wegpunkte wird berechnet …";
            tourWorker.RunWorkerAsync(cities);
        }

        private void tourWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Cities cities = (Cities)e.Argument;
            // Passes the smaller of 10 and Count - 1, e.g. 5 cities give 4 and 30 cities give 10.
            cities.CalculateCityDistances(Math.Min(10, cities.Count - 1));
            Population population = new Population();
            // Both random generators use the fixed seed 1.
            population.CreateRandomPopulation(50, cities, new ThreadSafeRandom(1), 75, cities.Count);
            Tour tour = population.BestTour;
            // The best tour of the population is refined with Opt2 before its legs are computed.
            tour.Opt2(cities.Count, new Random(1), false);
            // Die Etappen der besten Tour mit den Routen der gewählten Art
            tour.DetermineTourFitness(!BravebexHalt);
            tour.UpdateTotals();
            // Setting Cancel makes the completion handler report an abort and discard the tour.
            e.Cancel = BravebexHalt;
            e.Result = tour;
        }

        private void tourWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The error is checked first, because reading e.Result after a failed run rethrows the
            // exception.
            if (e.Error != null)
            {
                ShowError(this, "Die Tour konnte nicht berechnet werden:\n" + e.Error.Message);
                return;
            }
            if (e.Cancelled)
            {
                statusLabel.Text = "Die Berechnung der Tour wurde abgebrochen.";
                return;
            }
            // Runs on the UI thread, so Tour and the overlays are replaced only here.
            Tour = (Tour)e.Result;
            // Fetches elevations along the route of each leg, where Item1 and Item2 are the two
            // waypoints of a leg.
            AddElevations(() => ElevationManager.Instance.GetElevationsAlongRoutes(Tour.Legs.Select(leg => Tour.Cities.GetRoute(leg.Item1, leg.Item2)).ToList()));
            // Totals are recomputed because the elevations just added change the ascent and
            // descent calculated in DoWork.
            Tour.UpdateTotals();
            // Replaces the previously drawn legs with one DrawableRoute per leg, labeled "from -
            // to".
            routesOverlay.Routes.Clear();
            foreach (var leg in Tour.Legs)
                routesOverlay.Routes.Add(new DrawableRoute(this, Tour.Cities.GetRoute(leg.Item1, leg.Item2), leg.Item1, leg.Item2, leg.Item1.Name + " - " + leg.Item2.Name));
            RouteManager routeManager = RouteManager.Instance;
            // Arguments 6 and 7 carry ascent and descent; the distance is in meters, e.g. 12345 m
            // prints as 12.3 km.
            statusLabel.Text = string.Format("Tour: {0} Wegpunkte, {1:f1} km, +{6:f0} m/-{7:f0} m ({2}) · Routen: {3}, davon neu {4}, Luftlinien: {5}",
                Tour.Cities.Count, Tour.TourDistance / 1000, TravelMode.GetDescription(), routeManager.AnzahlRouten, routeManager.AnzahlErzeugteRouten, routeManager.AnzahlLuflinien,
                Tour.TotalAufstieg, Tour.TotalAbstieg);
            gMapControl.Invalidate();
        }

        private void stoppMenuItem_Click(object sender, EventArgs e)
        {
            // Only sets the flag; the worker reads it at DetermineTourFitness and again before
            // returning.
            BravebexHalt = true;
        }

        /// <summary>
        /// Der Tooltip einer Etappe, solange die Maus über ihr ist.
        /// </summary>
        private void SetRouteTooltip(DrawableRoute route, bool show)
        {
            // Routes of other types, such as analysed tracks, are ignored here.
            if (route == null)
                return;
            GCRoute gcRoute = route.GCRoute;
            // Distance in meters and duration in seconds are converted, e.g. 4530 m and 600 s give
            // "4.53 km, 10 min".
            route.TooltipText = show
                ? string.Format("{0} → {1}\n{2:f2} km, {3:f0} min ({4})", route.FromWp.Name, route.ToWp.Name, gcRoute.RealRouteDistance / 1000, gcRoute.Duration / 60, gcRoute.TravelMode.GetDescription())
                : null;
            gMapControl.Invalidate();
        }

        private void offlineMenuItem_Click(object sender, EventArgs e)
        {
            // Offline mode is set for both the route and the elevation manager, keeping the two in
            // step.
            RouteManager.Instance.OfflineMode = offlineMenuItem.Checked;
            ElevationManager.Instance.OfflineMode = offlineMenuItem.Checked;
        }

        /// <summary>
        /// Zeigt das Höhenprofil der berechneten Tour.
        /// </summary>
        private void hoehenprofilMenuItem_Click(object sender, EventArgs e)
        {
            // The profile is drawn from a computed Tour, so without one only an error is shown.
            if (Tour == null)
            {
                ShowError(this, "Zuerst eine Tour berechnen.");
                return;
            }
            ElevationForm elevationForm = new ElevationForm();
            // The properties are set between BeginInit and EndInit, before the form is shown
            // without blocking this window.
            elevationForm.BeginInit();
            elevationForm.Tour = Tour;
            elevationForm.TravelMode = Tour.Cities.TravelMode;
            elevationForm.EndInit();
            elevationForm.Show(this);
        }

        private void autobahnenMenuItem_Click(object sender, EventArgs e)
        {
            RouteManager.Instance.AvoidHighways = autobahnenMenuItem.Checked;
        }

        private void bRouterProfilMenuItem_Click(object sender, EventArgs e)
        {
            // Behaves like a radio group: only the clicked profile stays checked, and its text is
            // the profile name.
            foreach (ToolStripMenuItem item in bRouterProfileMenuItem.DropDownItems)
                item.Checked = item == sender;
            RouteManager.Instance.BRouterProfile = ((ToolStripMenuItem)sender).Text;
        }

        private void bRouterAlternativeMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in bRouterAlternativeMenuItem.DropDownItems)
                item.Checked = item == sender;
            // The item texts are "0" to "3" from InitializeComponent, so parsing the text gives
            // the alternative number.
            RouteManager.Instance.BRouterAlternative = int.Parse(((ToolStripMenuItem)sender).Text);
        }

        /// <summary>
        /// Lädt die gespeicherten Routen im Gebiet der Wegpunkte der Tour in den Speicher.
        /// </summary>
        private void routenLadenMenuItem_Click(object sender, EventArgs e)
        {
            // The area is the bounding box of the waypoints in the tour; with none there is
            // nothing to load.
            List<Waypoint> inTour = Waypoints.Where(wp => wp.InTour).ToList();
            if (inTour.Count == 0)
                return;
            // The southwest corner is built from the minimum latitude and longitude and the
            // northeast from the maximum; routes are loaded for the current travel mode.
            RouteManager.Instance.LoadRoutes(new PointLatLng(inTour.Min(wp => wp.Lat), inTour.Min(wp => wp.Lon)), new PointLatLng(inTour.Max(wp => wp.Lat), inTour.Max(wp => wp.Lon)), TravelMode);
            statusLabel.Text = RouteManager.Instance.AnzahlRouten + " Routen geladen";
        }

        /// <summary>
        /// Löscht die gespeicherten Routen der gewählten Art, deren Anfang und Ende im sichtbaren Gebiet liegen.
        /// </summary>
        private void routenLoeschenMenuItem_Click(object sender, EventArgs e)
        {
            // The visible area's top-left and right-bottom corners bound the routes to delete, for
            // the current travel mode only.
            RectLatLng area = gMapControl.ViewArea;
            int deleted = RouteManager.Instance.DeleteRoutes(area.LocationTopLeft, area.LocationRightBottom, TravelMode);
            statusLabel.Text = deleted + " gespeicherte Routen gelöscht";
        }

        #endregion

        #region Karten

        /// <summary>
        /// Die Grundkarten (und die Locus-Karte, wenn es sie gibt) und die Überlagerungen
        /// </summary>
        private void BuildMapMenus()
        {
            // The Locus database provider is offered only when it reports a valid database.
            var baseMaps = new List<GMapProvider> { GMapProviders.OpenStreetMap, GMapProviders.BingMap, GMapProviders.GoogleMap, GMapProviders.EmptyProvider };
            if (MapProvider.LocusDatabaseProvider.Instance.IsValid)
                baseMaps.Add(MapProvider.LocusDatabaseProvider.Instance);
            // Each menu item is named "karte" plus the provider name, the key SetBaseMap uses to
            // set the check marks; the lambda captures this iteration's provider.
            foreach (GMapProvider provider in baseMaps)
                karteMenuItem.DropDownItems.Add(new ToolStripMenuItem(provider.Name, null, (sender, e) => SetBaseMap(provider)) { Name = "karte" + provider.Name, Checked = provider == baseMapProvider });
            // One item per MapOverlay value, named "overlay" plus the value; Keine starts checked,
            // matching currentOverlay.
            foreach (MapOverlay overlay in Enum.GetValues(typeof(MapOverlay)))
                ueberlagerungMenuItem.DropDownItems.Add(new ToolStripMenuItem(overlay.ToString(), null, (sender, e) => SetOverlay(overlay)) { Name = "overlay" + overlay, Checked = overlay == MapOverlay.Keine });
        }

        /// <summary>
        /// Remembered so that changing the base map can reapply the same overlay on top of it.
        /// </summary>
        private MapOverlay currentOverlay = MapOverlay.Keine;

        public void SetBaseMap(GMapProvider provider)
        {
            // Stored first because SetOverlay reads baseMapProvider to build the combined map.
            baseMapProvider = provider;
            foreach (ToolStripMenuItem item in karteMenuItem.DropDownItems)
                item.Checked = item.Name == "karte" + provider.Name;
            // Reapplying the overlay is what actually installs the new base map on the control.
            SetOverlay(currentOverlay);
        }

        /// <summary>
        /// Legt die Überlagerung über die Grundkarte; Keine zeigt die Grundkarte allein.
        /// </summary>
        public void SetOverlay(MapOverlay overlay)
        {
            currentOverlay = overlay;
            foreach (ToolStripMenuItem item in ueberlagerungMenuItem.DropDownItems)
                item.Checked = item.Name == "overlay" + overlay;
            // Without an overlay the base provider is shown directly; otherwise the hill-shade
            // provider is configured with both and shown instead.
            if (overlay == MapOverlay.Keine)
                gMapControl.MapProvider = baseMapProvider;
            else
            {
                MapProvider.HillShadeOverlayProvider.Instance.SetOverlay(baseMapProvider, overlay);
                gMapControl.MapProvider = MapProvider.HillShadeOverlayProvider.Instance;
            }
            gMapControl.Invalidate();
        }

        /// <summary>
        /// Zentriert die Karte auf den gesuchten Ort; einen unbekannten meldet sie und bleibt, wo sie ist.
        /// </summary>
        public void SearchPlace(string text)
        {
            // PointLatLng.Empty signals that the search found nothing; the zoom is never changed.
            PointLatLng place = MapProvider.GoogleRouteProvider.Search(text);
            if (place == PointLatLng.Empty)
            {
                ShowError(this, "Der Ort \"" + text + "\" wurde nicht gefunden.");
                return;
            }
            gMapControl.Position = place;
        }

        /// <summary>
        /// Lädt die Kacheln des sichtbaren Gebiets für den aktuellen und den nächsten Zoom in den Cache.
        /// </summary>
        private void vorausladenMenuItem_Click(object sender, EventArgs e)
        {
            // The zoom is truncated to an integer and the second level is capped at MaxZoom, e.g.
            // zoom 18 with MaxZoom 18 fetches only level 18.
            int zoom = (int)gMapControl.Zoom;
            prefetchTiles.Start(gMapControl.ViewArea, zoom, Math.Min(zoom + 1, gMapControl.MaxZoom), gMapControl.MapProvider.Overlays, 0);
            // The timer then reports progress twice a second.
            prefetchTimer.Start();
        }

        private void vorausladenStoppenMenuItem_Click(object sender, EventArgs e)
        {
            prefetchTiles.Stop();
        }

        private void ShowPrefetchProgress()
        {
            statusLabel.Text = string.Format("Kacheln: {0} von {1} ({2}%), noch {3:hh\\:mm\\:ss}", ProgressObject.OverallCompleted, ProgressObject.TotalTiles,
                ProgressObject.OverallProgress, ProgressObject.EstimatedCompletionTime);
            // PrefetchTiles schaltet CacheOnIdleRead wieder ein, wenn der Lauf endet: fertig, gestoppt oder mit Fehler.
            if (GMaps.Instance.CacheOnIdleRead)
                prefetchTimer.Stop();
        }

        /// <summary>
        /// Relies on PrimaryCache being the SQLitePureImageCache set in the constructor; a
        /// different cache would make the cast throw.
        /// </summary>
        private string TileCacheFile => ((SQLitePureImageCache)GMaps.Instance.PrimaryCache).db;

        private void zusammenfuehrenMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Kachel-Datenbanken (*.gmdb)|*.gmdb|Alle Dateien (*.*)|*.*", CheckFileExists = true })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Runs synchronously on the UI thread; cancelling the dialog skips the merge and
                // the status text.
                new MergeTilesDB.MergeTiles(dialog.FileName).Merge();
            }
            statusLabel.Text = "Kacheln zusammengeführt";
            gMapControl.Invalidate();
        }

        private void doppelteMenuItem_Click(object sender, EventArgs e)
        {
            // The returned count of removed tiles is shown in the status line.
            statusLabel.Text = MergeTilesDB.MergeTiles.RemoveDuplicates(TileCacheFile) + " doppelte Kacheln entfernt";
        }

        private void verwaisteMenuItem_Click(object sender, EventArgs e)
        {
            statusLabel.Text = MergeTilesDB.MergeTiles.RemoveOrphans(TileCacheFile) + " verwaiste Kacheln entfernt";
        }

        #endregion

        #region Extras

        /// <summary>
        /// Für jede aktive Stufe des Profil-Abschnitts "Density" der kleinste Kreis mit so vielen Caches
        /// </summary>
        public BindingList<CacheDensity> MaxCacheDensities { get; } = new BindingList<CacheDensity>();

        /// <summary>
        /// Pixel je Kilometer beim aktuellen Zoom
        /// </summary>
        public float CalcPxResolution()
        {
            // GetGroundResolution gives meters per pixel, so 1000 divided by it is pixels per
            // kilometer, e.g. 10 m/px gives 100 px/km.
            return (float)(1000 / gMapControl.MapProvider.Projection.GetGroundResolution((int)gMapControl.Zoom, gMapControl.Position.Lat));
        }

        /// <summary>
        /// Berechnet die Cache-Dichten neu und zeichnet sie in ihren Farben.
        /// </summary>
        private void UpdateDensities()
        {
            Profile pp = FormHelper.GetProfile();
            // Default color and cache count per level 1 to 8; each can be overridden in the
            // profile section "Density".
            Color[] colors = { Color.Red, Color.Green, Color.Blue, Color.Fuchsia, Color.Yellow, Color.Cyan, Color.Black, Color.White };
            int[] numbers = { 5, 10, 15, 20, 30, 50, 80, 100 };
            // Opacity is a percentage turned into an alpha value with integer math, e.g. 50 gives
            // 255 * 50 / 100 = 127.
            int alpha = 255 * pp.GetValue("Density", "Opacity", 50) / 100;
            // Only caches count toward the densities.
            List<WGS84Coordinate> caches = Waypoints.Where(wp => wp.IsCache).Cast<WGS84Coordinate>().ToList();
            MaxCacheDensities.Clear();
            densityOverlay.Markers.Clear();
            // Levels are numbered from 1, so arrays are indexed with i - 1; by default only levels
            // 1 to 4 are active.
            for (int i = 1; i <= 8; i++)
            {
                if (!pp.GetValue("Density", "Active" + i, i <= 4))
                    continue;
                CacheDensity density = CacheDensity.Compute(caches, pp.GetValue("Density", "Number" + i, numbers[i - 1]));
                // Levels for which Compute returns null produce neither an entry nor a circle.
                if (density == null)
                    continue;
                MaxCacheDensities.Add(density);
                densityOverlay.Markers.Add(new DensityMarker(density.Center.ToPointLatLng(), gMapControl)
                {
                    Radius = density.Radius,
                    Color = Color.FromArgb(alpha, Color.FromArgb(pp.GetValue("Density", "Color" + i, colors[i - 1].ToArgb())))
                });
            }
            // über oder unter den Caches
            gMapControl.Overlays.Remove(densityOverlay);
            // The overlay is removed first so the index of cachesOverlay is taken without it;
            // foreground places it just above the caches, otherwise at 0 below everything.
            gMapControl.Overlays.Insert(pp.GetValue("Density", "DensityInForeground", false) ? gMapControl.Overlays.IndexOf(cachesOverlay) + 1 : 0, densityOverlay);
        }

        /// <summary>
        /// Die Optionen der Werkzeuge; danach werden die Cache-Dichten neu berechnet.
        /// </summary>
        private void optionenMenuItem_Click(object sender, EventArgs e)
        {
            using (ToolsConfigForm form = new ToolsConfigForm())
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Densities are recomputed only when the dialog is confirmed.
                    UpdateDensities();
                    gMapControl.Invalidate();
                }
            }
        }

        private void dichteMenuItem_Click(object sender, EventArgs e)
        {
            densityOverlay.IsVisibile = dichteMenuItem.Checked;
            gMapControl.Invalidate();
        }

        private void infoFensterMenuItem_Click(object sender, EventArgs e)
        {
            if (infoFensterMenuItem.Checked)
            {
                // The info window is created once and only hidden when unchecked, so it keeps its
                // state between showings.
                if (infoForm == null)
                    infoForm = new InfoForm();
                infoForm.BravebexForm = this;
                infoForm.Show(this);
            }
            else
                infoForm?.Hide();
        }

        /// <summary>
        /// Zeigt die Distanzkreise; der nächste Klick auf die Karte setzt ihren Mittelpunkt.
        /// </summary>
        private void distanzkreiseMenuItem_Click(object sender, EventArgs e)
        {
            if (distanzkreiseMenuItem.Checked)
            {
                // A new overlay is created each time the circles are switched on; switching off
                // removes it again.
                distCircles = new DistanceCircle.DistCirclesMapOverlay(this, FormHelper.GetProfile());
                gMapControl.Overlays.Add(distCircles);
                pickDistCircleCenter = true;
                statusLabel.Text = "Ein Klick auf die Karte setzt den Mittelpunkt der Distanzkreise.";
            }
            else
            {
                gMapControl.Overlays.Remove(distCircles);
                pickDistCircleCenter = false;
            }
        }

        private void gMapControl_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the first left click after switching on is taken; the flag is cleared so later
            // clicks leave the center alone.
            if (!pickDistCircleCenter || e.Button != MouseButtons.Left)
                return;
            pickDistCircleCenter = false;
            distCircles.UpdateCenter(gMapControl.FromLocalToLatLng(e.X, e.Y));
            gMapControl.Invalidate();
        }

        #endregion

        #region Statistik

        /// <summary>
        /// Analysiert die Tracks von GPX-Dateien und zeigt ihre Etappen nach Geschwindigkeit.
        /// </summary>
        private void tracksAnalysierenMenuItem_Click(object sender, EventArgs e)
        {
            Statistic.TrackAnalyse trackAnalyse = new Statistic.TrackAnalyse();
            // The analysis runs through its own UI first; its routes are then shown on the map.
            trackAnalyse.RunUI(this);
            ShowTracks(trackAnalyse);
        }

        /// <summary>
        /// Zeigt die Tracks einer Analyse; eine Analyse ohne Ergebnis lässt die Karte, wie sie ist.
        /// </summary>
        public void ShowTracks(Statistic.TrackAnalyse trackAnalyse)
        {
            // An analysis without routes leaves the current tracks and view untouched.
            if (trackAnalyse.GMapRoutes == null || trackAnalyse.GMapRoutes.Count == 0)
                return;
            tracksOverlay.Routes.Clear();
            foreach (GMapRoute route in trackAnalyse.GMapRoutes)
                tracksOverlay.Routes.Add(route);
            // The view is fitted to the bounding box of all track points, with FromLTRB taking
            // west, north, east, south.
            PointLatLng[] points = tracksOverlay.Routes.SelectMany(r => r.Points).ToArray();
            gMapControl.SetZoomToFitRect(RectLatLng.FromLTRB(points.Min(p => p.Lng), points.Max(p => p.Lat), points.Max(p => p.Lng), points.Min(p => p.Lat)));
        }

        private void SetTrackTooltip(Statistic.TrackGMapRoute route, bool show)
        {
            if (route == null)
                return;
            // The track is highlighted only while the mouse is over it, and the tooltip is cleared
            // on leave.
            route.Hilighted = show;
            route.TooltipText = show ? route.Legs.SummaryTextHTML : null;
            gMapControl.Invalidate();
        }

        /// <summary>
        /// Die Etappen unter der Maus beziehen ihre Zusammenfassung auf die Mausposition.
        /// </summary>
        private void UpdateTrackReference(Point location)
        {
            // Only tracks under the mouse get the new reference point, and their tooltip text is
            // rebuilt from it.
            foreach (Statistic.TrackGMapRoute route in tracksOverlay.Routes.OfType<Statistic.TrackGMapRoute>().Where(r => r.IsMouseOver))
            {
                route.Legs.ReferencePoint = gMapControl.FromLocalToLatLng(location.X, location.Y).ToWGS84();
                route.TooltipText = route.Legs.SummaryTextHTML;
            }
        }

        private void statistik81MenuItem_Click(object sender, EventArgs e)
        {
            new Statistic.Statistic813UI().Run();
        }

        #endregion

        #region Labels

        /// <summary>
        /// Platziert die Labels der sichtbaren Marker im Hintergrund neu; die Karte zeichnet sie danach.
        /// </summary>
        private void PlaceLabels()
        {
            // While a placement runs, the new request is remembered and the running one cancelled;
            // its completion handler then starts again.
            if (placementWorker.IsBusy)
            {
                placementPending = true;
                placementWorker.CancelAsync();
                return;
            }
            placementPending = false;
            // Pixel positions are refreshed before the visibility test, so only markers inside the
            // current view are handed to PlacementManager.
            gMapControl.UpdateLocalPositions();
            PlacementManager.Instance.Clear();
            foreach (GCMarker marker in WpToMarker.Values.Where(m => m.IsVisible && gMapControl.ClientRectangle.Contains(m.LocalPosition)))
                PlacementManager.Instance.Add(marker);
            // Cleared before the worker starts and set again only when a placement completes
            // without a pending request.
            GCMarker.LabelsPlaced = false;
            placementWorker.RunWorkerAsync();
        }

        private void placementWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A pending request means the result belongs to an old view, so it is discarded and
            // placement restarts.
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

        /// <summary>
        /// Every setting falls back to the current static value, so a missing profile entry leaves
        /// that setting unchanged.
        /// </summary>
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

            // Placement settings come from the separate section "Placement" and are stored there
            // by labelPlatzierungMenuItem_Click.
            PlacementManager.Instance.Methode = (PlacementManager.METHODE)pp.GetValue("Placement", "Methode", (int)PlacementManager.Instance.Methode);
            PlacementManager.Instance.Menge = pp.GetValue("Placement", "Menge", PlacementManager.Instance.Menge);
            PlacementManager.Instance.PerformAfterburner = pp.GetValue("Placement", "Afterburner", PlacementManager.Instance.PerformAfterburner);
            ForceDirectedLabeling.PREFERRED_POSITION = (LabelPos.POSITION)pp.GetValue("Placement", "PreferredPosition", (int)ForceDirectedLabeling.PREFERRED_POSITION);
        }

        private void labelPlatzierungMenuItem_Click(object sender, EventArgs e)
        {
            using (PlacementForm form = new PlacementForm())
            {
                // A cancelled dialog leaves the profile and labels as they are.
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            Profile pp = FormHelper.GetProfile();
            // The dialog's choices are read back from PlacementManager and ForceDirectedLabeling
            // and persisted before labels are placed again.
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
                // Cancelling returns from the method, so ShowWaypoints below runs only after OK.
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
                // Rereads the profile just written, so the GCMarker statics and the stored values
                // match exactly.
                LoadLabelSettings(pp);
            }
            // Rebuilds all markers and places labels again so the new look takes effect.
            ShowWaypoints();
        }

        #endregion

        #region Markierungen

        private void LoadMarkierungen(Profile pp)
        {
            // Reads entries 0, 1, 2 … until the first missing one; save is false so loading does
            // not rewrite the profile it is reading.
            for (int i = 0; pp.GetValue("Markierungen", "Markierung." + i, (string)null) != null; i++)
                AddMarkierung(pp.GetValue("Markierungen", "Markierung." + i, "") + ";" + pp.GetValue("Markierungen", "Formel." + i, ""), false);
        }

        private void SaveMarkierungen()
        {
            Profile pp = FormHelper.GetProfile();
            // Entries are written from 0 in dictionary order, then stale higher entries are
            // removed; e.g. three stored and one left writes 0 and removes 1 and 2.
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
            // Text without ';' is ignored silently.
            int idx = text.IndexOf(';');
            if (idx == -1)
                return;
            // These defaults hold for any field that FromString does not set.
            Markierung markierung = new Markierung(Color.Red, 2, DashStyle.Solid, 24, 0, 360);
            markierung.FromString(text.Substring(0, idx));
            markierung.Compile(text.Substring(idx + 1).Trim());
            // A formula that does not compile leaves DynamicExpression null, and the Markierung is
            // dropped.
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
            // Each marker receives the Markierungen whose formula yields true for its waypoint;
            // any other result or an exception means the Markierung is not applied.
            foreach (GCMarker marker in WpToMarker.Values)
            {
                marker.Markierungen = markierungen.Keys.Where(m =>
                {
                    try
                    {
                        // The expression is shared by all markers, so its variables must be set
                        // for this waypoint right before Evaluate.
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
            // The input box returns an empty string when cancelled, which the check below skips.
            string text = Microsoft.VisualBasic.Interaction.InputBox(
                "Markierung als \"Farbe,Dicke,Stil,Grösse,Winkel von,Winkel bis;Formel\",\nz.B. -65536,2,0,24,0,360;Difficulty >= 3",
                "Markierung hinzufügen", "-65536,2,0,24,0,360;Difficulty >= 3");
            if (!string.IsNullOrWhiteSpace(text))
                AddMarkierung(text);
        }

        private void markierungenEntfernenMenuItem_Click(object sender, EventArgs e)
        {
            // Clearing first makes SaveMarkierungen write nothing and remove every stored entry
            // from index 0 on.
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
                // Returns the hosted control's own size whatever the constraint.
                return Control.Size;
            }
        }

        #region Verlauf

        private void LoadHistory(Profile pp)
        {
            // Events of the input control are suspended while its lists and fields are filled and
            // resumed at the end.
            inputControl.SuspendEvents = true;
            // Up to 10 files and filters are read; a missing index is skipped rather than ending
            // the loop.
            for (int i = 0; i < 10; i++)
            {
                string file = pp.GetValue("History", "File." + i, (string)null);
                if (file != null)
                    inputControl.FilenameItems.Add(file);
                string filter = pp.GetValue("History", "Filter." + i, (string)null);
                if (filter != null)
                    inputControl.FilterItems.Add(filter);
            }
            // The most recent file becomes current and the filter starts empty.
            inputControl.Filename = inputControl.FilenameItems.Count > 0 ? (string)inputControl.FilenameItems[0] : "";
            inputControl.Filter = "";
            inputControl.AdditionalWaypoints = pp.GetValue("History", "AdditionalWaypoints", "");
            inputControl.SuspendEvents = false;
        }

        private void SaveHistory(Profile pp)
        {
            // All 10 slots are removed first, so entries beyond the current lists do not survive.
            for (int i = 0; i < 10; i++)
            {
                pp.RemoveEntry("History", "File." + i);
                pp.RemoveEntry("History", "Filter." + i);
            }
            // Every item in the lists is written, but LoadHistory reads back only indices 0 to 9.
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
            // Joins the arguments from startIndex with spaces, e.g. ["prog.exe", "a", "b"] from 1
            // gives "a b".
            return string.Join(" ", args.Skip(startIndex)).Trim();
        }

        /// <summary>
        /// Eine weitere Instanz des Programms wurde mit diesen Argumenten gestartet.
        /// </summary>
        public void OpenFromOtherInstance(string args)
        {
            // Stored even when empty; a file is loaded only for a non-empty argument.
            CommandLineArgument = args;
            if (string.IsNullOrEmpty(args))
                return;
            inputControl.CommandLineArgument = args;
            LoadFile();
        }

        public static DateTime GetBuildDateTime(Assembly assembly)
        {
            // Uses the assembly file's last write time on disk.
            return File.GetLastWriteTime(assembly.Location);
        }

        public static void ShowError(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void BravebexForm_Load(object sender, EventArgs e)
        {
            // Restores the saved window position before the window appears.
            FormHelper.RestoreFormPosition(this, "BravebexForm");
            // Program wartet nach dem Ende dieses Fensters auf das Löschen des Merkers; sonst öffnet es ein neues.
            Utils.FileSemaphore.Clear();
        }

        private void BravebexForm_Shown(object sender, EventArgs e)
        {
            // By the time Shown fires the window is visible, so LoadFile and any error box it
            // raises have a visible owner.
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
            // Saves the window position for the next start.
            FormHelper.SaveFormPosition(this, "BravebexForm");
        }

        private void beendenMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosed, which saves the window position.
            Close();
        }
    }
}
