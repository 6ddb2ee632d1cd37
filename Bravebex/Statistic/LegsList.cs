/*
 * Holds the Legs of every analysed segment and adds their per-class summaries into one set of four
 * dictionaries, so the same table code can show all segments together. UpdateSummaries first
 * refreshes each child's summaries and then sums them class by class, so after relabeling speed
 * classes a single call on the list updates both levels. TotalDistance and TotalDuration are
 * instead recomputed on every access from the children's constructor totals.
 */
using System;
using System.Collections.Generic;

namespace Bravebex.Statistic {
	public class LegsList : List<Legs>, ILegsSummary {
		
		public LegsList() {
			// Fills every speed class with zero, so the dictionaries can be indexed before any
			// Legs are added.
			UpdateSummaries();
		}

		
		protected readonly IDictionary<Leg.SpeedClassEnum, double> distances = new Dictionary<Leg.SpeedClassEnum, double>();
		protected readonly IDictionary<Leg.SpeedClassEnum, double> durations = new Dictionary<Leg.SpeedClassEnum, double>();
		protected readonly IDictionary<Leg.SpeedClassEnum, double> rauf = new Dictionary<Leg.SpeedClassEnum, double>();
		protected readonly IDictionary<Leg.SpeedClassEnum, double> runter = new Dictionary<Leg.SpeedClassEnum, double>();
		
		/// <summary>Summary of distances<summary>
		public IDictionary<Leg.SpeedClassEnum, double> Distances {
			get { return distances; }
		}
		
		/// <summary>Durations by SpeedClass</summary>
		public IDictionary<Leg.SpeedClassEnum, double> Durations {
			get { return durations; }
		}
		
		/// <summary>Summary of upwards height<summary>
		public IDictionary<Leg.SpeedClassEnum, double> Rauf {
			get { return rauf; }
		}

		/// <summary>Summary of downwards height<summary>
		public IDictionary<Leg.SpeedClassEnum, double> Runter {
			get { return runter; }
		}
		
		/// <summary>Total duration in seconds</summary>
		/// <value>Total duration in seconds.</value>
		public double TotalDuration {
			get {
				double totalDuration = 0.0;
				// Summed on each access, so Legs added later count without a call to
				// UpdateSummaries.
				foreach (Legs g in this) {
					totalDuration += g.TotalDuration;
				}
				return totalDuration;
			}
		}
		
		/// <summary>Total distance in meters</summary>
		/// <value>Total distance in meters.</value>
		public double TotalDistance {
			get {
				double totalDist = 0.0;
				foreach (Legs g in this) {
					totalDist += g.TotalDistance;
				}
				return totalDist;
			}
		}

		/// <summary>Update the aggregated Leg data for each SpeedClass</summary>
		public void UpdateSummaries() {
			// initialize all speed classes to 0.0
			foreach (Leg.SpeedClassEnum speedClass in Enum.GetValues(typeof(Leg.SpeedClassEnum))) {
				distances[speedClass] = 0.0;
				durations[speedClass] = 0.0;
				rauf[speedClass] = 0.0;
				runter[speedClass] = 0.0;
			}
			
			foreach (Legs legs in this) {
				
				// Refreshes the child first, so the sums below use its current speed classes.
				legs.UpdateSummaries();
				
				foreach (Leg.SpeedClassEnum speedClass in Enum.GetValues(typeof(Leg.SpeedClassEnum))) {
					// TOTAL is summed like any other class, which gives the sum of the children's
					// TOTAL entries.
					distances[speedClass] += legs.Distances[speedClass];
					durations[speedClass] += legs.Durations[speedClass];
					rauf[speedClass] += legs.Rauf[speedClass];
					runter[speedClass] += legs.Runter[speedClass];
				}
			}
		}
	}
}
