/*
 * Draws one square of the 10 by 10 game grid as a custom-painted control. The owner fixes Row and
 * Col in the constructor, then writes Contents (a Board color value) and IsNew and must trigger a
 * repaint itself, since setting these fields does not invalidate the control. OnPaint reads both
 * fields to draw the grid cross, a shadowed piece and a red ring around the newest piece. The pen
 * and brushes are reused across paints and released in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VierGewinnt 
{
	public class SquareControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Der Hintergrund für ein Brett-Feld
		/// </summary>
		public static readonly Color NormalBackColor = 
			Color.FromArgb(220, 193, 155, 0);
		public static readonly Color LatestMoveBackColor = 
			Color.FromArgb(220, 80, 80, 0);
		
		
		private int row;
		private int col;
		/// <summary>
		/// Holds Board.Black, Board.Empty or Board.White; OnPaint draws any non-empty value other
		/// than Black as a white piece.
		/// </summary>
		public int Contents;
		public bool IsNew = false;

		public int Row {
			get {
				return row;
			}
		}
		
		public int Col {
			get {
				return col;
			}
		}
		
		private Pen pen = new Pen(Color.Black);
		private SolidBrush brush = new SolidBrush(Color.Black);
		private SolidBrush shadowbrush = new SolidBrush(Color.Gray);
		public SquareControl(int row, int col)
		{
			InitializeComponent();
			
			this.Contents = Board.Empty;
			this.row = row;
			this.col = col;
			this.BackColor = Color.White;
			// ResizeRedraw repaints on every resize, and the double-buffered user painting, with
			// the background drawn in OnPaint, avoids flicker.
			ResizeRedraw = true;
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The shared pen and brushes are released only on an explicit dispose, not from a
				// finalizer.
				pen.Dispose();
				brush.Dispose();
				shadowbrush.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = SystemColors.Control;
			this.Name = "SquareControl";
			this.Size = new System.Drawing.Size(32, 32);
			this.Load += new System.EventHandler(this.SquareControl_Load);

		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			Color bg = SquareControl.NormalBackColor;
			
			e.Graphics.Clear(bg);

			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			Point left = new Point(0, this.Height/2);
			Point right = new Point(this.Width, this.Height/2);
			Point top = new Point(this.Width/2, 0);
			Point bottom = new Point(this.Width/2, this.Height);
			// The 1.5 factor on (193,155,0) gives (255,232,0): red 289.5 is clamped and green
			// 232.5 rounds to even.
			pen.Color = this.AdjustBrightness(bg, 1.5);
			pen.Width = 1;
			e.Graphics.DrawLine(pen, left, right);
			e.Graphics.DrawLine(pen, top, bottom);
			
			this.BackColor = Color.White;
			
			// Spielfigur zeichnen, falls auf dem Feld etwas steht
			if(this.Contents != Board.Empty) {
				// On the 32x32 default size, pieceWidth is 25, pieceX and pieceY are 3, and
				// shadowOffset is 2.
				int pieceWidth = (int)(this.Width * 0.8);
				int pieceX = (int)((this.Width - pieceWidth)/2.0);
				int shadowOffset = (int)(pieceWidth * 0.11);
				
				int pieceHeight = (int)(this.Height * 0.8);
				int pieceY = (int)((this.Height - pieceHeight)/2.0);

				e.Graphics.FillEllipse(this.shadowbrush, pieceX+shadowOffset, pieceY+shadowOffset, 
					pieceWidth, pieceWidth-pieceY+shadowOffset);

				if (Contents == Board.Black)
					this.brush.Color = Color.Black;
				else
					this.brush.Color = Color.White;

				e.Graphics.FillEllipse(this.brush, pieceX, pieceY, pieceWidth, pieceHeight);
				// Only the square of the latest move gets a 2 pixel red ring.
				if (IsNew) {
				  pen.Color = Color.Red;
				  pen.Width = 2;
				  e.Graphics.DrawEllipse(this.pen, pieceX, pieceY, pieceWidth, pieceHeight);
				}
			}
		}
		
		/// <summary>
		/// Scales each channel, clamps it to 0..255 and drops alpha, so the result is opaque.
		/// </summary>
		private Color AdjustBrightness(Color color, double m) {
			int r = (int)Math.Max(0, Math.Min(255, Math.Round(color.R * m)));
			int g = (int)Math.Max(0, Math.Min(255, Math.Round(color.G * m)));
			int b = (int)Math.Max(0, Math.Min(255, Math.Round(color.B * m)));
			return Color.FromArgb(r, g, b);
		}
		
		private void SquareControl_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
