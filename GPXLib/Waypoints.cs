using System;
using System.Collections;
using System.Collections.Generic;

namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Die Waypoints in der Reihenfolge, in der sie hinzugefügt wurden, mit Zugriff über den Namen.
    /// Kind-Waypoints erhalten ihren Parent, sobald dieser in der Sammlung ist.
    /// </summary>
    public class Waypoints : IEnumerable<Waypoint>
    {
        private readonly List<Waypoint> waypoints = new List<Waypoint>();
        private readonly Dictionary<string, Waypoint> byName = new Dictionary<string, Waypoint>();
        private readonly Dictionary<string, List<Waypoint>> waitingForParent = new Dictionary<string, List<Waypoint>>();

        public void Add(Waypoint wp, string parentName)
        {
            waypoints.Add(wp);
            if (!byName.ContainsKey(wp.Name))
            {
                byName.Add(wp.Name, wp);
                List<Waypoint> children;
                if (waitingForParent.TryGetValue(wp.Name, out children))
                {
                    waitingForParent.Remove(wp.Name);
                    children.ForEach(child => child.Parent = wp);
                }
            }

            if (!string.IsNullOrEmpty(parentName))
            {
                Waypoint parent;
                if (byName.TryGetValue(parentName, out parent))
                {
                    wp.Parent = parent;
                }
                else
                {
                    if (!waitingForParent.ContainsKey(parentName))
                        waitingForParent.Add(parentName, new List<Waypoint>());
                    waitingForParent[parentName].Add(wp);
                }
            }
        }

        public int Count
        {
            get { return waypoints.Count; }
        }

        public Waypoint this[int index]
        {
            get { return waypoints[index]; }
        }

        /// <summary>
        /// Der Waypoint mit diesem Namen, oder null
        /// </summary>
        public Waypoint GetWaypoint(string name)
        {
            Waypoint wp;
            return byName.TryGetValue(name, out wp) ? wp : null;
        }

        /// <summary>
        /// Südwestliche Ecke des Bereichs aller Waypoints (kleinste Lat, kleinste Lon)
        /// </summary>
        public WGS84Coordinate MaxSouthWest
        {
            get { return Corner(double.MaxValue, Math.Min); }
        }

        /// <summary>
        /// Nordöstliche Ecke des Bereichs aller Waypoints (grösste Lat, grösste Lon)
        /// </summary>
        public WGS84Coordinate MaxNorthEast
        {
            get { return Corner(double.MinValue, Math.Max); }
        }

        private WGS84Coordinate Corner(double start, Func<double, double, double> pick)
        {
            WGS84Coordinate result = new WGS84Coordinate { Lat = start, Lon = start };
            foreach (Waypoint wp in waypoints)
            {
                result.Lat = pick(result.Lat, wp.Lat);
                result.Lon = pick(result.Lon, wp.Lon);
            }
            return result;
        }

        public IEnumerator<Waypoint> GetEnumerator()
        {
            return waypoints.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
