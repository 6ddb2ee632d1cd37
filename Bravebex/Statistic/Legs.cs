/*
 * Turns one GPX track segment into a list of legs between consecutive trackpoints and derives
 * per-leg and per-class statistics from them. The constructor builds the legs and sums their
 * distance and duration. SmoothSpeed then fills each leg's SmoothedSpeed, FlattenSpeedClasses
 * relabels short stretches of one speed class to match their neighbours, and UpdateSummaries
 * tallies distance, duration, height gain and height loss per speed class plus TOTAL. TrackAnalyse
 * calls them in that order, reaching UpdateSummaries through LegsList. SummaryTextHTML and
 * CreateTrackGMapRoute read those results, and the summary text also reads the shared LegsList.
 */
using System;
using ch.taldevik.GPXLib;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using GMap.NET;
using System.Collections.Generic;
using System.Text;
using Bravebex.Utils;

namespace Bravebex.Statistic {
	/// <summary>
	/// Implements ILegsSummary so that the same table code can render either one segment or the
	/// whole LegsList.
	/// </summary>
	public class Legs : List<Leg>, ILegsSummary {
		/// <summary>
		/// Summed once in the constructor over all legs; relabeling speed classes later does not
		/// change them.
		/// </summary>
		protected double totalDistance;
		protected double totalDuration;
		// the runs after a round up or down leg stage
		protected IList<KeyValuePair<int, int>> runs;
		protected string name;
		/// <summary>
		/// The list this segment belongs to; SummaryTextHTML reads its aggregated summaries for the
		/// all-segments table.
		/// </summary>
		protected LegsList legsList;
		/// <summary>
		/// When set, SummaryTextHTML adds a line for the leg nearest to this point; null leaves
		/// that line out.
		/// </summary>
		protected WGS84Coordinate referencePoint;
		
		public Legs(TrackSegment trackSegment, LegsList legsList) {
			// E.g. segment number 2 of a track gives the track name followed by " #2".
			name = trackSegment.Track.Name + " #" + trackSegment.SegmentNumber;
			this.legsList = legsList;
			
			// A segment of n points yields n-1 legs, so a single point yields an empty list.
			// CreateRuns and CreateTrackGMapRoute read this[0] and need at least one leg, which
			// TrackAnalyse ensures by dropping segments of two or fewer points.
			TrackPoint previousTrackpoint = null;
			foreach (TrackPoint trackpoint in trackSegment) {
				if (previousTrackpoint != null) {
					Leg leg = new Leg(previousTrackpoint, trackpoint);
					Add(leg);

					totalDistance += leg.Distance;
					totalDuration += leg.Duration;
				}
				previousTrackpoint = trackpoint; 
			}
		}


		/// <summary>Smooth the speed over Leg, prev and next</summary>
		public void SmoothSpeed() {
			// Weights the leg twice and each neighbour once, and at either end the missing
			// neighbour is replaced by the leg itself. E.g. speeds 2, 4, 6 give 2.5, 4, 5.5. Only
			// Speed is read, so earlier results never feed into later ones.
			for (int i = 0; i < Count; i++) {
				double prevSpeed = this [i == 0 ? 0 : i-1].Speed;
				double speed =  this [i].Speed;
				double nextSpeed =  this [i == this.Count - 1 ? this.Count - 1 : i + 1].Speed;
				double smoothed = (prevSpeed + speed + speed + nextSpeed) / 4.0;
				this [i].SmoothedSpeed = smoothed;
			}
		}
		
		
		public TrackGMapRoute CreateTrackGMapRoute(BravebexForm bravebexForm) {
			TrackGMapRoute route = new TrackGMapRoute(bravebexForm, this, this.name);
			// Adds the start of the first leg and then each leg's end, so the route has one more
			// point than there are legs. Point i (from 1) carries the class of leg i-1, which is
			// the class OnRender uses for the line ending at point i.
			route.AddPoint(this [0].FromTrackpoint, this [0].SpeedClass);	
			foreach (Leg leg in this) {
				route.AddPoint(leg.ToTrackpoint, leg.SpeedClass);
			}
			return route;
		}
		
