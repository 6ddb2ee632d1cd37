using System;
using System.Collections.Generic;
using System.Linq;
using ch.taldevik.GPXLib;

namespace Bravebex
{
    /// <summary>
    /// Eine Rundtour durch alle Städte: ein Ring über die Stadt-Indizes, so wie Population ihn aufbaut:
    /// tour[i].ConnectionPrev ist die Stadt nach i, tour[i].ConnectionNext die Stadt vor i; -1 heisst noch nicht verbunden.
    /// Bei einer Tour mit Start und Ende kostet die Verbindung Ende-Start nichts (Cities), die Tour ist dann der Weg vom Start zum Ende.
    /// </summary>
    public class Tour : List<Link>
    {
        public Tour(Cities cities)
        {
            Cities = cities;
            for (int i = 0; i < cities.Count; i++)
                Add(new Link { ConnectionNext = -1, ConnectionPrev = -1 });
        }

        public Cities Cities { get; }

        /// <summary>Summe der Kosten (Fitness) der Verbindungen</summary>
        public double TourFitness { get; private set; }

        /// <summary>Länge der Routen der Etappen in Meter (UpdateTotals)</summary>
        public double TourDistance { get; private set; }

        public double TotalAufstieg { get; private set; }
        public double TotalAbstieg { get; private set; }

        private double Cost(int from, int to) => Cities[from].Distance(to);

        private double SymmetricCost(int a, int b) => (Cost(a, b) + Cost(b, a)) / 2;

        /// <summary>Die Städte in Tourrichtung ab start</summary>
        private List<int> Order(int start)
        {
            List<int> order = new List<int>(Count);
            for (int city = start; order.Count < Count; city = this[city].ConnectionPrev)
                order.Add(city);
            return order;
        }

        private void SetOrder(List<int> order)
        {
            for (int k = 0; k < order.Count; k++)
            {
                int from = order[k], to = order[(k + 1) % order.Count];
                this[from].ConnectionPrev = to;
                this[to].ConnectionNext = from;
            }
        }

        /// <summary>
        /// 2-opt: ersetzt zwei Verbindungen (a,b) und (c,d) durch (a,c) und (b,d), wenn das die Tour verkürzt, bis ein
        /// Durchgang nichts mehr verbessert oder passes Durchgänge gemacht sind.
        /// </summary>
        /// <param name="random">wählt, bei welcher Stadt jeder Durchgang beginnt</param>
        /// <param name="onlyCloseCities">nur mit den nahen Städten (City.CloseCities) der Stadt a verbinden</param>
        public void Opt2(int passes, Random random, bool onlyCloseCities)
        {
            int n = Count;
            if (n < 4)
                return;
            List<int> order = Order(0);
            int[] position = new int[n];
            for (int k = 0; k < n; k++)
                position[order[k]] = k;

            for (int pass = 0; pass < passes; pass++)
            {
                bool improved = false;
                int offset = random.Next(n);
                for (int step = 0; step < n; step++)
                {
                    int i = (step + offset) % n;
                    IEnumerable<int> candidates = onlyCloseCities ? Cities[order[i]].CloseCities.Select(c => position[c]).ToList() : Enumerable.Range(0, n);
                    foreach (int j in candidates)
                    {
                        if (j == i || j == (i + 1) % n || (j + 1) % n == i)
                            continue;
                        int a = order[i], b = order[(i + 1) % n], c = order[j], d = order[(j + 1) % n];
                        if (SymmetricCost(a, c) + SymmetricCost(b, d) < SymmetricCost(a, b) + SymmetricCost(c, d) - 1e-9)
                        {
                            int first = Math.Min(i, j) + 1, last = Math.Max(i, j);
                            order.Reverse(first, last - first + 1);
                            for (int k = first; k <= last; k++)
                                position[order[k]] = k;
                            improved = true;
                            break;
                        }
                    }
                }
                if (!improved)
                    break;
            }
            SetOrder(order);
        }

        /// <summary>
        /// Summe der Kosten aller Verbindungen; mit recalculate werden die Routen der Verbindungen zuerst neu berechnet
        /// (auch über die Routing-Dienste), nach einem Stopp (BravebexHalt) nicht mehr.
        /// </summary>
        public void DetermineTourFitness(bool recalculate)
        {
            double fitness = 0;
            for (int i = 0; i < Count; i++)
            {
                int next = this[i].ConnectionPrev;
                if (recalculate && !Cities.BravebexForm.BravebexHalt)
                    Cities.RecalcDistance(Cities[i].Waypoint, Cities[next].Waypoint, true);
                fitness += Cost(i, next);
            }
            TourFitness = fitness;
        }

        /// <summary>
        /// Die Etappen in Tourrichtung: bei Start und Ende vom Start zum Ende, sonst die ganze Runde ab dem Start (oder der ersten Stadt).
        /// </summary>
        public IList<Tuple<Waypoint, Waypoint>> Legs
        {
            get
            {
                int start = Cities.StartDerTour != null ? Cities.GetCityIndex(Cities.StartDerTour) : 0;
                List<int> order = Order(start);
                bool open = Cities.HasStartAndEnd;
                if (open && Cities.EndeDerTour != null && order[1] == Cities.GetCityIndex(Cities.EndeDerTour))
                {
                    // in die andere Richtung, damit die Tour beim Ende aufhört
                    order.Reverse(1, order.Count - 1);
                }
                int legs = open ? order.Count - 1 : order.Count;
                return Enumerable.Range(0, legs).Select(k => Tuple.Create(Cities[order[k]].Waypoint, Cities[order[(k + 1) % order.Count]].Waypoint)).ToList();
            }
        }

        /// <summary>
        /// Länge und Auf- und Abstieg aus den Routen der Etappen
        /// </summary>
        public void UpdateTotals()
        {
            IList<GCRoute> routes = Legs.Select(leg => Cities.GetRoute(leg.Item1, leg.Item2)).Where(route => route != null).ToList();
            TourDistance = routes.Sum(route => route.RealRouteDistance);
            TotalAufstieg = routes.Sum(route => double.IsNaN(route.TotalAufstieg) ? 0 : route.TotalAufstieg);
            TotalAbstieg = routes.Sum(route => double.IsNaN(route.TotalAbstieg) ? 0 : route.TotalAbstieg);
        }

        /// <summary>
        /// Die Wegpunkte in Tourrichtung; mit numbered erhalten sie ihre Nummer in der Tour (ab 1).
        /// </summary>
        public Waypoints GetWaypoints(bool numbered)
        {
            IList<Tuple<Waypoint, Waypoint>> legs = Legs;
            Waypoints waypoints = new Waypoints();
            waypoints.Add(legs[0].Item1, null);
            foreach (var leg in legs.Take(Cities.HasStartAndEnd ? legs.Count : legs.Count - 1))
                waypoints.Add(leg.Item2, null);
            for (int k = 0; numbered && k < waypoints.Count; k++)
                waypoints[k].Number = k + 1;
            return waypoints;
        }

        /// <summary>
        /// Nimmt den Wegpunkten der Tour ihre Nummer wieder.
        /// </summary>
        public void ResetWaypoints()
        {
            foreach (City city in Cities)
                city.Waypoint.Number = -1;
        }
    }
}
