/*
 * Reads the waypoints of one GPX file and counts the caches of three types in grids of difficulty
 * against terrain, one Table81 per type. Run writes the grids as an HTML page. It then writes a
 * text file of filter clauses that look up caches for the empty cells of every type that has empty
 * cells. The HTML must be written first, because Table81 counts its empty cells only while writing
 * its HTML. Statistic813UI asks for the input file and starts Run.
 */
using System.IO;
using ch.taldevik.GPXLib;

namespace Bravebex.Statistic {
	public class Statistic813 {
		protected string inputFile;
		protected string outputFileHTML;
		/// <summary>
		/// Has no property; Run derives it from the input file name while it is null.
		/// </summary>
		protected string outputFileGSAK;
		protected Table81 tradiTable;
		protected Table81 multiTable;
		protected Table81 mysteryTable;

		/// <summary>Gets or sets the input file.</summary>
		/// <value>The input file.</value>
		public string InputFile {
			get { return inputFile; }
			set { inputFile = value; }
		}

		/// <summary>Gets or sets the output file.</summary>
		/// <value>The output file.</value>
		public string OutputFileHtml {
			get { return outputFileHTML; }
			set { outputFileHTML = value; }
		}

		/// <summary>Run the 81er-Statistik.</summary>
		public void Run() {
			// Without an explicit output, the files go next to the input with the extension
			// replaced, e.g. tour.gpx gives tour.html and tour.txt.
			if (outputFileHTML == null) {
				outputFileHTML = Path.ChangeExtension(inputFile, "html");
			}
			if (outputFileGSAK == null) {
				outputFileGSAK = Path.ChangeExtension(inputFile, "txt");
			}

			// initialize the 81er tables
			tradiTable = new Table81();
			// New tables on every call, so running again does not add onto earlier counts.
			multiTable = new Table81();
			mysteryTable = new Table81();

			GPXReader gpxReader = new GPXReader();
			gpxReader.AdditionalWaypoints = "";

			Waypoints waypoints = gpxReader.ReadWaypoints(inputFile);

			double diffSum = 0.0;
			double terrSum = 0.0;
			// Every cache adds to the difficulty and terrain averages, whatever its type. Only the
			// three types in the switch are entered into a grid; other types are skipped there.
			int cacheCount = 0;

			foreach (Waypoint wp in waypoints) {
				// analyze all caches
				if (wp.IsCache) {
					cacheCount += 1;
					diffSum += wp.Difficulty;
					terrSum += wp.Terrain;
					switch (wp.WaypointType) {
						case WAYPOINT_TYPE.TRADITIONAL: {
								tradiTable.Add(wp);
								break;
							}
						case WAYPOINT_TYPE.MULTI: {
								multiTable.Add(wp);
								break;
							}
						case WAYPOINT_TYPE.MYSTERY: {
								mysteryTable.Add(wp);
								break;
							}
					}
				}
			}

			// The plain HtmlTextWriter: Mono's XhtmlTextWriter fails on every attribute.
			System.Web.UI.HtmlTextWriter htmlTextWriter = new System.Web.UI.HtmlTextWriter(new StreamWriter(outputFileHTML));

			htmlTextWriter.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
			htmlTextWriter.AddAttribute("xmlns", "http://www.w3.org/1999/xhtml");
			// Each RenderEndTag closes the tag opened most recently, so the calls below must pair
			// up in order: title, head, each p, and at the end body and html.
			htmlTextWriter.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Html);
			htmlTextWriter.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Head);
			htmlTextWriter.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Title);
			htmlTextWriter.Write("81er Statistik Mal Drei");
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.WriteLine();
			htmlTextWriter.WriteLine("<link rel=\"stylesheet\" type=\"text/css\" media=\"all\" href=\"http://www.geocaching.com/css/blueprint/src/reset.css\" />");
			htmlTextWriter.WriteLine("<link rel=\"stylesheet\" type=\"text/css\" media=\"all\" href=\"http://www.geocaching.com/css/blueprint/src/typography.css\" />");
			htmlTextWriter.WriteLine("<link rel=\"stylesheet\" type=\"text/css\" media=\"all\" href=\"http://www.geocaching.com/css/blueprint/src/grid.css\" />");
			htmlTextWriter.WriteLine("<link rel=\"stylesheet\" type=\"text/css\" media=\"all\" href=\"http://www.geocaching.com/css/tlnMasterScreen.css\" />");
			htmlTextWriter.WriteLine("<link rel=\"stylesheet\" type=\"text/css\" media=\"all\" href=\"http://www.geocaching.com/css/tlnMain.css\" />");
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.WriteLine();
			htmlTextWriter.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Body);
			htmlTextWriter.WriteLine("<br/><p><b>Tradies</b></p>");
			htmlTextWriter.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.P);
			tradiTable.WriteOutput(htmlTextWriter);
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.WriteLine("<br/><p><b>Multis</b></p>");
			htmlTextWriter.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.P);
			multiTable.WriteOutput(htmlTextWriter);
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.WriteLine("<br/><p><b>Mysteries</b></p>");
			htmlTextWriter.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.P);
			mysteryTable.WriteOutput(htmlTextWriter);
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.WriteLine("<p></p>");

			// Averages are written only for more than 10 caches, which also keeps the division
			// away from zero.
			if (cacheCount > 10) {
				double diffAvg = diffSum / cacheCount;
				double terrAvg = terrSum / cacheCount;
				htmlTextWriter.WriteLine("<p>Average Difficulty: " + diffAvg.ToString("f5") + "</p>");
				htmlTextWriter.WriteLine("<p>Average Terrain: " + terrAvg.ToString("f5") + "</p>");
			}

			// Closes body, then html.
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.Flush();
			htmlTextWriter.Close();


			// create GSAK Filter
			TextWriter tw = new StreamWriter(outputFileGSAK);
			bool newParagraph = false;
			// Missing was set by WriteOutput above; a type with no empty cells writes nothing to
			// the filter file.
			if (tradiTable.Missing > 0) {
				// The codes T, M and U select the cache type, and 1 limits each clause to one
				// cache.
				tradiTable.WriteGSAKFilter(tw, "T", 1);
				newParagraph = true;
			}
			if (multiTable.Missing > 0) {
				// Writes OR only between blocks, so the first block written never starts with one.
				if (newParagraph) { tw.WriteLine(" OR "); }
				multiTable.WriteGSAKFilter(tw, "M", 1);
				newParagraph = true;
			}
			if (mysteryTable.Missing > 0) {
				if (newParagraph) { tw.WriteLine(" OR "); }
				mysteryTable.WriteGSAKFilter(tw, "U", 1);
			}
			tw.Flush();
			tw.Close();
		}
	}



	/// <summary>
	/// Lets the user choose a GPX file and runs the statistics on it; cancelling the dialog runs
	/// nothing.
	/// </summary>
	public class Statistic813UI {
		public void Run() {
			// let the user select the input file
			System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
			ofd.CheckFileExists = true;
			ofd.Filter = "GPX Dateien (*.gpx)|*.gpx|Alle Dateien (*.*)|*.*";
			if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				Statistic813 stat = new Statistic813();
				stat.InputFile = ofd.FileName;
				stat.Run();
			}
			ofd.Dispose();

		}
	}
}