		/// <summary>Flatten the speed classes.</summary>
		public void FlattenSpeedClasses() {
			// create a list of runs and fill it with ranges.
			CreateRuns();

			// runs is fixed before the loop, so relabeling one run never splits or merges the runs
			// still to come. The neighbour classes are read live, though, so a run relabeled
			// earlier is seen with its new class by the run after it.
			foreach (KeyValuePair<int, int> run in runs) {
				int lengthOfRun = GetLengthOfRun(run);
				double distOfRun = GetDistanceOfRun(run);
				double durationOfRun = GetDurationOfRun(run);

				Leg.SpeedClassEnum speedClassOfRun = this [run.Key].SpeedClass;
				// The lookups clamp to the list ends, so for the first run the before class is the
				// run's own class, and for the last run the after class is its own.
				Leg.SpeedClassEnum speedClassBeforeRun = GetSpeedClassBeforeRun(run);
				Leg.SpeedClassEnum speedClassAfterRun = GetSpeedClassAfterRun(run);
				
				// set speed class for very short runs
				if (lengthOfRun <= 2 && distOfRun < 1000 && durationOfRun < 180) {
					// A run starting at index 0 has no real predecessor, so it takes the following
					// class. E.g. two FOOT legs of 300 m in 60 s between BICYCLE runs become
					// BICYCLE.
					SetSpeedClass(run, run.Key == 0 ? speedClassAfterRun : speedClassBeforeRun);
				}
				else if (lengthOfRun <= 4 && distOfRun < 2000 && durationOfRun < 300 && speedClassBeforeRun == speedClassAfterRun) {
					// Runs of up to four legs under 2000 m and 300 s change only when both sides
					// agree, e.g. FOOT between two MOTOR runs becomes MOTOR.
					SetSpeedClass(run, speedClassBeforeRun);
				}
				// set speed class for longer runs
				else if (lengthOfRun <= 100 && distOfRun < 5000 && durationOfRun < 360) {
					// Runs of at most 100 legs under 5000 m and 360 s change only from BICYCLE to
					// MOTOR, and only next to a MOTOR run; other classes stay as they are.
					if (speedClassBeforeRun == Leg.SpeedClassEnum.MOTOR || speedClassAfterRun == Leg.SpeedClassEnum.MOTOR) {
						if (speedClassOfRun == Leg.SpeedClassEnum.BICYCLE) {
							SetSpeedClass(run, Leg.SpeedClassEnum.MOTOR);
						}
					}
				}
			}
			
			// Rebuilds runs from the new classes, so neighbouring runs that now share a class
			// become one pair.
			CreateRuns();
		}
		
		
		protected Leg.SpeedClassEnum GetSpeedClassBeforeRun(KeyValuePair<int, int> run) {
			// Clamped to 0, so for a run starting at the first leg this returns the run's own
			// class.
			int pos = Math.Max(0, run.Key - 1);
			return this [pos].SpeedClass;
		}
		
		
		protected Leg.SpeedClassEnum GetSpeedClassAfterRun(KeyValuePair<int, int> run) {
			// Clamped to the last index, so for the final run this returns its own class.
			int pos = Math.Min(this.Count - 1, run.Value + 1);
			return this [pos].SpeedClass;
		}
		
		protected void SetSpeedClass(KeyValuePair<int, int> run, Leg.SpeedClassEnum speedClass) {
			for (int i = run.Key; i <= run.Value; i++) {
				this [i].SpeedClass = speedClass;
			}
		}		
		
		protected int GetLengthOfRun(KeyValuePair<int, int> run) {
			// Both ends are inclusive, so the run (3, 5) has length 3.
			return run.Value - run.Key + 1;
		}
		
		protected double GetDistanceOfRun(KeyValuePair<int, int> run) {
			double sum = 0.0;
			for (int i = run.Key; i <= run.Value; i++) {
				sum += this [i].Distance;
			}
			return sum;
		}
		
		protected double GetDurationOfRun(KeyValuePair<int, int> run) {
			double sum = 0.0;
			for (int i = run.Key; i <= run.Value; i++) {
				sum += this [i].Duration;
			}
			return sum;
		}
		
		protected void CreateRuns() {
			runs = new List<KeyValuePair<int, int>>();
			int rankIdx = 0;
			Leg.SpeedClassEnum prevValue = this [0].SpeedClass;
			// Closes a pair each time the class changes; the pair ending at the last leg is added
			// after the loop. E.g. classes F, F, B, B, B, F give (0,1), (2,4), (5,5).
			for (int idx = 0; idx < Count; idx++) {
				if (this [idx].SpeedClass != prevValue) {
					runs.Add(new KeyValuePair<int, int>(rankIdx, idx - 1));
					rankIdx = idx;
					prevValue = this [idx].SpeedClass;
				}
			}
			runs.Add(new  KeyValuePair<int, int>(rankIdx, Count - 1));
		}


