/*
 * Draws one analysed segment on the map as a route whose line pieces are coloured by speed class,
 * and shows an HTML tooltip at the mouse cursor. AddPoint fills the route's points and a parallel
 * list of speed classes together, and OnRender draws the piece from point i-1 to point i in the
 * colour of class i. Hilighted only widens the line. TooltipText, when set and Shift is not held,
 * is rendered on every repaint.
 */
using System.Collections.Generic;
using System.Drawing;
using GMap.NET.WindowsForms;
using ch.taldevik.GPXLib;
using System.Windows.Forms;

using GMap.NET;
using System.Drawing.Drawing2D;




namespace Bravebex.Statistic {
	public class TrackGMapRoute : GMapRoute {
		
		protected BravebexForm bravebexForm;
		protected Legs legs;
		protected string tooltipText;
		protected readonly Brush tooltipBackground = new SolidBrush(Color.FromArgb(192, 240, 240, 0));
		protected Pen tooltipBorderPen = new Pen(Color.FromArgb(192, 250, 120, 0), 2.0f);
		/// <summary>
		/// One entry per point added through AddPoint, kept in step with Points, so index i belongs
		/// to point i.
		/// </summary>
		protected IList<Leg.SpeedClassEnum> speedClasses = new List<Leg.SpeedClassEnum>();
		protected bool hilighted;
		/// <summary>
		/// Height used to place the tooltip; it starts at 200 and is replaced by the height the
		/// last render produced.
		/// </summary>
		protected int tooltipHeight = 200;


		public TrackGMapRoute(BravebexForm bravebexForm, Legs legs, string name) : base(name) {
			this.bravebexForm = bravebexForm;
			this.legs = legs;
		}
		
		public void AddPoint(TrackPoint trackPoint, Leg.SpeedClassEnum speedClass) {
			// Adds the point and its class together. OnRender indexes the classes by point index,
			// so both lists must keep the same length.
			Points.Add(CoordinateHelper.ToPointLatLng(trackPoint));
			speedClasses.Add(speedClass);
		}

		public Legs Legs {
			get { return legs; }
		}


		public bool Hilighted {
			get { return hilighted; }
			set { hilighted = value; }
		}


		public override void OnRender(Graphics g)	{
			int strokeWidth;
	
			if (IsVisible) {
				if (LocalPoints.Count > 1) {
					// Highlighted routes are drawn 5 pixels wide, others 3.
					strokeWidth = hilighted ? 5 : 3;
	
					Pen pen = new Pen(Color.Black, 1.0f);
	
					
					GPoint pt = LocalPoints[0];
					
					
					for (int i = 1; i < LocalPoints.Count; i++) {
						GPoint pt1 = LocalPoints[i];
						// Classes not listed in the switch keep this semi-transparent orange.
						Pen pen2 = new Pen(Color.FromArgb(192, 250, 120, 0), strokeWidth);
						switch (speedClasses[i]) {
							case Leg.SpeedClassEnum.STANDING: { pen2.Color = Color.Black; break; }
							case Leg.SpeedClassEnum.FOOT: { pen2.Color = Color.Green; break; }
							case Leg.SpeedClassEnum.BICYCLE: { pen2.Color = Color.Blue; break; }
							case Leg.SpeedClassEnum.MOTOR: { pen2.Color = Color.Red; break; }
						}
						
						
						g.DrawLine(pen2, (float) pt.X, (float) pt.Y, (float) pt1.X, (float) pt1.Y);
						
						// Marks both ends of each piece with a black 1 by 1 rectangle.
						g.DrawRectangle(pen, (float) pt.X, (float) pt.Y, 1.0f, 1.0f);
						g.DrawRectangle(pen, (float) pt1.X, (float) pt1.Y, 1.0f, 1.0f);
						pen2.Dispose();
						pt = pt1;
					}
					pen.Dispose();
				}
				
				
				// draw tooltip	if not a shift-drag action			
				if (!string.IsNullOrEmpty(tooltipText) && (Control.ModifierKeys & Keys.Shift) != Keys.Shift) {
					Matrix origPos;
					
					// The cursor is converted into map control coordinates and then shifted by the
					// render offset, so the tooltip lands at the mouse in the drawing's
					// coordinates.
					Point cursorPosition = bravebexForm.gMapControl.PointToClient(Cursor.Position);
					int xpos = (int) (cursorPosition.X - bravebexForm.gMapControl.Core.renderOffset.X);
					int ypos = (int) (cursorPosition.Y - bravebexForm.gMapControl.Core.renderOffset.Y);
					
					int logicalWidth = 400;
					
					// Moves the drawing origin for a box 400 wide using the previous height; the
					// returned matrix is restored after rendering.
					origPos = GCTooltip.MoveGraphicsOrigin(g, xpos, ypos, logicalWidth, tooltipHeight);

					RectangleF tooltipRect = new RectangleF(0, 0, logicalWidth, tooltipHeight);
					tooltipRect = System.Drawing.Html.HtmlRenderer.Render(g, tooltipText, tooltipRect, false);
					// Stores the measured height for the next repaint, so the placement catches up
					// with a changed tooltip size one repaint later.
					tooltipHeight = (int) (tooltipRect.Height);
					g.Transform = origPos;
					origPos.Dispose();
				}				
			}
		}
		
		public string TooltipText {
			get { return tooltipText; }
			set { tooltipText = value; }
		}
	}
}
