using System;
using System.Collections.Generic;
using ch.taldevik.GPXLib;
using System.Windows.Forms;

using GMap.NET.WindowsForms;
using System.IO;

namespace Bravebex.Statistic {
	/// <summary>
	/// Loads one or more GPX files, splits tracks into legs, classifies and smooths movement, and
	/// builds one coloured map route per track segment.
	/// </summary>
	public class TrackAnalyse	{
		protected string [] gpxFilenames;
		
		// All waypoints inside the Gpx file(s)
		protected Waypoints waypoints;
		
		// All tracks inside the Gpx file(s)
		protected Tracks tracks;
		
		// A MapRoute for each track
		protected ICollection<GMapRoute> gMapRoutes;
		
		protected BravebexForm bravebexForm;
		

		/// <summary>Let the user choose the GPX file(s) to analyze. Analyze and display.</summary>
		/// <param name="theBravebexForm">the BravebexForm</param>
		public void RunUI(BravebexForm theBravebexForm) {
			bravebexForm = theBravebexForm;
			// let the user select the input file
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.CheckFileExists = true;
			ofd.Filter = "GPX Dateien (*.gpx)|*.gpx|Alle Dateien (*.*)|*.*";
			
			// allow the user to choose more than one file
			ofd.Multiselect = true;
			
			if (ofd.ShowDialog() == DialogResult.OK) {
				try {
					Run (ofd.FileNames);
				} catch (System.Xml.XmlException e) {
					BravebexForm.ShowError(theBravebexForm, "Die Datei kann nicht geladen werden:\n" + e.Message);
				}
			}
			ofd.Dispose();
		}
		
		
		/// <summary>Analyze and display the given GPX file(s).</summary>
		/// <param name="filenames">The GPX file(s).</param>
		public void Run(string [] filenames) {
			gpxFilenames = filenames;
			Run();
		}

		/// <summary>Analyze and display the given GPX file(s).</summary>
		public void Run() {
			// Needs at least one file name, set by Run(string[]) or beforehand.
			if (gpxFilenames == null || gpxFilenames.Length == 0) {
				throw new ArgumentNullException("GPXFileNames");
			}

			waypoints = new Waypoints();
			tracks = new Tracks();
			gMapRoutes = new System.Collections.ObjectModel.Collection<GMapRoute>();
		
			// Parse all the GPX files
			foreach (string gpxFilename in gpxFilenames) {
				// Names that do not exist are skipped silently, so an all-missing selection yields
				// no routes.
				if (File.Exists(gpxFilename)) {
					GPXReader gpxReader = new GPXReader();
					// Reader settings: MinDistance 8.0, split thresholds of 50000 m and 3600 s, as
					// passed to GPXReader.
					gpxReader.MinDistance = 8.0;
					gpxReader.SplitThresholdMeters = 50000;
					gpxReader.SplitThresholdSecs = 3600;
					gpxReader.ReadGPX(gpxFilename, waypoints, tracks);
				}
			}

			// reomve all the tracks with less than 3 points
			foreach (Track track in tracks) {
				// Iterates backwards so RemoveAt does not shift the segments still to be checked.
				// Segments of 2 or fewer points are dropped; Legs needs at least one leg.
				for (int i = track.Count -1; i >= 0; i--) {
					if (track[i].Count <= 2) {
						track.RemoveAt(i);
					}
				}
			}

			// Now create Legs
			LegsList legsList = new LegsList();
			foreach (Track track in tracks) {
				foreach (TrackSegment trackSegment in track) {
					Legs legs = new Legs(trackSegment, legsList);
					legsList.Add (legs);
				}
			}
			
			// Especially for dual wielders with a strong smartphone ;-)
			// Smooth the speed values over a leg, its predecessor and its successor
			foreach (Legs legs in legsList) {
				// Smoothing must precede flattening, which works on the speed classes.
				legs.SmoothSpeed();
				legs.FlattenSpeedClasses();
			}
			
			// Recomputes every Legs summary and the totals across them; must follow flattening so
			// sums use the final classes.
			legsList.UpdateSummaries();

			// create an GMapRoute for every track
			foreach (Legs legs in legsList) {

				TrackGMapRoute r = legs.CreateTrackGMapRoute(bravebexForm);
				r.IsVisible = true;
				r.IsHitTestVisible = true;
				gMapRoutes.Add(r);
			}
		}
		
		/// <summary>The resulting GMapRoutes.</summary>
		/// <value>The resulting GMapRoutes.</value>
		public ICollection<GMapRoute> GMapRoutes {
			get { return gMapRoutes; }
		}
	}

}
