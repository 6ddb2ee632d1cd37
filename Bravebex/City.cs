/*
 * Represents one stop: its waypoint, its position in the owning list, and one row of the distance
 * matrix with the matching routes. Init allocates the row, Cities fills it through Fitnesses and
 * Routes, and the cached Fitness and Distance lookups read from it, returning 0 while it is null.
 * FindClosestCities and Neighbors derive lists of other cities' indices from that row.
 */
using ch.taldevik.GPXLib;
using GMap.NET;
using System.Collections.Generic;

namespace Bravebex
{
    #region City
    // Wegpunkt
    public class City
    {
        /// <summary>
        /// Set by Cities.Reindex; it is the column this city occupies in every other city's row.
        /// </summary>
        private int cityIndex;
        private readonly Waypoint waypoint;
        private readonly List<int> closeCities = new List<int>(); // List for 2opt improvement
        private float[] fitnesses = null;
        private GCRoute[] routes = null;

        public City(Waypoint waypoint)
        {
            this.waypoint = waypoint;
        }

        /// <summary>
        /// Copies only the waypoint and index; the row arrays stay null, so cached lookups return 0
        /// until Init.
        /// </summary>
        public City(City other)
        {
            waypoint = other.waypoint;
            cityIndex = other.cityIndex;
        }

        public void Init(int numberOfCities)
        {
            fitnesses = new float[numberOfCities];
            routes = new GCRoute[numberOfCities];
        }

        public void CleanUp()
        {
            fitnesses = null;
            routes = null;
        }

        public Waypoint Waypoint
        {
            get { return waypoint; }
        }

        public int CityIndex
        {
            get
            {
                return cityIndex;
            }
            set
            {
                cityIndex = value;
            }
        }

        public float[] Fitnesses
        {
            get
            {
                return fitnesses;
            }

            set
            {
                fitnesses = value;
            }
        }

        public GCRoute[] Routes
        {
            get
            {
                return routes;
            }
        }

        public double Fitness(City otherCity)
        {
            if (fitnesses != null)
            {
                // Indexes by the other city's position, so it is valid only after Reindex and Init
                // with the current count.
                return fitnesses[otherCity.cityIndex];
            }

            return 0;
        }

        /// <summary>
        /// Live query that discards the route and leaves the cached row unchanged.
        /// </summary>
        public double Distance(City otherCity, int zoomLevel, TRAVEL_MODE travelMode, bool generateRoutes)
        {
            return Fitness(otherCity, zoomLevel, travelMode, generateRoutes, out GCRoute route);
        }

        public double Distance(int otherCityIndex)
        {
            if (fitnesses != null)
            {
                return fitnesses[otherCityIndex];
            }

            return 0;
        }

        /// <summary>
        /// Stores nothing; the caller decides where the value and route go. Both coordinates pass
        /// through the five-decimal rounding of ToPointLatLng.
        /// </summary>
        public double Fitness(City otherCity, int zoomLevel, TRAVEL_MODE travelMode, bool generateRoutes, out GCRoute gcRoute)
        {
            PointLatLng fromLatLng = CoordinateHelper.ToPointLatLng(waypoint);
            PointLatLng toLatLng = CoordinateHelper.ToPointLatLng(otherCity.waypoint);

            gcRoute = RouteManager.Instance.GetRoute(fromLatLng, toLatLng, zoomLevel, travelMode, generateRoutes);

            return gcRoute.Fitness;
        }

        public List<int> CloseCities
        {
            get
            {
                return closeCities;
            }
        }

        public int[] Neighbors
        {
            get
            {
                // Lists every other index, starting after this city and wrapping around: with 5
                // cities and index 2 this gives [3, 4, 0, 1]. It needs the row allocated.
                int[] neighbors = new int[fitnesses.Length - 1];
                int cnt = 0;
                for (int i = cityIndex + 1; i < fitnesses.Length; i++)
                {
                    neighbors[cnt++] = i;
                }

                for (int i = 0; i < cityIndex; i++)
                {
                    neighbors[cnt++] = i;
                }

                return neighbors;
            }
        }

        /// <summary>
        /// Repeated minimum search over a copy of the row. Each pick skips this city's own index
        /// and is overwritten with MaxValue so it cannot be chosen again. Ties go to the lowest
        /// index. With row [0, 5, 2, 9], index 0 and 2 requested, it picks 2 and then 1. The
        /// requested count is clamped to the number of other cities.
        /// </summary>
        public void FindClosestCities(int numberOfCloseCities)
        {
            int newindex = 0;
            double[] distOtherCities = new double[fitnesses.Length];
            fitnesses.CopyTo(distOtherCities, 0);
            // Don't use more cities than existing
            if (numberOfCloseCities > fitnesses.Length - 1)
            {
                numberOfCloseCities = fitnesses.Length - 1;
            }

            closeCities.Clear();
            int length = fitnesses.Length;

            for (int j = 0; j < numberOfCloseCities; j++)
            {
                double mindist = double.MaxValue;
                for (int i = 0; i < length; i++)
                {
                    if (distOtherCities[i] < mindist)
                    {
                        if (i != cityIndex) //but not me
                        {
                            mindist = distOtherCities[i];
                            newindex = i;
                        }
                    }
                }

                closeCities.Add(newindex);
                distOtherCities[newindex] = double.MaxValue;
            }
        }
    }
    #endregion
}
