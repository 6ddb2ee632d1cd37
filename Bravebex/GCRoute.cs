/*
 * Builds a route between two real endpoints from one of several sources: an interpolated straight
 * line, a point list, DragDir or JSON text, a stored polyline, or an existing MapRoute. It then
 * derives the route's length, travel time and a ranking value. Every constructor ends in Init,
 * which picks a beeline weight from the travel mode and fixes RealRouteDistance and a default
 * duration. Init then lets ExtendPoints add the real endpoints where the path stops short of them.
 * Fitness adds an elevation penalty to that distance, and the reduction helpers thin the points
 * with a spacing chosen from travel mode and elevation data coverage.
 */
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.ToolTips;
using System;
using System.Collections.Generic;
using Bravebex.Utils;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Bravebex
{
    public class GCRoute : MapRoute
    {
        /// <summary>
        /// Multipliers for the straight gaps between the real endpoints and the route ends; Init
        /// reads them when a route is built, so changing them affects only routes created
        /// afterwards.
        /// </summary>
        public static double BeelineRouteWeightFoot = 1.5;
        public static double BeelineRouteWeightBicycle = 2.0;
        public static double BeelineRouteWeightCar = 4.0;
        private readonly PointLatLng realFrom;
        private readonly PointLatLng realTo;
        private TRAVEL_MODE travelMode;
        private double realRouteDistance;
        private double duration;
        private string polyLine;
        /// <summary>
        /// NaN marks the climb and descent totals as unknown; Fitness then falls back to the height
        /// difference between the real endpoints.
        /// </summary>
        protected double totalAufstieg = double.NaN, totalAbstieg = double.NaN;
        private double beelineRouteWeight;
        protected ROUTE_SOURCE routeSource;
        protected bool startIsExtended = false, endeIsExtended = false;
        public static double SteigungsKorrekturHoch = 6.0 * 0.66; // z.B. 6m Höhenunterschied entsprechen 0.66km (gehen tut man nie steigungsfrei)
        public static double SteigungsKorrekturRunter = 6.0 * 0.33; // z.B. 6m Höhenunterschied entsprechen 0.33km

        static IEnumerable<PointLatLng> MakeList(PointLatLng p1, PointLatLng p2, int zoomLevel, TRAVEL_MODE desiredTravelMode)
        {
            // weit entfernte Punkte mit Zwischenpunkten modifizieren, damit bei der Dragdir-Suche nicht das Internetlimit überschritten wird
            List<PointLatLng> newList = new List<PointLatLng>();
            newList.Add(p1);
            double realDistance = CoordinateHelper.Distance(p1, p2);
            double abstand = GetReducingAbstand(desiredTravelMode, p1, p2);
            // Spacing factor from zoom: zoom 15 gives 1, zoom 10 gives 1.5, and zoom 20 or higher
            // is clamped to 0.5, so a closer zoom yields denser points.
            double vorsicht = Math.Max(0.5, 1 - (zoomLevel - 15) / 10.0);
            abstand *= vorsicht;
            // Example: foot without elevation data gives spacing 20, which becomes 16 at zoom 17.
            // A distance of 100 then gives 6 sections, so the loop adds 5 intermediate points and
            // the list holds 7. A distance under twice the spacing yields only the two endpoints.
            int anzahlAbschnitte = (int) Math.Floor(realDistance / abstand);
            for (int j = 1; j < anzahlAbschnitte; j++)
            {
                double sj = (double)j / anzahlAbschnitte;
                double lat = p1.Lat + sj * (p2.Lat - p1.Lat);
                double lng = p1.Lng + sj * (p2.Lng - p1.Lng);
                PointLatLng so = new PointLatLng(lat, lng);
                newList.Add(so); //hier nocht den neuen Punkt einfügen
            }
            newList.Add(p2);
            return newList;
        }

        /// <summary>
        /// Creates a CALCULATED route from the interpolated list. desiredTravelMode only sets the
        /// point spacing, while travelMode (default BEELINE) sets the weighting.
        /// </summary>
        public GCRoute(PointLatLng from, PointLatLng to, int zoomLevel, string name, 
            TRAVEL_MODE travelMode = TRAVEL_MODE.BEELINE, TRAVEL_MODE desiredTravelMode = TRAVEL_MODE.BEELINE) :
            this(from, to, MakeList(from, to, zoomLevel, desiredTravelMode), name, travelMode)
        {
            // The chained constructor runs first and sets WEB_SERVICE, which this line overrides.
            RouteSource = ROUTE_SOURCE.CALCULATED;
        }


        public GCRoute(PointLatLng realFrom, PointLatLng realTo, IEnumerable<PointLatLng> points, string name, TRAVEL_MODE travelMode) : base(points, name)
        {
            this.realFrom = realFrom;
            this.realTo = realTo;
            this.travelMode = travelMode;
            this.RouteSource = ROUTE_SOURCE.WEB_SERVICE;
            Init();
        }


        /// <summary>
        /// Parses service text: input containing "points:" goes to DragDirParser, anything else to
        /// JsonDirParser.
        /// </summary>
        public GCRoute(PointLatLng realFrom, PointLatLng realTo, TRAVEL_MODE travelMode, string dragDirOrJson) : base(new List<PointLatLng>(), "")
        {
            this.realFrom = realFrom;
            this.realTo = realTo;
            this.travelMode = travelMode;
            this.RouteSource = ROUTE_SOURCE.WEB_SERVICE;

            Points.Clear();

            if (dragDirOrJson.Contains("points:"))
            {
                DragDirParser dragdirParser = new DragDirParser(dragDirOrJson);
                Points.AddRange(dragdirParser.LatLngRoute);
                this.polyLine = dragdirParser.PolyLine;
                // Init runs after the points are loaded because it measures them and writes a 30
                // km/h estimate into duration. The parsed duration is assigned afterwards so it
                // replaces that estimate; the database constructor keeps the same order.
                Init();
                this.duration = dragdirParser.Duration;
            }
            else
            {
                JsonDirParser jsonParser = new JsonDirParser(dragDirOrJson);
                Points.AddRange(jsonParser.LatLngRoute);
                this.polyLine = jsonParser.PolyLine;
                Init();
                this.duration = jsonParser.Duration;
            }
        }

        public GCRoute(PointLatLng realFrom, PointLatLng realTo, TRAVEL_MODE travelMode, string polyLine, double duration) : base(new List<PointLatLng>(), "")
        {
            this.realFrom = realFrom;
            this.realTo = realTo;
            this.travelMode = travelMode;
            // polyLine is kept as given, so PolyLine returns it unchanged even after ExtendPoints
            // adds realFrom or realTo to Points.
            this.polyLine = polyLine;
            this.RouteSource = ROUTE_SOURCE.DATABASE;

            Points.Clear();
            IList<WGS84Coordinate> wgs84CoordinateList = GooglePolyLine.DecodeLatLong(polyLine);
            Points.AddRange(wgs84CoordinateList
                .Select(wgs84Coordinate => new PointLatLng(wgs84Coordinate.Lat, wgs84Coordinate.Lon)));
            Init();
            this.duration = duration;
        }


        /// <summary>
        /// Wraps an existing MapRoute. Its From and To must be set, otherwise an ArgumentException
        /// is raised after the base constructor has already copied the points.
        /// </summary>
        public GCRoute(PointLatLng realFrom, PointLatLng realTo, MapRoute mapRoute, TRAVEL_MODE travelMode) : base(mapRoute.Points, mapRoute.Name)
        {
            if(!mapRoute.From.HasValue) {
                throw new ArgumentException("Die 'From' Koordinate muss gesetzt sein!");
            }

            if (!mapRoute.To.HasValue) {
                throw new ArgumentException("Die 'To' Koordinate muss gesetzt sein!");
            }

            this.realFrom = realFrom;
            this.realTo = realTo;
            this.travelMode = travelMode;
            this.RouteSource = ROUTE_SOURCE.WEB_SERVICE;

            IList<WGS84Coordinate> wgs84CoordinateList = new List<WGS84Coordinate>(Points.Count);
            foreach (var mapPoint in Points)
            {
                wgs84CoordinateList.Add(new WGS84Coordinate(mapPoint.Lat, mapPoint.Lng));
            }
            // Encoded before Init, so the polyline excludes any endpoints that ExtendPoints adds.
            this.polyLine = GooglePolyLine.EncodeLatLong(wgs84CoordinateList);
            Init();
        }

        /// <summary>
        /// Shared tail of every constructor; it expects Points to be filled and travelMode set.
        /// Modes not listed, such as BEELINE, keep weight 1.0.
        /// </summary>
        private void Init()
        {
            this.beelineRouteWeight = 1.0;
            switch (travelMode)
            {
                case TRAVEL_MODE.FOOT_OPTIMUM:
                case TRAVEL_MODE.GOOGLE_WALK:
                case TRAVEL_MODE.OSM_FOOT:
                    this.beelineRouteWeight = BeelineRouteWeightFoot;
                    break;
                case TRAVEL_MODE.BICYCLE_OPTIMUM:
                case TRAVEL_MODE.GOOGLE_BICYCLE:
                case TRAVEL_MODE.OSM_BICYCLE:
                    this.beelineRouteWeight = BeelineRouteWeightBicycle;
                    break;
                case TRAVEL_MODE.CAR_OPTIMUM:
                case TRAVEL_MODE.GOOGLE_DRIVE:
                case TRAVEL_MODE.OSM_CAR:
                    this.beelineRouteWeight = BeelineRouteWeightCar;
                    break;
            }

            // The total is taken here, before ExtendPoints changes Points, so the added endpoints
            // count only through the weighted start and end gaps.
            realRouteDistance = base.Distance;

            // Only a near-zero weight drops the gaps. Example: a 5 km path on foot with gaps of
            // 0.4 km and 0.2 km gives 5 + 0.6 + 0.3 = 5.9 km, which the next step turns into 5900.
            if(Math.Abs(this.beelineRouteWeight) > 0.001)
            {
                realRouteDistance += StartDistance;
                realRouteDistance += EndDistance;
            }

            realRouteDistance *= 1000;

            // Default travel time in seconds at 30 km/h: 15000 gives 0.5 h, that is 1800 s.
            duration = realRouteDistance / 30000.0 * 60 * 60;

            ExtendPoints();
        }


        /// <summary>
        /// Adds realFrom at the front and realTo at the end when they lie more than 10
        /// CoordinateHelper.Distance units from the path ends, and sets the matching flags.
        /// Requires at least one point, because an empty list makes Points[0] throw. A second call
        /// adds nothing, since the ends are then within that threshold.
        /// </summary>
        public void ExtendPoints() {
            double abstand = CoordinateHelper.Distance(Points[0], realFrom);
            if (abstand > 10) {
                Points.Insert(0, realFrom);
                startIsExtended = true;
            }

            int count = Points.Count;
            abstand = CoordinateHelper.Distance(Points[count - 1], realTo);
            if (abstand > 10) {
                Points.Add(realTo);
                endeIsExtended = true;
            }
        }


        /// <summary>
        /// Weighted straight-line gap in km between realFrom and the route's From point; a 2 km gap
        /// on foot gives 1.5 × 2 = 3.0. Returns 0 when From is null.
        /// </summary>
        public double StartDistance
        {
            get
            {
                double startDist = 0.0;

                if (this.From != null)
                {

                    startDist = this.beelineRouteWeight * CoordinateHelper.Distancekm(realFrom, (PointLatLng)this.From);
                }

                return startDist;
            }
        }
        /// <summary>
        /// Same as StartDistance, for realTo and the route's To point.
        /// </summary>
        public double EndDistance
        {
            get
            {
                double endDist = 0.0;

                if (this.To != null)
                {
                    endDist = this.beelineRouteWeight * CoordinateHelper.Distancekm(realTo, (PointLatLng)this.To);
                }

                return endDist;
            }
        }


        public double RealRouteDistance { get => realRouteDistance; set => realRouteDistance = value; }


        /// <summary>
        /// With known totals, each metre up adds 3.96 and each metre down subtracts 1.98. For
        /// example, 100 up and 50 down add 396 − 99 = 297. The result never drops below 0.1.
        /// </summary>
        public double Fitness
        {
            get
            {
                double result = this.RealRouteDistance;

                if (!double.IsNaN(this.TotalAufstieg) && !double.IsNaN(this.TotalAbstieg))
                {
                    double steigungsEntfernung = SteigungsKorrekturHoch * this.TotalAufstieg - SteigungsKorrekturRunter * this.TotalAbstieg;
                    result = Math.Max(0.1, result + steigungsEntfernung);
                }
                else
                {
                    // Without totals, only the net height difference of the real endpoints counts,
                    // and a net descent also adds. Going from 200 to 250 adds 50 × 3.96 = 198;
                    // going from 200 to 150 adds 50 × 1.98 = 99. A missing elevation at either end
                    // leaves the distance unchanged.
                    double hTo = ElevationManager.Instance.GetElevation(realTo);
                    double hFrom = ElevationManager.Instance.GetElevation(realFrom);

                    // der Sortierung wegen (eher die kürzere Entfernung mit großer Steigung als die größere ohne Steigung) gewichten wir die Steigung entsprechend
                    if (!double.IsNaN(hFrom) && !double.IsNaN(hTo))
                    {
                        double dh = hTo - hFrom;
                        double steigungsEntfernung;

                        if (dh > 0)
                        {
                            steigungsEntfernung = dh * SteigungsKorrekturHoch;
                        }
                        else
                        {
                            steigungsEntfernung = -dh * SteigungsKorrekturRunter;
                        }

                        result = Math.Max(0.1, result + steigungsEntfernung);
                    }
                }

                return result;
            }
        }

        protected double GetReducingAbstand()
        {
            return GetReducingAbstand(this.TravelMode, this.realFrom, this.realTo);
        }

        /// <summary>
        /// Spacing for reduction and interpolation. With elevation data at the averaged midpoint
        /// (resolution above 0), foot, bicycle and car get 10, 20 and 100; without it they get 20,
        /// 50 and 200. Any other mode uses the car values.
        /// </summary>
        protected static double GetReducingAbstand(TRAVEL_MODE travelMode, PointLatLng from, PointLatLng to)
        {
            double abstand;
            bool hasHgt = ElevationManager.Instance.GetHGTLinearResolution((from.Lat + to.Lat) / 2, (from.Lng + to.Lng) / 2) > 0;
            if (Bravebex.Utils.EnumHelper.IsFoot(travelMode))
            {
                abstand = hasHgt ? 10 : 20;
            }
            else if (Bravebex.Utils.EnumHelper.IsBicycle(travelMode))
            {
                abstand = hasHgt ? 20 : 50;
            }
            else if (Bravebex.Utils.EnumHelper.IsCar(travelMode))
            {
                abstand = hasHgt ? 100 : 200;
            }
            else
            {
                // Fallback für Beeline
                abstand = hasHgt ? 100 : 200;
            }

            return abstand;
        }


        /// <summary>
        /// Beeline routes get the route's own Points list back, so changes to the result change the
        /// route. Other modes get whatever DouglasPeuckerReduction.Reduce returns for tolerance
        /// abstand.
        /// </summary>
        public List<PointLatLng> GetReducedPoints(double abstand)
        {
            if (!Bravebex.Utils.EnumHelper.IsBeeline(travelMode))
            {
                return new DouglasPeuckerReduction().Reduce(this.Points, abstand);
            }
            return this.Points;
        }

        public List<PointLatLng> ReducedPointsNormal
        {
            get
            {
                List<PointLatLng> points = GetReducedPoints(GetReducingAbstand());
                return points;
            }
        }


        /// <summary>
        /// Uses a tenth of the normal spacing, for example 1 instead of 10 on a foot route with
        /// elevation data.
        /// </summary>
        public List<PointLatLng> ReducedPointsFine
        {
            get
            {
                List<PointLatLng> points = GetReducedPoints(GetReducingAbstand() / 10);
                return points;
            }
        }


        public double TotalAufstieg { get => totalAufstieg; set => totalAufstieg = value; }
        public double TotalAbstieg { get => totalAbstieg; set => totalAbstieg = value; }
        public bool StartIsExtended => startIsExtended;
        public bool EndeIsExtended => endeIsExtended;
        public TRAVEL_MODE TravelMode { get => travelMode; set => travelMode = value; }
        public ROUTE_SOURCE RouteSource { get => routeSource; set => routeSource = value; }
        public PointLatLng RealFrom => realFrom;

        public PointLatLng RouteFrom => Points[0];
        public PointLatLng RouteTo => Points[Points.Count - 1];
        public PointLatLng RealTo => realTo;

        public double Duration => duration;

        /// <summary>
        /// Without a supplied polyline, encodes Points on first access and caches the string; later
        /// changes to Points are not reflected.
        /// </summary>
        public string PolyLine
        {
            get
            {
                if (polyLine == null)
                {
                    polyLine = GooglePolyLine.EncodeLatLong(CoordinateHelper.ToWGS84(Points));
                }
                return polyLine;
            }
        }
    }
}