		/// <summary>Gets and Sets the name.</summary>
		public string Name {
			get { return name; }
			set { name = value; }
		}
		
		/// <summary>Gets the total distance in m.</summary>
		public double TotalDistance {
			get { return totalDistance; }
		}
		
		/// <summary>Gets the total duration in secs.</summary>
		public double TotalDuration {
			get { return totalDuration; }
		}
		
		public WGS84Coordinate ReferencePoint {
			get { return referencePoint; }
			set { referencePoint = value; }
		}

		/// <summary>
		/// Keyed by speed class, TOTAL included. The keys exist only after UpdateSummaries, and the
		/// table code indexes every class, so UpdateSummaries must run before SummaryTextHTML.
		/// </summary>
		protected readonly IDictionary<Leg.SpeedClassEnum, double> distances = new Dictionary<Leg.SpeedClassEnum, double>();
		protected readonly IDictionary<Leg.SpeedClassEnum, double> durations = new Dictionary<Leg.SpeedClassEnum, double>();
		protected readonly IDictionary<Leg.SpeedClassEnum, double> rauf = new Dictionary<Leg.SpeedClassEnum, double>();
		protected readonly IDictionary<Leg.SpeedClassEnum, double> runter = new Dictionary<Leg.SpeedClassEnum, double>();
		
		/// <summary>Summary of downwards height<summary>
		public IDictionary<Leg.SpeedClassEnum, double> Runter {
			get { return runter; }
		}

		/// <summary>Summary of upwards height<summary>
		public IDictionary<Leg.SpeedClassEnum, double> Rauf {
			get { return rauf; }
		}

		/// <summary>Durations by SpeedClass</summary>
		public IDictionary<Leg.SpeedClassEnum, double> Durations {
			get { return durations; }
		}
		
		/// <summary>Summary of distances<summary>
		public IDictionary<Leg.SpeedClassEnum, double> Distances {
			get { return distances; }
		}

		/// <summary>Html Summary</summary>
		public string SummaryTextHTML {
			get {
				StringBuilder sb = new StringBuilder();

				sb.Append("<html><div style=\"background-color:#c0f0e090; font-family:sans-serif; font-size:10px; corner-radius:7px; border:outset #bb0 2px;\">\n");
				sb.Append("<div style=\"font-weight:bold;\">");
				sb.Append(name);
				sb.Append ("</div>");

				if (referencePoint != null) {
					// the leg next to the reference point
					Leg nextLeg = null;
					double minDist = double.MaxValue;
					// Keeps the first leg with the smallest distance, so on equal distances the
					// earlier leg wins.
					foreach (Leg leg in this) {
						double dist = leg.GetDistance(referencePoint);
						if (dist <  minDist) {
							minDist = dist;
							nextLeg = leg;
						}
					}
					if (nextLeg != null) {
						sb.Append("<div style=\"font-weight:bold;\">");
						sb.Append(EnumHelper.GetDescription(nextLeg.SpeedClass));
						sb.Append(", ");
						sb.Append(nextLeg.GetInterpolatedTime(referencePoint));
						sb.Append(", ");
						// SmoothedSpeed times 3.6 converts m/s to km/h, e.g. 5 gives 18.0.
						sb.Append((nextLeg.SmoothedSpeed * 3.6).ToString("f1")).Append("km/h");
						sb.Append("</div>");

					}
				}

				sb.Append(CreateSummaryTable(this));

				// The all-segments table appears only when the list holds more than one segment,
				// and it has no header row. It reads legsList's summaries, so
				// LegsList.UpdateSummaries must have run.
				if (legsList.Count > 1) {
					sb.Append("<p></p>");
					sb.Append("<div>");
					sb.Append("Alle Abschnitte:");
					sb.Append("</div>");
					sb.Append(CreateSummaryTable (legsList, false));
				}
				sb.Append("</div></html>\n");
				return sb.ToString();
			}
		}
		
