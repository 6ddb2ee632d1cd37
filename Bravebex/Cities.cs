/*
 * Holds the tour's stops as a list of City objects and fills each city's row of pairwise fitness
 * values and routes. SetWaypoints rebuilds the list with the start first, the end second and the
 * other in-tour waypoints after them. InitAll then sizes every row to the list length, and Reindex
 * maps each waypoint to its position. CalculateCityDistances must come after that, because it
 * writes into those rows. Lookups by waypoint go through the wpToIndex dictionary, so any change
 * to order or membership needs Reindex. Zoom level and the halt flag are read from the attached
 * form, which must be set before distances are computed.
 */
using ch.taldevik.GPXLib;
using GMap.NET;
using GMap.NET.MapProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bravebex
{
    public class Cities : List<City>
    {
        #region instance members
        /// <summary>
        /// Maps each waypoint to its list position and is rebuilt only by Reindex, so Add and
        /// Insert leave it stale until Reindex or InitAll runs.
        /// </summary>
        protected IDictionary<Waypoint, int> wpToIndex = new Dictionary<Waypoint, int>();
        private TRAVEL_MODE travelMode;
        private WGS84Coordinate soutWestBorder;
        private WGS84Coordinate northEastBorder;
        /// <summary>
        /// Counts full distance passes; the TravelMode setter uses it to skip recalculation before
        /// the first pass.
        /// </summary>
        private int numberOfDistCalcs = 0;

        /// <summary>
        /// Fixed first and second stops; they are compared by reference in SetWaypoints and
        /// IsRouteFromStartToEnd.
        /// </summary>
        protected Waypoint startDerTour = null;
        protected Waypoint endeDerTour = null;
        #endregion

        #region members that door need to be saved and restored for reordering cities
        protected BravebexForm bravebexForm;
        #endregion

        #region constructors
        public Cities() : base() { }
        #endregion

        #region properties
        public int ZoomLevel
        {
            // The map zoom is truncated to int and passed to every route query.
            get { return (int)bravebexForm.gMapControl.Zoom; }
        }
        public TRAVEL_MODE TravelMode
        {
            get
            {
                return travelMode;
            }

            set
            {
                // Assigning the mode already in use does nothing, so no recalculation happens.
                if (travelMode != value)
                {
                    travelMode = value;

                    if (numberOfDistCalcs > 0) // don't recalculate distances if not already done once
                    {
                        CalculateCityDistances();
                    }
                }

            }
        }

        public WGS84Coordinate SoutWestBorder
        {
            get
            {
                return soutWestBorder;
            }

            set
            {
                soutWestBorder = value;
            }
        }
        public WGS84Coordinate NorthEastBorder
        {
            get
            {
                return northEastBorder;
            }

            set
            {
                northEastBorder = value;
            }
        }

        public Waypoint StartDerTour
        {
            get
            {
                return startDerTour;
            }
            set
            {
                startDerTour = value;
            }
        }

        public Waypoint EndeDerTour
        {
            get
            {
                return endeDerTour;
            }
            set
            {
                endeDerTour = value;
            }
        }

        /// <summary>
        /// Hides List.Add to take a waypoint; the new City has no rows and no index until InitAll
        /// runs, so GetCityIndex returns -1 for it until then.
        /// </summary>
        public new void Add(Waypoint wp)
        {
            base.Add(new City(wp));
        }

        /// <summary>
        /// Like Add, the new City has no rows, and every later city shifts by one, so indices stay
        /// stale until Reindex.
        /// </summary>
        public new void Insert(int index, Waypoint wp)
        {
            base.Insert(index, new City(wp));
        }

        public BravebexForm BravebexForm
        {
            get
            {
                return bravebexForm;
            }

            set
            {
                bravebexForm = value;
            }
        }

        #endregion
        #region methods
        /// <summary>
        /// With start A, end C and in-tour waypoints B and D, the list becomes [A, C, B, D]. Start
        /// and end are included whatever their InTour flag. A waypoint given twice is added twice,
        /// and Reindex maps it to the later position.
        /// </summary>
        public void SetWaypoints(IEnumerable<Waypoint> waypoints)
        {
            Clear();
            if (startDerTour != null)
            {
                Add(startDerTour);
            }

            if (endeDerTour != null)
            {
                Add(endeDerTour);
            }

            foreach (Waypoint wp in waypoints)
            {
                if (wp.InTour && wp != startDerTour && wp != endeDerTour)
                {
                    Add(wp);
                }
            }
            InitAll();
        }

        /// <summary>
        /// Drops every city's rows so the row checks in SetDistance and Fitness skip them, then
        /// requests a generation-0 collection.
        /// </summary>
        public void CleanUp()
        {
            for (int i = 0; i < Count; i++)
            {
                this[i].CleanUp();
            }
            GC.Collect(0);

        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            // Keeps the dictionary and each CityIndex in step with the shifted positions.
            Reindex();
        }

        public int GetCityIndex(Waypoint wp)
        {
            // Unknown waypoints, including ones added since the last Reindex, give -1.
            if (!wpToIndex.TryGetValue(wp, out int index))
            {
                index = -1;
            }

            return index;
        }

        public City GetCity(Waypoint wp)
        {
            City city = null;
            int index = GetCityIndex(wp);
            if (index != -1)
            {
                city = this[index];
            }

            return city;
        }

        /// <summary>
        /// The full distance pass runs first because FindClosestCities reads the finished rows;
        /// neighbour lists are then built in parallel, each city writing only its own list.
        /// </summary>
        public void CalculateCityDistances(int numberOfCloseCities)
        {
            CalculateCityDistances();

            // Find neighboors
            Parallel.ForEach(this, (city) =>
            {
                city.FindClosestCities(numberOfCloseCities);
            });

        }

        public void CalculateCityDistances()
        {
            numberOfDistCalcs++;
            // Each parallel iteration writes only its own city's rows, so the threads share no
            // written state. The halt flag is checked once per city, so a city already started
            // finishes its row. With 5 cities this makes 25 SetDistance calls, and routes are only
            // generated while there are at most 4 cities.
            Parallel.ForEach(this, (city) =>
            {
                // When whole calculation should stoped
                if (bravebexForm.BravebexHalt)
                {
                    return;
                }

                // Only calculate own distances
                for (int j = 0; j < Count; j++)
                {
                    // Hack: Don't generate routes for High Number of cities
                    SetDistance(city, j, Count <= 4);
                }
            });
        }

        private void SetDistance(City city, int otherCityIndex, bool generateRoutes)
        {
            // Cities whose rows are null, because InitAll has not run or CleanUp has, are skipped.
            if (city.Fitnesses != null)
            {
                if (city.CityIndex == otherCityIndex)
                {
                    city.Fitnesses[otherCityIndex] = 0;
                    city.Routes[otherCityIndex] = null;
                }
                else
                {
                    City otherCity = this[otherCityIndex];

                    double fitness = city.Fitness(otherCity, ZoomLevel, travelMode, generateRoutes, out GCRoute gcRoute);
                    city.Fitnesses[otherCityIndex] = (float)fitness;
                    city.Routes[otherCityIndex] = gcRoute;

                    // From start to end for open tour?
                    if (IsRouteFromStartToEnd(city.Waypoint, otherCity.Waypoint))
                    {
                        city.Fitnesses[otherCityIndex] = 0.0f;
                    }
                }
            }
        }

        public bool HasStartAndEnd
        {
            get
            {
                // A list of exactly two cities counts as having a start and end even if neither is
                // set.
                return Count == 2 || (startDerTour != null && endeDerTour != null);
            }
        }

        public bool IsRouteFromStartToEnd(Waypoint wp1, Waypoint wp2)
        {
            if (startDerTour != null && endeDerTour != null)
            {
                if ((startDerTour == wp1 && endeDerTour == wp2) ||
                    (startDerTour == wp2 && endeDerTour == wp1))
                {
                    return true;
                }
            }
            return false;

        }

        public void InitAll()
        {
            // Set Cities distances
            foreach (City city in this)
            {
                // Every row gets Count entries, so InitAll must run again whenever the count
                // changes; Reindex follows so that each CityIndex, used as the column index,
                // matches its position.
                city.Init(Count);
            }
            Reindex();
        }

        public void Reindex()
        {
            wpToIndex.Clear();
            int i = 0;
            foreach (City city in this)
            {
                wpToIndex[city.Waypoint] = i;
                city.CityIndex = i;
                i++;
            }
        }

        public void UpdateBoundingBox(Waypoint waypoint)
        {
            // The first waypoint sets both corners to copies of itself. Later ones widen them:
            // corners (47, 8) and (47, 8) plus waypoint (46.5, 9) give south-west (46.5, 8) and
            // north-east (47, 9). Corner objects are changed in place.
            if (soutWestBorder == null || northEastBorder == null)
            {
                soutWestBorder = new WGS84Coordinate(waypoint);
                northEastBorder = new WGS84Coordinate(waypoint);
            }
            else
            {
                soutWestBorder.Lat = Math.Min(soutWestBorder.Lat, waypoint.Lat);
                soutWestBorder.Lon = Math.Min(soutWestBorder.Lon, waypoint.Lon);

                northEastBorder.Lat = Math.Max(northEastBorder.Lat, waypoint.Lat);
                northEastBorder.Lon = Math.Max(northEastBorder.Lon, waypoint.Lon);
            }
        }

        // Calculate object->Waypoint distanz
        public double GetDistance(Waypoint fromWP, Waypoint toWP)
        {
            City fromCity = GetCity(fromWP);
            City toCity = GetCity(toWP);
            return fromCity.Fitness(toCity);
        }

        public double RecalcDistance(Waypoint fromWP, Waypoint toWP, bool generateRoutes)
        {
            City fromCity = GetCity(fromWP);
            City toCity = GetCity(toWP);

            // The query runs twice: once here for the return value and again inside SetDistance to
            // store it. The returned value is never zeroed for the start-end pair, while the
            // stored one is.
            double fitness = fromCity.Fitness(toCity, ZoomLevel, travelMode, generateRoutes, out GCRoute route);
            SetDistance(fromCity, toCity.CityIndex, generateRoutes);

            return fitness;
        }

        public GCRoute GetRoute(Waypoint fromWP, Waypoint toWP)
        {
            City fromCity = GetCity(fromWP);
            City toCity = GetCity(toWP);
            // Returns the cached route; the diagonal entry is always null.
            return fromCity.Routes[toCity.CityIndex];
        }
        #endregion
    }
    #region WestEastComparer
    /// <summary>
    /// Orders cities by ascending longitude.
    /// </summary>
    public class WestEastComparer : IComparer<City>
    {
        public int Compare(City x, City y)
        {
            return x.Waypoint.Lon.CompareTo(y.Waypoint.Lon);

        }
    }
    #endregion
}
