/*
 * Keeps one shared store of routes between two points per travel mode and answers route requests
 * from it. A request first checks manual overrides, then waits briefly if another thread is
 * computing the same key, then looks in memory, then in the SQLite database, and only then asks a
 * routing provider. The optimum modes query several providers in parallel and keep the cheapest
 * result. When nothing can be found or generated, a straight-line estimate is built. Every lookup
 * is keyed by both ends, the mode and an options number from BuildOptions, so changing
 * AvoidHighways or the BRouter settings switches to a separate set of cached routes.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bravebex.MapProvider;
using Bravebex.Utils;

namespace Bravebex
{
    /// <summary>
    /// Reached only through Instance; the private constructor opens the database and trims old
    /// routes once per process.
    /// </summary>
    public class RouteManager
    {
        /// <summary>
        /// In-memory routes by MakeKey key. GetRoute reads its result from here, so every branch
        /// that returns normally must leave an entry under the final key.
        /// </summary>
        private readonly IDictionary<string, GCRoute> routeCache = new ConcurrentDictionary<string, GCRoute>();

        /// <summary>
        /// Routes set by AddOverride. GetRoute returns these before touching routeCache,
        /// pendingCalculations or any provider.
        /// </summary>
        private readonly IDictionary<string, GCRoute> routeOverrides = new ConcurrentDictionary<string, GCRoute>();

        // set of route keys whose route calculation is still pending
        private readonly ISet<string> pendingCalculations = new ConcurrentSet<string>();

        /// <summary>
        /// Volatile so a thread that sees a non-null value in the unlocked check also sees a fully
        /// built instance.
        /// </summary>
        private static volatile RouteManager instance;

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once created, and the inner
        /// test stops two threads that both passed the outer test from building two instances.
        /// </summary>
        public static RouteManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (typeof(RouteManager))
                    {
                        if (instance == null)
                        {
                            instance = new RouteManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Passed to CleanUpDB only in the constructor, so a change after the first access to
        /// Instance has no effect on cleanup.
        /// </summary>
        public static int maximalesAlterDerRouten = 100;

        /// <summary>
        /// Counts straight-line routes built for TRAVEL_MODE.BEELINE requests.
        /// </summary>
        private int anzahlLuflinien;

        /// <summary>
        /// Counts routes taken from the database, by LoadRoutes or on a miss in GetRoute, plus
        /// routes generated and stored.
        /// </summary>
        private int anzahlRouten;
        /// <summary>
        /// Set by LoadRoutes and never cleared in this class.
        /// </summary>
        private bool preloaded;
        // the area that LoadRoutes has read for each travel mode and its options
        private readonly IDictionary<(TRAVEL_MODE, int), RectLatLng> preloadedAreas = new ConcurrentDictionary<(TRAVEL_MODE, int), RectLatLng>();
        /// <summary>
        /// Counts routes a provider produced that were also written to the database; optimum
        /// results are not counted, as their parts are counted in their own calls.
        /// </summary>
        private int anzahlErzeugteRouten;

        /// <summary>
        /// Database store behind the memory cache; GetRoute writes generated routes to it with the
        /// same options number used in the keys.
        /// </summary>
        public readonly SQLiteRouteCache sqLiteRouteCache;

        private RouteManager()
        {
            string UserPropertiesPath = AMS.Profile.FormHelper.DataPath;

            // The database file lives in a Cache folder under the user data path.
            this.sqLiteRouteCache = new SQLiteRouteCache(UserPropertiesPath + @"Cache\" + "RouteDBV3.db3");

            // remove very old routes
            this.sqLiteRouteCache.CleanUpDB(maximalesAlterDerRouten);
        }

        public int AnzahlLuflinien => this.anzahlLuflinien;

        public int AnzahlRouten => this.anzahlRouten;

        [System.ComponentModel.DefaultValue(false)]
        public bool Preloaded
        {
            get { return this.preloaded; }
        }


        private bool offlineMode = false;

        /// <summary>
        /// When true, GetRoute calls no provider even with generateRoutes, so every miss ends in a
        /// beeline.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool OfflineMode
        {
            get { return this.offlineMode; }
            set
            {
                this.offlineMode = value;
            }
        }

        public int AnzahlErzeugteRouten => this.anzahlErzeugteRouten;

        private bool avoidHighways = true;

        /// <summary>
        /// Part of the options number for all modes except BROUTER, so toggling it also switches
        /// which cached and stored routes match.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool AvoidHighways
        {
            get { return this.avoidHighways; }
            set
            {
                this.avoidHighways = value;
            }
        }

        private string bRouterProfile = "trekking";

        /// <summary>
        /// Profile handed to BRouterRouteProvider; its hash goes into the BROUTER options number,
        /// so each profile has its own cache entries.
        /// </summary>
        public string BRouterProfile {
            get { return bRouterProfile; }
            set { bRouterProfile = value; }
        }

        private int bRouterAlternative = 0;

        public int BRouterAlternative {
            get { return bRouterAlternative; }
            set { bRouterAlternative = value; }
        }

        protected ICollection<NoGoPoint> noGoPoints = null;

        /// <summary>
        /// Passed to BRouterRouteProvider. Its hash is recomputed on every BuildOptions call, so
        /// changing the collection's contents changes the BROUTER keys.
        /// </summary>
        public ICollection<NoGoPoint> NoGoPoints
        {
            get { return noGoPoints; }
            set { noGoPoints = value; }
        }

        /// <summary>
        /// Copies all stored routes of the area for this mode into memory and records the area so
        /// GetRouteFromDatabase can skip queries inside it. For an optimum mode it recurses into
        /// the provider modes that GetRoute combines for it.
        /// </summary>
        public void LoadRoutes(PointLatLng from, PointLatLng to, TRAVEL_MODE travelMode)
        {
            foreach (GCRoute gcRoute in this.sqLiteRouteCache.GetRoutes(from.Lat, from.Lng, to.Lat, to.Lng, travelMode, BuildOptions(travelMode)))
            {
                // Keyed by the route's real ends rather than the query corners, matching the key
                // GetRoute builds for the same pair; routes already in memory are kept and not
                // counted again.
                string key = MakeKey(gcRoute.RealFrom, gcRoute.RealTo, travelMode, BuildOptions(travelMode));
                if (!routeCache.ContainsKey(key))
                {
                    routeCache[key] = gcRoute;
                    this.anzahlRouten++;
                }
            }
            // The rectangle uses from's longitude and to's latitude as left and top, and to's
            // longitude and from's latitude as right and bottom. It is stored under the current
            // options, so later changes to AvoidHighways or the BRouter settings fall outside it.
            preloadedAreas[(travelMode, BuildOptions(travelMode))] = RectLatLng.FromLTRB(from.Lng, to.Lat, to.Lng, from.Lat);

            // load data for Optimum route types (then we will calculate the best route)
            if (travelMode == TRAVEL_MODE.CAR_OPTIMUM)
            {
                this.LoadRoutes(from, to, TRAVEL_MODE.OSM_CAR);
                this.LoadRoutes(from, to, TRAVEL_MODE.GOOGLE_DRIVE);
                this.LoadRoutes(from, to, TRAVEL_MODE.BING_CAR);
                this.LoadRoutes(from, to, TRAVEL_MODE.GRAPHHOPPER_CAR);
            }

            if (travelMode == TRAVEL_MODE.FOOT_OPTIMUM)
            {
                this.LoadRoutes(from, to, TRAVEL_MODE.GOOGLE_WALK);
                this.LoadRoutes(from, to, TRAVEL_MODE.BING_FOOT);
                this.LoadRoutes(from, to, TRAVEL_MODE.GRAPHHOPPER_FOOT);
            }

            if (travelMode == TRAVEL_MODE.BICYCLE_OPTIMUM)
            {
                this.LoadRoutes(from, to, TRAVEL_MODE.OSM_BICYCLE);
                this.LoadRoutes(from, to, TRAVEL_MODE.GOOGLE_BICYCLE);
                this.LoadRoutes(from, to, TRAVEL_MODE.BING_BICYCLE);
                this.LoadRoutes(from, to, TRAVEL_MODE.GRAPHHOPPER_BICYCLE);
            }

            this.preloaded = true;
        }

        /// <summary>
        /// Drops combined results from memory only, so the next optimum request picks again among
        /// the provider routes; those routes and the database stay untouched.
        /// </summary>
        public void RemoveOptimumRoutes()
        {
            this.RemoveRoutes(TRAVEL_MODE.BICYCLE_OPTIMUM);
            this.RemoveRoutes(TRAVEL_MODE.CAR_OPTIMUM);
            this.RemoveRoutes(TRAVEL_MODE.FOOT_OPTIMUM);
        }

        protected void RemoveRoutes(TRAVEL_MODE travelMode)
        {
            // Keys have the form from.to.mode.options, so the dot-framed mode name matches only
            // the mode segment; for example ".CAR_OPTIMUM." does not match an OSM_CAR key.
            string pattern = "." + travelMode.ToString() + ".";

            IList<string> keys = new List<string>();
            foreach (string key in routeCache.Keys)
            {
                if (key.Contains(pattern))
                {
                    keys.Add(key);
                }
            }

            foreach (string key in keys)
            {
                routeCache.Remove(key);
            }
        }

        /// <summary>
        /// used to overwrite Routes with own routes
        /// </summary>
        public void AddOverride(ch.taldevik.GPXLib.WGS84Coordinate from, ch.taldevik.GPXLib.WGS84Coordinate to, int zoomLevel, TRAVEL_MODE fakedTravelMode, TRAVEL_MODE alternativeTravelMode)
        {
            AddOverride(CoordinateHelper.ToPointLatLng(from), CoordinateHelper.ToPointLatLng(to), zoomLevel, fakedTravelMode, alternativeTravelMode);
        }

        /// <summary>
        /// Get Routes with zoomLevel
        /// </summary>
        public void AddOverride(PointLatLng from, PointLatLng to, int zoomLevel, TRAVEL_MODE fakedTravelMode, TRAVEL_MODE alternativeTravelMode)
        {
            // Generates the reference route if needed, since generateRoutes is true; it can come
            // back as a BEELINE_ERROR or beeline route when the provider fails or OfflineMode is
            // set.
            GCRoute referenceRoute = GetRoute(from, to, zoomLevel, alternativeTravelMode, true);

            AddOverride(referenceRoute, fakedTravelMode);
        }

        /// <summary>
        /// Stores an existing route so requests for fakedTravelMode between its real ends return
        /// it. The key uses the options current now, so a later options change hides the override.
        /// </summary>
        public void AddOverride(GCRoute gcRoute, TRAVEL_MODE fakedTravelMode)
        {
            string key = MakeKey(gcRoute.RealFrom, gcRoute.RealTo, fakedTravelMode, BuildOptions(fakedTravelMode));

            routeOverrides[key] = gcRoute;
        }

        public GCRoute GetRoute(ch.taldevik.GPXLib.WGS84Coordinate from, ch.taldevik.GPXLib.WGS84Coordinate to, int zoomLevel, TRAVEL_MODE desiredTravelMode, bool generateRoutes)
        {
            return GetRoute(CoordinateHelper.ToPointLatLng(from), CoordinateHelper.ToPointLatLng(to), zoomLevel, desiredTravelMode, generateRoutes);
        }

        /// <summary>
        /// Returns the route for the pair and mode. generateRoutes allows provider calls; without
        /// it, only memory and the database are used and a miss yields a beeline. Optimum modes
        /// call back into this method for each provider mode, each under its own key.
        /// </summary>
        public GCRoute GetRoute(PointLatLng from, PointLatLng to, int zoomLevel, TRAVEL_MODE desiredTravelMode, bool generateRoutes)
        {
            string key = MakeKey(from, to, desiredTravelMode, BuildOptions(desiredTravelMode));
            bool tryCaching = true;

            // Overrides are returned as stored, without setting RouteSource.
            if (routeOverrides.ContainsKey(key))
            {
                return routeOverrides[key];
            }

            int pauseInMilisekunden = 10;
            int summePauseInMilisekunden = 0;

            // Sleeps with a growing pause while another call computes the same key: 10, 15, 22, 33
            // ms and so on by integer 3/2 steps until the pause passes 5000. The last sleep is
            // 4164 ms, so the wait ends after 16 sleeps, about 12.5 s, even if the key is still
            // pending.
            while (pendingCalculations.Contains(key) && pauseInMilisekunden <= 5000)
            {
                Thread.Sleep(pauseInMilisekunden);
                pauseInMilisekunden = pauseInMilisekunden * 3 / 2;
                summePauseInMilisekunden++;
            }

            if (!routeCache.ContainsKey(key))
            {
                // Marks the key so parallel callers wait rather than query the same provider;
                // every exit from this block below removes it.
                pendingCalculations.Add(key);

                try
                {
                    // not this route is not in MAP Data in Memory
                    GCRoute gcRoute = null;

                    // Beeline and optimum results are never written to the database, so only
                    // concrete provider modes are looked up there.
                    if (desiredTravelMode != TRAVEL_MODE.BEELINE && desiredTravelMode != TRAVEL_MODE.FOOT_OPTIMUM && desiredTravelMode != TRAVEL_MODE.CAR_OPTIMUM && desiredTravelMode != TRAVEL_MODE.BICYCLE_OPTIMUM)
                    {
                        gcRoute = this.GetRouteFromDatabase(from, to, desiredTravelMode);
                    }

                    // if some good data are there
                    if (gcRoute != null)
                    {
                        Interlocked.Increment(ref this.anzahlRouten);
                    }
                    else
                    {
                        // if we have to calculate routes
                        if (generateRoutes && !offlineMode)
                        {
                            // Google results come back as GCRoute directly; the other providers
                            // return a MapRoute that is wrapped only when it and both its ends are
                            // non-null.
                            if (desiredTravelMode == TRAVEL_MODE.GOOGLE_DRIVE || desiredTravelMode == TRAVEL_MODE.GOOGLE_WALK || desiredTravelMode == TRAVEL_MODE.GOOGLE_BICYCLE)
                            {
                                gcRoute = GoogleRouteProvider.GetRoute(from, to, desiredTravelMode);
                            }

                            else if (desiredTravelMode == TRAVEL_MODE.OSM_CAR || desiredTravelMode == TRAVEL_MODE.OSM_FOOT)
                            {
                                // Car and foot over OpenStreetMap honour AvoidHighways; walking is
                                // set only for OSM_FOOT.
                                GMapProvider mapProvider = GMapProviders.OpenStreetMap;
                                bool avoidHighways = this.AvoidHighways;
                                bool walking = (desiredTravelMode == TRAVEL_MODE.OSM_FOOT);

                                MapRoute mapRoute = ((OpenStreetMapProviderBase)mapProvider).GetRoute(@from, to, avoidHighways, walking, zoomLevel, false);

                                if (mapRoute != null && mapRoute.From != null && mapRoute.To != null)
                                {
                                    gcRoute = new GCRoute(from, to, mapRoute, desiredTravelMode);
                                }
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.OSM_BICYCLE)
                            {
                                // The bicycle request always avoids highways and never walks,
                                // whatever AvoidHighways says.
                                MapRoute mapRoute = GMapProviders.OpenStreetMap.GetRoute(from, to, true, false, zoomLevel, false);

                                if (mapRoute != null && mapRoute.From != null && mapRoute.To != null)
                                {
                                    gcRoute = new GCRoute(from, to, mapRoute, desiredTravelMode);
                                }
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.BING_CAR || desiredTravelMode == TRAVEL_MODE.BING_BICYCLE || desiredTravelMode == TRAVEL_MODE.BING_FOOT)
                            {
                                bool walking = (desiredTravelMode == TRAVEL_MODE.BING_FOOT);

                                // Bicycle and foot always avoid highways on Bing; only BING_CAR
                                // follows the AvoidHighways setting.
                                bool avoidHighways = (this.AvoidHighways || desiredTravelMode == TRAVEL_MODE.BING_BICYCLE ||
                                                      desiredTravelMode == TRAVEL_MODE.BING_FOOT);

                                MapRoute mapRoute = ((RoutingProvider)GMapProviders.BingMap).GetRoute(from, to, avoidHighways, walking, zoomLevel, false);

                                if (mapRoute != null && mapRoute.From != null && mapRoute.To != null)
                                {
                                    gcRoute = new GCRoute(from, to, mapRoute, desiredTravelMode);
                                }
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.GRAPHHOPPER_CAR || desiredTravelMode == TRAVEL_MODE.GRAPHHOPPER_BICYCLE || desiredTravelMode == TRAVEL_MODE.GRAPHHOPPER_FOOT)
                            {
                                MapRoute mapRoute = GraphhopperRouteProvider.GetRoute(from, to, desiredTravelMode);

                                if (mapRoute != null && mapRoute.From != null && mapRoute.To != null)
                                {
                                    gcRoute = new GCRoute(from, to, mapRoute, desiredTravelMode);
                                }
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.BROUTER)
                            {
                                gcRoute = BRouterRouteProvider.GetRoute(from, to, bRouterProfile, bRouterAlternative, noGoPoints);
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.FOOT_OPTIMUM)
                            {
                                GCRoute googleRoute = null;
                                // Each task runs a full GetRoute for one provider mode, with its
                                // own key, waiting and caching, so the optimum key stays pending
                                // only for the combined result.
                                Task googleTask = Task.Factory.StartNew(() => { googleRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.GOOGLE_WALK, true); });

                                GCRoute bingRoute = null;
                                Task bingTask = Task.Factory.StartNew(() => { bingRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.BING_FOOT, true); });

                                GCRoute cmRoute = null;
                                Task cmTask = Task.Factory.StartNew(() => { cmRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.GRAPHHOPPER_FOOT, true); });

                                Task.WaitAll(new[] { googleTask, bingTask, cmTask });
                                gcRoute = this.GetBetterRoute(googleRoute, bingRoute, cmRoute, zoomLevel);
                                // The combined route is already stored under its provider mode, so
                                // it is neither written to the database nor counted again.
                                tryCaching = false;
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.CAR_OPTIMUM)
                            {
                                GCRoute googleRoute = null;
                                Task googleTask = Task.Factory.StartNew(() => { googleRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.GOOGLE_DRIVE, true); });

                                GCRoute osmRoute = null;
                                Task osmTask = Task.Factory.StartNew(() => { osmRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.OSM_CAR, true); }); 

                                GCRoute bingRoute = null;
                                Task bingTask = Task.Factory.StartNew(() => { bingRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.BING_CAR, true); });

                                GCRoute cmRoute = null;
                                Task cmTask = Task.Factory.StartNew(() => { cmRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.GRAPHHOPPER_CAR, true); });

                                Task.WaitAll(new[] { googleTask, osmTask, bingTask, cmTask });
                                gcRoute = this.GetBetterRoute(osmRoute, googleRoute, bingRoute, cmRoute, zoomLevel);
                                tryCaching = false;
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.BICYCLE_OPTIMUM)
                            {
                                GCRoute googleRoute = null;
                                Task googleTask = Task.Factory.StartNew(() => { googleRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.GOOGLE_BICYCLE, true); });

                                GCRoute osmRoute = null;
                                Task osmTask = Task.Factory.StartNew(() => { osmRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.OSM_BICYCLE, true); });

                                GCRoute bingRoute = null;
                                Task bingTask = Task.Factory.StartNew(() => { bingRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.BING_BICYCLE, true); });

                                GCRoute cmRoute = null;
                                Task cmTask = Task.Factory.StartNew(() => { cmRoute = this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.GRAPHHOPPER_BICYCLE, true); });

                                Task.WaitAll(new[] { googleTask, osmTask, bingTask, cmTask });
                                gcRoute = this.GetBetterRoute(osmRoute, googleRoute, bingRoute, cmRoute, zoomLevel);
                                tryCaching = false;
                            }

                            // Only fresh provider routes reach the database; a null result falls
                            // through to the beeline handling below.
                            if (gcRoute != null)
                            {
                                if (tryCaching)
                                {
                                    // GetRoute runs on several tasks at once, so the counters are
                                    // increased atomically.
                                    Interlocked.Increment(ref this.anzahlErzeugteRouten);
                                    Interlocked.Increment(ref this.anzahlRouten);
                                    sqLiteRouteCache.InsertRoute(from.Lat, from.Lng, to.Lat, to.Lng, desiredTravelMode, gcRoute.PolyLine, gcRoute.RealRouteDistance, gcRoute.Duration, BuildOptions(desiredTravelMode));
                                }
                            }
                        }
                        else // we have not to calculate routes
                        {
                            // Without generation, each provider mode is read from memory or the
                            // database; a miss there returns the shared beeline, which
                            // GetBetterRoute tries to replace.
                            if (desiredTravelMode == TRAVEL_MODE.FOOT_OPTIMUM)
                            {
                                GCRoute googleRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.GOOGLE_WALK, false);
                                GCRoute bingRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.BING_FOOT, false);
                                GCRoute cmRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.GRAPHHOPPER_FOOT, false);

                                gcRoute = this.GetBetterRoute(googleRoute, bingRoute, cmRoute, zoomLevel);
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.CAR_OPTIMUM)
                            {
                                GCRoute googleRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.GOOGLE_DRIVE, false);
                                GCRoute osmRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.OSM_CAR, false);
                                GCRoute bingRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.BING_CAR, false);
                                GCRoute cmRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.GRAPHHOPPER_CAR, false);

                                gcRoute = this.GetBetterRoute(osmRoute, googleRoute, bingRoute, cmRoute, zoomLevel);
                            }
                            else if (desiredTravelMode == TRAVEL_MODE.BICYCLE_OPTIMUM)
                            {
                                GCRoute googleRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.GOOGLE_BICYCLE, false);
                                GCRoute osmRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.OSM_BICYCLE, false);
                                GCRoute bingRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.BING_BICYCLE, false);
                                GCRoute cmRoute = GetRoute(from, to, zoomLevel, TRAVEL_MODE.GRAPHHOPPER_BICYCLE, false);

                                gcRoute = this.GetBetterRoute(osmRoute, googleRoute, bingRoute, cmRoute, zoomLevel);
                            }
                        }
                    }

                    // Pending is cleared in every branch so waiting callers stop waiting. A beeline,
                    // which an optimum gets without permission to generate, is not kept under this key.
                    if (gcRoute != null && gcRoute.TravelMode != TRAVEL_MODE.BEELINE)
                    {
                        routeCache[key] = gcRoute;
                        pendingCalculations.Remove(key);
                    }
                    else // if we did not find any data we calculate the estimated straight line route
                    {
                        if (desiredTravelMode == TRAVEL_MODE.BEELINE)
                        {
                            // Straight-line estimate, lengthened by half: a 2 km direct distance
                            // is stored as 3 km.
                            gcRoute = new GCRoute(@from, to, zoomLevel, @from.ToString(), TRAVEL_MODE.BEELINE, desiredTravelMode);
                            gcRoute.RealRouteDistance *= 1.5;

                            routeCache[key] = gcRoute;
                            Interlocked.Increment(ref this.anzahlLuflinien);
                        }
                        else if (generateRoutes && !offlineMode)
                        {
                            // Generation was allowed but gave no route. The estimate is scaled
                            // tenfold, 2 km becomes 20 km, so it loses every comparison, and it is
                            // marked BEELINE_ERROR and cached under the requested key, so later
                            // calls in memory reuse it.
                            gcRoute = new GCRoute(@from, to, zoomLevel, @from.ToString(), TRAVEL_MODE.BEELINE, desiredTravelMode);
                            gcRoute.RealRouteDistance *= 10;
                            gcRoute.TravelMode = TRAVEL_MODE.BEELINE_ERROR;

                            routeCache[key] = gcRoute;
                        }
                        else
                        {
                            // Without permission to generate, or offline, this caches a plain
                            // beeline under the BEELINE key and then switches key to it. Nothing is
                            // stored under the requested key, so a later call with generateRoutes can
                            // still compute the real route.
                            this.GetRoute(from, to, zoomLevel, TRAVEL_MODE.BEELINE, false);
                            pendingCalculations.Remove(key);
                            key = MakeKey(@from, to, TRAVEL_MODE.BEELINE, BuildOptions(TRAVEL_MODE.BEELINE));
                        }

                        pendingCalculations.Remove(key);
                    }
                }
                catch
                {
                    // A provider or task that throws releases the key, so later callers do not
                    // wait for it.
                    pendingCalculations.Remove(key);
                    throw;
                }
            }
            // The key is either the requested one or, after the fallback above, the BEELINE key;
            // both have an entry by now.
            GCRoute resultRoute = routeCache[key];
            // Set on the cached object itself, so every caller sees MEMORY even on the call that
            // produced the route.
            resultRoute.RouteSource = ROUTE_SOURCE.MEMORY;
            return resultRoute;
        }

        /// <summary>
        /// Knockout between two pairs: 1 against 2, 3 against 4, then the two winners.
        /// </summary>
        private GCRoute GetBetterRoute(GCRoute route1, GCRoute route2, GCRoute route3, GCRoute route4, int zoomLevel)
        {
            GCRoute routeAB = this.GetBetterRoute(route1, route2, zoomLevel);
            GCRoute routeCD = this.GetBetterRoute(route3, route4, zoomLevel);

            return this.GetBetterRoute(routeAB, routeCD, zoomLevel);
        }

        /// <summary>
        /// Compares 1 with 2, then the winner with 3.
        /// </summary>
        private GCRoute GetBetterRoute(GCRoute route1, GCRoute route2, GCRoute route3, int zoomLevel)
        {
            GCRoute routeAB = this.GetBetterRoute(route1, route2, zoomLevel);

            routeAB = this.GetBetterRoute(routeAB, route3, zoomLevel);

            return routeAB;
        }

        private GCRoute GetBetterRoute(GCRoute route1, int zoomLevel)
        {
            return route1;
        }

        /// <summary>
        /// Returns the route with the lower weighted length; on a tie route2 wins. A null loses to
        /// any route, and two nulls give null.
        /// </summary>
        private GCRoute GetBetterRoute(GCRoute route1, GCRoute route2, int zoomLevel)
        {
            if (route1 == null)
            {
                return route2;
            }
            else if (route2 == null)
            {
                return route1;
            }

            // When exactly one of the two routes is a beeline, that beeline is replaced by a route
            // from the counterpart provider of the other route (Google and OSM swap), as far as
            // memory or the database hold it. A beeline comes only where no route may be generated.
            // A mode that OtherTravelMode does not map yields BEELINE again.
            if ((route1.TravelMode == TRAVEL_MODE.BEELINE && route2.TravelMode != TRAVEL_MODE.BEELINE) ||
                (route2.TravelMode == TRAVEL_MODE.BEELINE && route1.TravelMode != TRAVEL_MODE.BEELINE))
            {
                if (route1.TravelMode == TRAVEL_MODE.BEELINE)
                {
                    TRAVEL_MODE otherTravelMode = OtherTravelMode(route2);
                    route1 = this.GetRoute(route1.RealFrom, route1.RealTo, zoomLevel, otherTravelMode, false);
                }
                if (route2.TravelMode == TRAVEL_MODE.BEELINE)
                {
                    TRAVEL_MODE otherTravelMode = OtherTravelMode(route1);
                    route2 = this.GetRoute(route2.RealFrom, route2.RealTo, zoomLevel, otherTravelMode, false);
                }
            }

            // Ratio of StartDistance plus EndDistance to Distance; it is 0 when both of those are
            // 0.
            double snap1 = (route1.StartDistance + route1.EndDistance)/route1.Distance;
            double snap2 = (route2.StartDistance + route2.EndDistance)/route2.Distance;

            // Weighted length is RealRouteDistance times (1 + ratio) squared. Example: 10 km with
            // ratio 0.1 gives 12.1, and 11 km with ratio 0 gives 11, so the second route wins
            // despite being longer.
            double worth1 = route1.RealRouteDistance*(1 + snap1)*(1 + snap1);
            double worth2 = route2.RealRouteDistance*(1 + snap2)*(1 + snap2);

            if (worth1 < worth2)
            {
                return route1;
            }
            return route2;
        }

        /// <summary>
        /// Pairs Google and OpenStreetMap modes of the same kind both ways; every other mode, such
        /// as Bing, GraphHopper or BROUTER, maps to BEELINE.
        /// </summary>
        private static TRAVEL_MODE OtherTravelMode(GCRoute route2)
        {
            TRAVEL_MODE otherTravelMode = TRAVEL_MODE.BEELINE;

            switch (route2.TravelMode)
            {
                case TRAVEL_MODE.GOOGLE_WALK:
                    otherTravelMode = TRAVEL_MODE.OSM_FOOT;
                    break;
                case TRAVEL_MODE.GOOGLE_BICYCLE:
                    otherTravelMode = TRAVEL_MODE.OSM_BICYCLE;
                    break;
                case TRAVEL_MODE.GOOGLE_DRIVE:
                    otherTravelMode = TRAVEL_MODE.OSM_CAR;
                    break;
                case TRAVEL_MODE.OSM_FOOT:
                    otherTravelMode = TRAVEL_MODE.GOOGLE_WALK;
                    break;
                case TRAVEL_MODE.OSM_BICYCLE:
                    otherTravelMode = TRAVEL_MODE.GOOGLE_BICYCLE;
                    break;
                case TRAVEL_MODE.OSM_CAR:
                    otherTravelMode = TRAVEL_MODE.GOOGLE_DRIVE;
                    break;
            }

            return otherTravelMode;
        }

        private GCRoute GetRouteFromDatabase(PointLatLng from, PointLatLng to, TRAVEL_MODE desiredTravelMode)
        {
            // Once LoadRoutes has pulled the area of both ends into memory for this mode and its
            // options, a cache miss is taken to mean the database has nothing either, so it is not
            // queried.
            RectLatLng area;
            if (preloadedAreas.TryGetValue((desiredTravelMode, BuildOptions(desiredTravelMode)), out area) && area.Contains(from) && area.Contains(to))
            {
                return null;
            }
            return this.sqLiteRouteCache.GetRoute(from, to, desiredTravelMode, BuildOptions(desiredTravelMode));
        }

        public int DeleteRoutes(PointLatLng obenLinks, PointLatLng untenRechts, TRAVEL_MODE travelMode)
        {
            // Passes the lower-right latitude, upper-left longitude, upper-left latitude and
            // lower-right longitude in that order; the return value counts database rows only, not
            // memory entries.
            int result = this.sqLiteRouteCache.DeleteRoutes(
                untenRechts.Lat,
                obenLinks.Lng,
                obenLinks.Lat,
                untenRechts.Lng,
                    travelMode, BuildOptions(travelMode));

            // Built as left longitude, top latitude, right longitude, bottom latitude from the two
            // corners.
            RectLatLng rect = RectLatLng.FromLTRB(obenLinks.Lng, obenLinks.Lat, untenRechts.Lng, untenRechts.Lat);

            ICollection<string> keys = new List<string>();
            foreach (KeyValuePair<string, GCRoute> entry in routeCache)
            {
                GCRoute gcRoute = entry.Value;
                // Matches the route's own TravelMode, so an optimum entry is removed only when
                // travelMode is the provider mode it was taken from, and a BEELINE_ERROR entry
                // only for that value.
                if (gcRoute.TravelMode == travelMode)
                {
                    // Memory entries are dropped if either end lies in the rectangle, by the
                    // requested ends as the database keeps them.
                    if (rect.Contains(gcRoute.RealTo) || rect.Contains(gcRoute.RealFrom))
                    {
                        keys.Add(entry.Key);
                    }
                }
            }

            foreach (string key in keys)
            {
                routeCache.Remove(key);
            }

            return result;
        }

        /// <summary>
        /// Folds the settings that change a route into one number for keys and database rows.
        /// BROUTER adds the profile hash mod 65536, the alternative shifted 16 bits, for example 2
        /// adds 131072, and the no-go hash mod 65536 shifted 14 bits. Every other mode gets 1 with
        /// AvoidHighways and 0 without.
        /// </summary>
        protected int BuildOptions(TRAVEL_MODE travelMode)
        {
            int result = 0;

            if (travelMode == TRAVEL_MODE.BROUTER)
            {
                if (bRouterProfile != null) result += bRouterProfile.GetHashCode() % 65536;
                result += bRouterAlternative << 16;
                if (noGoPoints != null && noGoPoints.Count > 0) result += (Bravebex.NoGoPoints.CalcHashCode(noGoPoints) % 65536) << 14;
            }
            else
            {
                result = avoidHighways ? 1 : 0;
            }

            return result;
        }

        /// <summary>
        /// The options number is part of the key, so the same pair under other settings is stored
        /// separately.
        /// </summary>
        private static string MakeKey(PointLatLng from, PointLatLng to, TRAVEL_MODE travelMode, int options)
        {
            return  from + "." + to + "." + travelMode + "." + options;
        }
    }
}