		/// <summary>Create a summary table.</summary>
		/// <param name="legsSummary">The data to display</param>
		/// <param name="withHeader">Display the header row</param>
		/// <returns>The resulting table html.</returns>
		private static string CreateSummaryTable(ILegsSummary legsSummary, bool withHeader = true) {
			StringBuilder sb = new StringBuilder();
			
			// Height columns appear only when some height change exists; runter holds negative
			// values, so it is subtracted.
			bool withRaufRunter = (legsSummary.Rauf[Leg.SpeedClassEnum.TOTAL] - legsSummary.Runter[Leg.SpeedClassEnum.TOTAL] > 0);

			sb.Append("<table border=0 cellspacing=1 width=\"100%\">");
			if (withHeader) {
				sb.Append("<tr>");
				// The widths add up to 100 percent either way: 26+14+16+16+14+14 with the height
				// columns, 33+21+23+23 without them.
				sb.Append ("<th width=" + (withRaufRunter ? 26 : 33) + "% align=\"left\">Art</th>");
				sb.Append ("<th width=" + (withRaufRunter ? 14 : 21) + "% align=\"right\">Distanz</th>");
				sb.Append ("<th width=" + (withRaufRunter ? 16 : 23) + "% align=\"right\">Dauer</th>");
				sb.Append ("<th width=" + (withRaufRunter ? 16 : 23) + "% align=\"right\">Geschw.</th>");
				if (withRaufRunter) {
					sb.Append("<th width=14% align=\"right\">Rauf</th>");
					sb.Append("<th width=14% align=\"right\">Runter</th>");
				}
				sb.Append ("</tr>");
			}


			// Rows follow the enum order, TOTAL included. A class appears only with positive
			// distance and duration, which also keeps the speed column from dividing by zero.
			foreach (Leg.SpeedClassEnum speedClass in Enum.GetValues(typeof(Leg.SpeedClassEnum))) {
				double dist = legsSummary.Distances[speedClass];
				double dura = legsSummary.Durations[speedClass];
				if ((dist > 0) && (dura > 0)) {
					sb.Append("<tr>");
					sb.Append("<td align=\"left\">").Append(EnumHelper.GetDescription(speedClass)).Append("</td>");
					sb.Append("<td align=\"right\">").Append((dist / 1000.0).ToString("f1")).Append("km").Append("</td>");
					sb.Append("<td align=\"right\">").Append(Legs.FormatDuration(dura)).Append("</td>");
					// E.g. 12000 m in 3600 s shows 12.0km and 12.0 km/h.
					sb.Append("<td align=\"right\">").Append((dist / dura * 3.6).ToString("f1")).Append("km/h").Append("</td>");
					if (withRaufRunter) {
						sb.Append("<td align=\"right\">").Append(legsSummary.Rauf[speedClass].ToString("f0")).Append("m").Append("</td>");
						sb.Append("<td align=\"right\">").Append(legsSummary.Runter[speedClass].ToString("f0")).Append("m").Append("</td>");
					}
					sb.Append("</tr>\n");
				}
			}
			sb.Append ("</table>\n");
			return sb.ToString();
		}
		
		/// <summary>Update the aggregated Leg data for each SpeedClass</summary>
		public void UpdateSummaries() {
			// initialize all speed classes to 0.0
			foreach (Leg.SpeedClassEnum speedClass in Enum.GetValues(typeof(Leg.SpeedClassEnum))) {
				// Resetting every key first lets repeated calls start from zero, and it makes
				// every class present for the table code.
				distances[speedClass] = 0.0;
				durations[speedClass] = 0.0;
				rauf[speedClass] = 0.0;
				runter[speedClass] = 0.0;
			}
			
			foreach (Leg leg in this) {
				// Each leg is counted twice, once under its own class and once under TOTAL.
				distances[leg.SpeedClass] += leg.Distance;
				distances[Leg.SpeedClassEnum.TOTAL] += leg.Distance;
				
				durations[leg.SpeedClass] += leg.Duration;
				durations[Leg.SpeedClassEnum.TOTAL] += leg.Duration;
				
				double hoehenDiff = leg.HoehenDiff;
				// A zero height difference counts toward rauf.
				if (hoehenDiff >= 0) {
					rauf[leg.SpeedClass] += hoehenDiff;
					rauf[Leg.SpeedClassEnum.TOTAL] += hoehenDiff;
				} else {
					runter[leg.SpeedClass] += hoehenDiff;
					runter[Leg.SpeedClassEnum.TOTAL] += hoehenDiff;
				}				
			}
		}
		
		/// <summary>
		/// Format a duration in seconds like: 1:02h
		/// </summary>
		/// <param name="durationInSecs">The duration in seconds.</param>
		public static string FormatDuration(double durationInSecs) {
			// Cuts off fractions of a second. From one hour "h:mmh", e.g. 3725 s -> 1:02h; else
			// "m:ssm", e.g. 125 s -> 2:05m. 24 h or more loses the days.
			TimeSpan duration = new TimeSpan(0, 0, 0, (int)durationInSecs);
			return duration.ToString(durationInSecs >= 3600 ? @"h\:mm\h" : @"m\:ss\m");
		}
	}
}
