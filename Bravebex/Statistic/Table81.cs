/*
 * Counts caches in a 10 by 10 grid whose rows are difficulty and columns are terrain, in half
 * steps from 1 to 5, with row and column 9 holding totals. WriteOutput renders the grid as an HTML
 * table and counts its zero cells into Missing as it goes. WriteGSAKFilter writes one lookup
 * clause for each empty cell of the inner 9 by 9 part.
 */
using System.Globalization;
using System.IO;
using System.Web.UI;
using ch.taldevik.GPXLib;

namespace Bravebex.Statistic {
	public class Table81
	{
		public Table81()
		{
		}

		/// <summary>
		/// Indices 0..8 are the half steps 1, 1.5 up to 5; index 9 is the row or column total, and
		/// [9,9] is the grand total.
		/// </summary>
		protected int[,] table = new int[10, 10];
		private int missing;

		public void Add(Waypoint wp) {
			// Maps 1..5 in half steps to 0..8, e.g. difficulty 2.5 gives 3 and terrain 5 gives 8.
			// Values between steps are truncated, so 2.3 gives 2.
			int diff = (int)((wp.Difficulty - 1.0) * 2.0);
			int terr = (int)((wp.Terrain - 1.0) * 2.0);
			table[diff, terr] += 1;
			// Each cache also adds to its row total, its column total and the grand total.
			table[diff, 9] += 1;
			table[9, terr] += 1;
			table[9, 9] += 1;
		}


		/// <summary>
		/// Zero until WriteOutput has run, and recounted by each WriteOutput call; the count
		/// includes empty total cells.
		/// </summary>
		public int Missing { get { return missing; } }

		public void WriteGSAKFilter(TextWriter tw, string cacheType, int anzahl) {
			int cellno = 0;
			// Only rows 0..8 and columns 0..8 are scanned, so the totals never become a clause.
			for (int q = 0; q < 9; q++) {
				for (int h = 0; h < 9; h++) {
					int count =  table[q, h];
					// Turns the index back into the rating, e.g. 3 gives 2.5.
					double diff = (q / 2.0) + 1.0;
					double terr = (h / 2.0) + 1.0;
					if (count == 0) {
						// Counts the clauses written, so OR goes only between clauses and never
						// before the first.
						if (cellno > 0) { tw.Write(" OR "); }
						// The invariant culture keeps a decimal point, e.g. 1.5 rather than a
						// comma. Each clause asks for at most anzahl caches of that rating pair
						// and type, ordered by Distance.
						tw.Write("Code IN (SELECT Code FROM caches WHERE Difficulty = " + diff.ToString(CultureInfo.InvariantCulture) + " AND Terrain = " + terr.ToString(CultureInfo.InvariantCulture) + " AND g_Contains(CacheType,'" + cacheType + "') ORDER BY Distance LIMIT " + anzahl + ") ");
					   	cellno++;
					}
					
	
				}
			}	
		
		}
		
		
		public void WriteOutput(System.Web.UI.HtmlTextWriter htmlTextWriter) {
			// Reset first, so a repeated call does not add to the previous count.
			missing = 0;
			htmlTextWriter.AddAttribute("class", "DTGrid");
			htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Table);
			htmlTextWriter.Write("<tr><th class=\"stats_cellheader\"></td><th class=\"stats_cellheader\">1</td><th class=\"stats_cellheader\">1.5</td><th class=\"stats_cellheader\">2</td><th class=\"stats_cellheader\">2.5</td><th class=\"stats_cellheader\">3</td><th class=\"stats_cellheader\">3.5</td><th class=\"stats_cellheader\">4</td><th class=\"stats_cellheader\">4.5</td><th class=\"stats_cellheader\">5</td></tr>");
			for (int q = 0; q < 10; q++) {
				htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
				htmlTextWriter.AddAttribute("class", "stats_cellmonth");
				htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Td);
				// Row 9 is the totals row and gets an empty label.
				if (q < 9) { htmlTextWriter.Write ((q / 2.0) + 1.0); }
				htmlTextWriter.RenderEndTag();
				for (int h = 0; h < 10; h++) {
					int count = table[q, h];
					// Cell class by count: 0, 1..9, 10..99, and 100 or more. Every zero cell,
					// total cells included, adds to Missing.
					if (count == 0) {
						missing += 1;
						htmlTextWriter.AddAttribute("class", "stats_cellzero");
					} else if (count < 10) {
						htmlTextWriter.AddAttribute("class", "stats_cell_couple");
					} else if (count < 100) {
						htmlTextWriter.AddAttribute("class", "stats_cell_many");
					} else {
						htmlTextWriter.AddAttribute("class", "stats_cell_lots");
					}
					htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Td);
					htmlTextWriter.Write(count);
					htmlTextWriter.RenderEndTag();
				}
				htmlTextWriter.RenderEndTag();
			}
			htmlTextWriter.RenderEndTag();
			htmlTextWriter.WriteLine("Fehlende: " + missing + "<br/>");
		}
	}
}
