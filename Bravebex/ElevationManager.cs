/*
 * Supplies elevations for coordinates, routes and waypoint sets from three sources: HGT terrain
 * files under the data folder, an in-memory dictionary keyed by CoordKey that is filled from a
 * SQLite cache, and the Google Elevation web service. A lookup tries HGT first and consults the
 * dictionary only where HGT reports no resolution for the point. The bulk methods collect such
 * points, query Google for them in batches of 40, and write the results to the dictionary and,
 * when asked, to the SQLite cache. LoadElevations must run for an area before cached values there
 * are visible to lookups. All state, including the counters that throttle and finally stop web
 * requests, lives in the single instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Authentication;
using System.Windows.Forms;
using AMS.Profile;
using ch.taldevik.GPXLib;
using GMap.NET;
using GoogleMapsApi;
using GoogleMapsApi.Entities.Common;
using GoogleMapsApi.Entities.Elevation.Request;
using GoogleMapsApi.Entities.Elevation.Response;
using Bravebex.HGT;

namespace Bravebex;

public class ElevationManager
{
    /// <summary>
    /// Created lazily by Instance on first access and kept for the program's lifetime.
    /// </summary>
    private static ElevationManager instance;

    protected readonly SQLiteElevationCache sqLiteElevationCache;
    protected HgtElevationModel hgtElevationModel;

    /// <summary>
    /// Counts locations, not requests, sent to Google; once it passes 1000, further lookups only
    /// get NaN placeholders.
    /// </summary>
    protected int totalQueries;
    /// <summary>
    /// When true, GetElevationsFromGoogle returns at once, so points that need the web service stay
    /// without elevation.
    /// </summary>
    protected bool offlineMode;
    /// <summary>
    /// Keyed by CoordKey; holds cache rows, Google results and NaN placeholders, and this class
    /// never removes entries.
    /// </summary>
    protected IDictionary<string, LocationElevation> locationElevations = new Dictionary<string, LocationElevation>();
    /// <summary>
    /// Starts above 100 so the first storing Google query shows the HGT warning; it is reset to 0
    /// after the warning and then counts locations.
    /// </summary>
    protected int queriesSinceWarning = 10000;

    private ElevationManager()
    {
        string dataPath = FormHelper.DataPath;
        sqLiteElevationCache = new SQLiteElevationCache(dataPath + @"Cache\Elevation.db3");
        hgtElevationModel = new HgtElevationModel();
        // This folder is also named in the warning as the place to put HGT files.
        hgtElevationModel.BasePath = dataPath + @"dem\";
        GoogleMaps.Elevation.Url = Utils.WebServices.GoogleMapsApis + "/maps/api/elevation/json";
    }

    public static ElevationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ElevationManager();
            }
            return instance;
        }
    }

    public bool OfflineMode
    {
        [DebuggerStepThrough]
        get { return offlineMode; }
        [DebuggerStepThrough]
        set { offlineMode = value; }
    }

    /// <summary>
    /// Copies every cached elevation between from and to into the dictionary, overwriting entries
    /// with the same CoordKey; nothing is removed.
    /// </summary>
    public void LoadElevations(PointLatLng from, PointLatLng to)
    {
        IEnumerable<LocationElevation> cachedElevations = sqLiteElevationCache.GetElevations(from.Lat, from.Lng, to.Lat, to.Lng);
        foreach (LocationElevation cachedElevation in cachedElevations)
        {
            locationElevations[cachedElevation.CoordKey] = cachedElevation;
        }
    }

    public double GetElevation(PointLatLng wp)
    {
        return GetElevation(CoordinateHelper.ToWGS84(wp));
    }

    public double GetElevation(PointLatLng wp, double defaultValue)
    {
        return GetElevation(CoordinateHelper.ToWGS84(wp), defaultValue);
    }

    public int GetHGTLinearResolution(double lat, double lon)
    {
        return hgtElevationModel.GetLinearResolution(lat, lon);
    }

    /// <summary>
    /// HGT wins whenever it reports a positive linear resolution for the point; otherwise the
    /// dictionary is used. The result is NaN when neither has a value, and also for placeholder
    /// entries, which store NaN.
    /// </summary>
    public double GetElevation(WGS84Coordinate wp)
    {
        double elevation = double.NaN;
        if (hgtElevationModel.GetLinearResolution(wp.Lat, wp.Lon) > 0)
        {
            elevation = hgtElevationModel.GetElevation(wp.Lat, wp.Lon);
        }
        else
        {
            var coordKey = wp.CoordKey;
            if (locationElevations.ContainsKey(coordKey))
            {
                elevation = locationElevations[coordKey].Elevation;
            }
        }
        return elevation;
    }

    /// <summary>
    /// Replaces NaN and infinite results with defaultValue, so an unknown point with default 0
    /// yields 0.
    /// </summary>
    public double GetElevation(WGS84Coordinate wp, double defaultValue)
    {
        double result = GetElevation(wp);
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            result = defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Collects the uncovered start, end and reduced points of all routes without duplicates and
    /// fetches them in one batched Google pass. It then sums ascent and descent for each route.
    /// </summary>
    public void GetElevationsAlongRoutes(IEnumerable<GCRoute> routes)
    {
        IList<WGS84Coordinate> waypointsWithMissingElevations = new List<WGS84Coordinate>();
        ISet<string> habeIchSchon = new HashSet<string>();
        foreach (GCRoute route in routes)
        {
            AddToList(CoordinateHelper.ToWGS84(route.RealFrom), habeIchSchon, waypointsWithMissingElevations);
            AddToList(CoordinateHelper.ToWGS84(route.RealTo), habeIchSchon, waypointsWithMissingElevations);
            foreach (PointLatLng wp in route.ReducedPointsNormal)
            {
                AddToList(CoordinateHelper.ToWGS84(wp), habeIchSchon, waypointsWithMissingElevations);
            }
        }

        if (waypointsWithMissingElevations.Count > 0)
        {
            GetElevationsFromGoogle(waypointsWithMissingElevations, true);
        }

        foreach (GCRoute route in routes)
        {
            double totalAscent = 0;
            double totalDescent = 0;
            // An unknown start counts as 0, so the first known point then adds its full height as
            // ascent.
            double elevation, previousElevation = GetElevation(route.RealFrom, 0);
            foreach (PointLatLng wp in route.ReducedPointsNormal)
            {
                // An unknown point takes the previous elevation and adds neither ascent nor
                // descent; for example, 500, unknown, 520 gives an ascent of 20.
                elevation = GetElevation(wp, previousElevation);
                if (elevation > previousElevation)
                {
                    totalAscent += elevation - previousElevation;
                }
                else
                {
                    totalDescent += previousElevation - elevation;
                }
                previousElevation = elevation;
            }

            elevation = GetElevation(route.RealTo, previousElevation);
            if (elevation > previousElevation)
            {
                totalAscent += elevation - previousElevation;
            }
            else
            {
                totalDescent += previousElevation - elevation;
            }

            route.TotalAufstieg = totalAscent;
            route.TotalAbstieg = totalDescent;
        }
    }

    /// <summary>
    /// For a point without elevation that is in gcRoute.Points, finds the nearest points with
    /// elevation before and after it and blends them by distance, each side weighted by the other
    /// side's distance. For example, prev 400 at distance 100 and next 800 at 300 give 0.75*400 +
    /// 0.25*800 = 500. The result stays NaN if the point is not in the list or either side has no
    /// elevation.
    /// </summary>
    public double InterpolateElevation(PointLatLng point, GCRoute gcRoute)
    {
        double ptElevation = GetElevation(point);

        if (double.IsNaN(ptElevation))
        {
            var index = gcRoute.Points.IndexOf(point);
            if (index != -1)
            {
                var prevPosition = GetIndexOfPointWithElevation(gcRoute, index, -1, out double prevEle);
                var nextPosition = GetIndexOfPointWithElevation(gcRoute, index, 1, out double nextEle);

                if (prevPosition != -1 && nextPosition != -1)
                {
                    var dist1 = CoordinateHelper.ToWGS84(point).Distance(CoordinateHelper.ToWGS84(gcRoute.Points[prevPosition]));
                    var dist2 = CoordinateHelper.ToWGS84(point).Distance(CoordinateHelper.ToWGS84(gcRoute.Points[nextPosition]));
                    var scale2 = dist1 / (dist1 + dist2);
                    var scale1 = dist2 / (dist1 + dist2);
                    ptElevation = prevEle * scale1 + nextEle * scale2;
                }
            }
        }

        return ptElevation;
    }

    /// <summary>
    /// Steps from index by dir (-1 or 1), skipping the start index, and returns the first index
    /// whose elevation is not NaN, with that elevation in ele. It returns -1 and NaN when it
    /// reaches either end of the list.
    /// </summary>
    protected int GetIndexOfPointWithElevation(GCRoute gcRoute, int index, int dir, out double ele)
    {
        index += dir;

        for (; index >= 0 && index < gcRoute.Points.Count; index += dir)
        {
            ele = GetElevation(gcRoute.Points[index]);

            if (!double.IsNaN(ele))
            {
                return index;
            }
        }

        ele = double.NaN;

        return -1;
    }

    /// <summary>
    /// Loads cached elevations for the waypoints' bounding box widened by a margin and queries
    /// Google for waypoints still uncovered. It then sets Elevation on every waypoint that now has
    /// a value; the others keep theirs.
    /// </summary>
    public void AddElevations(Waypoints waypoints)
    {
        WGS84Coordinate min = waypoints.MaxSouthWest;
        WGS84Coordinate max = waypoints.MaxNorthEast;
        // The margin is a fifth of the diagonal, clamped to 2000..200000 in Distance's unit; for
        // example, a diagonal of 5000 gives 1000, which is raised to 2000.
        double dist = min.Distance(max) / 5;
        dist = Math.Max(dist, 2000);
        dist = Math.Min(dist, 200000);
        // Peilen moves the two corners by the margin at 225 and 45 degrees, widening the box on
        // both sides.
        min = min.Peilen(dist, 225);
        max = max.Peilen(dist, 45);
        LoadElevations(CoordinateHelper.ToPointLatLng(min), CoordinateHelper.ToPointLatLng(max));

        IList<WGS84Coordinate> missingElevationWPs = new List<WGS84Coordinate>();
        ISet<string> habeIchSchon = new HashSet<string>();
        foreach (Waypoint waypoint in waypoints)
        {
            AddToList(waypoint, habeIchSchon, missingElevationWPs);
        }

        if (missingElevationWPs.Count > 0)
        {
            GetElevationsFromGoogle(missingElevationWPs, true);
        }
        foreach (Waypoint waypoint in waypoints)
        {
            double ele = GetElevation(waypoint);
            if (!double.IsNaN(ele))
            {
                waypoint.Elevation = ele;
            }
        }
    }

    /// <summary>
    /// Adds a waypoint only where HGT reports zero resolution and its key is neither in the
    /// dictionary nor already collected, so each CoordKey is queried at most once per call.
    /// </summary>
    private void AddToList(WGS84Coordinate waypoint, ISet<string> habeIchSchon, ICollection<WGS84Coordinate> missingElevationWPs)
    {
        if (hgtElevationModel.GetLinearResolution(waypoint.Lat, waypoint.Lon) == 0)
        {
            var coordKey = waypoint.CoordKey;
            if (!locationElevations.ContainsKey(coordKey) && !habeIchSchon.Contains(coordKey))
            {
                if (!locationElevations.ContainsKey(coordKey))
                {
                    habeIchSchon.Add(coordKey);
                    missingElevationWPs.Add(waypoint);
                }
            }
        }
    }

    /// <summary>
    /// Single-point query that skips both the warning and the SQLite insert. The indexer throws
    /// KeyNotFoundException if no entry was stored under the point's CoordKey, for example in
    /// offline mode.
    /// </summary>
    public double GetElevationFromGoogle(double lat, double lon)
    {
        var wp = new WGS84Coordinate(lat, lon);
        IList<WGS84Coordinate> missingElevationWPs = new List<WGS84Coordinate>();
        missingElevationWPs.Add(wp);
        GetElevationsFromGoogle(missingElevationWPs, false);
        var coordKey = wp.CoordKey;
        return locationElevations[coordKey].Elevation;
    }

    private void GetElevationsFromGoogle(IList<WGS84Coordinate> missingElevationCoords, bool storeInDB)
    {
        if (offlineMode)
        {
            return;
        }
        // Warns only for storing calls, and only after more than 100 locations since the last
        // warning. The first point's coordinates, truncated to integers, name the area.
        if (queriesSinceWarning > 100 && storeInDB && missingElevationCoords.Count > 0)
        {
            int lat = (int)missingElevationCoords[0].Lat;
            int lon = (int)missingElevationCoords[0].Lon;
            MessageBox.Show("Es scheint du verwendest keine HGT Dateien mit den Höhendaten.\n" +
                "Oder zumindest konnte ich keine solche Datei für das Gebiet " + lat + " / " + lon + " finden!\n" +
                "Bitte lade die entsprechende HGT Datei von www.viewfinderpanoramas.org/dem3.html#hgt\n" +
                "oder von dds.cr.usgs.gov/srtm/version2_1 runter und\n" +
                "lege die Dateien unter " + hgtElevationModel.BasePath + " ab!",
                "Bessere Höhendaten", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            queriesSinceWarning = 0;
        }

        IList<Location> locations = new List<Location>();
        foreach (WGS84Coordinate waypoint in missingElevationCoords)
        {
            Location location = new Location(waypoint.Lat, waypoint.Lon);
            locations.Add(location);
            // ReadElevationsFromGoogle clears the list it receives, so requests go out in batches
            // of 40 and the remainder is sent below.
            if (locations.Count >= 40)
            {
                ReadElevationsFromGoogle(locations, storeInDB);
            }
        }

        if (locations.Count > 0)
        {
            ReadElevationsFromGoogle(locations, storeInDB);
        }
    }

    protected void ReadElevationsFromGoogle(IList<Location> locations, bool storeInDB)
    {
        // Both counters count locations, not requests. Beyond 1000, batches get placeholder
        // entries (no elevation, NaN, resolution -1) that are held in memory only and never
        // queried or stored.
        if (totalQueries > 1000)
        {
            // Placeholder keys come from the requested locations, so later calls find these points
            // already present and do not query them again.
            foreach (Location location in locations)
            {
                var elevation = new LocationElevation(location.Latitude, location.Longitude, double.NaN, -1);
                locationElevations[elevation.CoordKey] = elevation;
            }
        }
        else
        {
            ElevationRequest request = new ElevationRequest();
            request.Locations = locations;
            try
            {
                // Both counters rise only after a query returns, and they rise by the number of
                // locations.
                ElevationResponse result = GoogleMaps.Elevation.Query(request);
                queriesSinceWarning += locations.Count;
                totalQueries += locations.Count;

                IList<LocationElevation> elevations = new List<LocationElevation>();
                foreach (Result queryItem in result.Results)
                {
                    // Dictionary keys come from the coordinates in the response, not from the
                    // request.
                    var elevation = new LocationElevation(queryItem.Location.Latitude, queryItem.Location.Longitude, queryItem.Elevation, queryItem.Resolution);
                    elevations.Add(elevation);
                    locationElevations[elevation.CoordKey] = elevation;
                }
                if (storeInDB)
                {
                    // Only this batch's results are inserted, with "Google" passed as the source.
                    sqLiteElevationCache.InsertElevations(elevations, "Google");
                }
            }
            catch (AuthenticationException)
            {
                // Pushes the counter past 1000, so every later call for this instance takes the
                // placeholder branch.
                totalQueries = 100000;
            }
        }
        // Empties the caller's list in both branches.
        locations.Clear();
    }
}
