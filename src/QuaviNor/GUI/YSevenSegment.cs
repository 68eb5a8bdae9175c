/*
 * Draws a number as seven-segment style digits on a user control: elapsed time, time remaining
 * before TotalTime, or the raw value. Every redraw goes through DrawSevenSegment. It copies the
 * background bitmap over the work bitmap, lays out the text with DrawString, whose per-character
 * helpers fill offset polygons through Fill, and then copies the work bitmap to the target
 * Graphics. The background is a BackColor fill until a slice of the parent form's background image
 * replaces it; after that, BackColor changes leave it alone. Setting SetValue or DisplayMode, or
 * picking a context menu item, redraws at once rather than waiting for Paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviNor.GUI
{
	public class YSevenSegment : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Brush for elapsed-time digits; rebuilt whenever ForeColor changes.
        /// </summary>
        private SolidBrush foreColorBrush;
        /// <summary>
        /// 0 shows elapsed time, 1 remaining time and 4 the raw value; any other value draws only
        /// the background.
        /// </summary>
        private int mode;
        /// <summary>
        /// Blocks the mouse-down popup while true; the menu handlers and MouseLeave reset it to
        /// false.
        /// </summary>
        private bool bPopup;
        /// <summary>
        /// Last value given to SetValue; Paint and every redraw format this value.
        /// </summary>
        private long setvalue;
        private long totaltime;
        private long totalposition;
        /// <summary>
        /// Work surface holding background plus glyphs, copied to the screen as a whole; sized from
        /// the control's size at construction.
        /// </summary>
        private Bitmap bitmap;
        /// <summary>
        /// Background alone, copied over bitmap before each draw so the previous digits are erased.
        /// </summary>
        private Bitmap bitmapBGD;
        /// <summary>
        /// Once true, BackColor changes no longer repaint bitmapBGD, so the copied image stays.
        /// </summary>
        private bool bBackgroundImageSet;
        private ContextMenuStrip contextMenuStrip1;
        private System.ComponentModel.IContainer components;
        private ToolStripMenuItem elapsedTimeDisplayToolStripMenuItem;
        private ToolStripMenuItem remainingTimeDisplayToolStripMenuItem;
        /// <summary>
        /// Seven segment polygons in cell coordinates, 0 to 14 across and 0 to 23 down; column i of
        /// bySegment selects apt[i].
        /// </summary>
        private readonly Point[][] apt = new Point[7][];

		/// <summary>
		/// InitializeComponent must run first, because it creates the menu items checked below and
		/// sets the colors that the brush and the background fill read. Both bitmaps take the size
		/// the control has at this point.
		/// </summary>
		public YSevenSegment()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
            this.bPopup = false;
            this.mode = 0;
            this.foreColorBrush = new SolidBrush(this.ForeColor);
            this.bitmap = new Bitmap(this.Size.Width, this.Size.Height);
            this.bitmapBGD = new Bitmap(this.Size.Width, this.Size.Height);

            Graphics grfx = Graphics.FromImage(this.bitmap);
            Graphics grfx2 = Graphics.FromImage(this.bitmapBGD);
            Rectangle rect = new Rectangle(0, 0, this.bitmapBGD.Width, this.bitmapBGD.Height);

            // Fills the background with BackColor and copies it into the work bitmap, the same
            // steps the BackColorChanged handler takes.
            SolidBrush brush = new SolidBrush( this.BackColor );
            grfx2.FillRectangle(brush, rect);
            brush.Dispose();
            grfx.DrawImage(this.bitmapBGD, 0, 0, this.bitmapBGD.Width, this.bitmapBGD.Height);

			this.apt[0] = new Point[] { new Point(1, 0), new Point(13, 0), new Point(10, 3), new Point(4, 3) };
			this.apt[1] = new Point[] { new Point(0, 1), new Point(3, 4), new Point(3, 8), new Point(0, 11) };
			this.apt[2] = new Point[] { new Point(11, 4), new Point(14, 1), new Point(14, 11), new Point(11, 8) };
			this.apt[3] = new Point[] { new Point(3, 10), new Point(11, 10), new Point(12, 11), new Point(12, 12), new Point(11, 13), new Point(3, 13), new Point(2, 12), new Point(2, 11) };
			this.apt[4] = new Point[] { new Point(0, 12), new Point(3, 15), new Point(3, 19), new Point(0, 22) };
			this.apt[5] = new Point[] { new Point(11, 15), new Point(14, 12), new Point(14, 22), new Point(11, 19) };
			this.apt[6] = new Point[] { new Point(4, 20), new Point(10, 20), new Point(13, 23), new Point(1, 23) };
			grfx.Dispose();
            grfx2.Dispose();

            // Mode starts at 0, so the elapsed item starts checked to match.
            this.elapsedTimeDisplayToolStripMenuItem.Checked = true;
            this.ContextMenuStrip = contextMenuStrip1;
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // components owns contextMenuStrip1, which was created with it in InitializeComponent.
            if( disposing )
            {
                if(this.components != null)
                    this.components.Dispose();
                if(this.foreColorBrush != null)
                    this.foreColorBrush.Dispose();
                if(this.bitmap != null)
                { 
                    this.bitmap.Dispose();
                }
                if(this.bitmapBGD != null)
                {
                    this.bitmapBGD.Dispose();
                }
            }
            base.Dispose( disposing );
		}

        /// <summary>
        /// Any mouse button opens the menu while bPopup is false. MousePosition is in screen
        /// coordinates, so it is converted to client coordinates for Show(this, point).
        /// </summary>
        private void SevenSegment_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(!this.bPopup)
            { 
                Point pt = Control.MousePosition;  //マウスカーソル座標取得

                this.ContextMenuStrip.Show( this, this.PointToClient(pt) );
            }
        }
        private void SevenSegment_MouseLeave(object sender, System.EventArgs e)
        {
            this.bPopup = false;
        }

        /// <summary>
        /// Holds the lock on the control for the whole compose, so redraws from the setters, menu
        /// handlers and Paint take turns on the shared bitmap. The setters already hold the lock
        /// when they call this, which works because Monitor locks are reentrant.
        /// </summary>
        private void DrawSevenSegment(System.Drawing.Graphics grfx, long val)
        {
            lock(this)
            {
                Graphics sevenseg = Graphics.FromImage(this.bitmap);

                // Background goes down first, so the previous digits are covered before new ones
                // are filled.
                sevenseg.DrawImage(this.bitmapBGD, 0, 0, this.bitmapBGD.Width, this.bitmapBGD.Height);
                switch (this.mode) 
                {
                    case 0:
                        // Dividing by 10,000,000 gives whole seconds. For example, 36,610,000,000
                        // becomes 3661, drawn as 01:01:01, since 3661/3600 = 1, 61 % 60 = 1 and
                        // 3661 % 60 = 1.
                        val /= 1000 * 10000;
                        DrawString( String.Format( "+{0:00}:{1:00}:{2:00}", val / 3600, (val / 60) % 60, val % 60 ), this.foreColorBrush, 0, 0 );
                        break;
                    case 1:
                        // Remaining seconds, clamped so that a value past TotalTime shows
                        // 00:00:00. TotalTime 600,000,000 with value 0 gives 60, drawn as 00:01:00
                        // in coral.
                        val = (totaltime-val) / 1000 / 10000;
                        if(val<0) { val = 0; }
                        DrawString( String.Format( "r{0:00}:{1:00}:{2:00}", val / 3600, (val / 60) % 60, val % 60 ), Brushes.Coral, 0, 0 );
                        break;
                    case 4:
                        // Raw value without scaling; a negative value draws its minus sign as a
                        // full-width bar.
                        DrawString( val.ToString(), Brushes.YellowGreen, 0, 0 );
                        break;
                }

                // The finished bitmap is copied to the target in one call.
                grfx.DrawImage(this.bitmap, 0, 0, this.bitmap.Width, this.bitmap.Height);
                sevenseg.Dispose();
            }
        }
        /// <summary>
        /// Adds the same advances DrawString uses for digits, space, colon, dot and minus, plus 6
        /// each for + and r, at a fixed height of 24; other characters add nothing. "+00:00:00"
        /// measures 6 + 6×16 + 2×4 = 110 by 24.
        /// </summary>
        public SizeF MeasureString(string str, Font font)
        {
        	SizeF sz = new SizeF(0, 24);
            for (int i = 0; i < str.Length; i++) 
            {
                if (char.IsDigit(str[i])) 
                    sz.Width += 16;
                else if( str[i] == ' ' )
                    sz.Width += 16;
                else if( str[i] == ':' )
                    sz.Width += 4;
                else if( str[i] == '.' )
                    sz.Width += 6;
                else if( str[i] == '-' )
                    sz.Width += 16;
                else if( str[i] == '+' )
                    sz.Width += 6;
                else if( str[i] == 'r' ) 
                    sz.Width += 6;
            }
            return sz;
        }
        /// <summary>
        /// Each helper returns the x where the next character starts, so glyphs are laid out left
        /// to right from x at a fixed y. Characters without a branch, including the + and r
        /// prefixes, draw nothing and leave x unchanged.
        /// </summary>
        public void DrawString(string str, Brush brush, float x, float y)
        {
            for (int i = 0; i < str.Length; i++) 
            {
                if (char.IsDigit(str[i])) 
                    x = Number(str[i] - '0', brush, x, y);
                else if( str[i] == ' ' )
                    x += 16;
                else if( str[i] == ':' )
                    x = Colon(brush, x, y);
                else if( str[i] == '.' )
                    x = Dot(brush, x, y);
                else if( str[i] == '-' )
                    x = Minus(brush, x, y);
            }
        }

        /// <summary>
        /// One row per digit, indexed by the digit's value; column i is 1 when polygon apt[i] is
        /// filled for that digit.
        /// </summary>
        private static byte[,] bySegment = new byte[,]
		{
			{ 1, 1, 1, 0, 1, 1, 1 }, 
			{ 0, 0, 1, 0, 0, 1, 0 }, 
			{ 1, 0, 1, 1, 1, 0, 1 }, 
			{ 1, 0, 1, 1, 0, 1, 1 }, 
			{ 0, 1, 1, 1, 0, 1, 0 }, 
			{ 1, 1, 0, 1, 0, 1, 1 }, 
			{ 1, 1, 0, 1, 1, 1, 1 }, 
			{ 1, 0, 1, 0, 0, 1, 0 }, 
			{ 1, 1, 1, 1, 1, 1, 1 }, 
			{ 1, 1, 1, 1, 0, 1, 1 }
		};

        /// <summary>
        /// num must be 0 to 9 to index a row. The glyph reaches at most x+14, so the 16-pixel
        /// advance leaves a gap before the next character.
        /// </summary>
        private float Number(int num, Brush brush, float x, float y)
        {
            for (int i = 0; i < this.apt.Length; i++)
            {
			    if (bySegment[num, i] == 1) 
				    Fill(this.apt[i], brush, x, y);
            }
			return x + 16;
        }

        /// <summary>
        /// Two 2-by-3 boxes at the left of a 4-pixel cell, one above and one below the middle.
        /// </summary>
        private float Colon(Brush brush, float x, float y)
        {
            Point[][] dot = new Point[2][];
            dot[0] = new Point[] { new Point(0, 5), new Point(2, 5), new Point(2, 8), new Point(0, 8) };
            dot[1] = new Point[] { new Point(0, 15), new Point(2, 15), new Point(2, 18), new Point(0, 18) };
            for (int i = 0; i < dot.Length; i++) 
            {
				Fill(dot[i], brush, x, y);
            }
            return x + 4;
        }

        /// <summary>
        /// A box at the foot of the cell, on the same rows as the bottom segment.
        /// </summary>
        private float Dot(Brush brush, float x, float y)
        {
            Point[][] dot = new Point[1][];
            dot[0] = new Point[] { new Point(0, 20), new Point(4, 20), new Point(4, 23), new Point(0, 23) };
            for (int i = 0; i < dot.Length; i++) 
            {
				Fill(dot[i], brush, x, y);
            }
            return x + 6;
        }

        /// <summary>
        /// A bar across the middle rows that advances a full digit width, so negative numbers keep
        /// digit spacing.
        /// </summary>
        private float Minus(Brush brush, float x, float y)
        {
            Point[][] minuspt = new Point[1][];
            minuspt[0] = new Point[] { new Point(3, 11), new Point(11, 11), new Point(11, 13), new Point(3, 13) };
            for (int i = 0; i < minuspt.Length; i++) 
            {
				Fill(minuspt[i], brush, x, y);
            }
            return x + 16;
        }

        private float Remain(Brush brush, float x, float y)
        {
            Point[][] remain = new Point[1][];
            remain[0] = new Point[] { new Point(0, 11), new Point(4, 11), new Point(4, 13), new Point(0, 13) };
            for (int i = 0; i < remain.Length; i++) 
            {
				Fill(remain[i], brush, x, y);
            }
            return x + 6;
        }

        /// <summary>
        /// Shifts each cell point by (x, y) into a PointF and fills the polygon on the work bitmap.
        /// A Graphics is opened and disposed per polygon, so one digit can open up to seven of
        /// them.
        /// </summary>
        private void Fill(Point[] apt, Brush brush, float x, float y)
        {
            Graphics grfx = Graphics.FromImage(this.bitmap);
            PointF[] apts = new PointF[apt.Length];
	        for (int i = 0; i < apt.Length; i++) 
	        {
		        apts[i].X = x + apt[i].X;
		        apts[i].Y = y + apt[i].Y;
	        }
	        grfx.FillPolygon(brush, apts);
            grfx.Dispose();
        }
        #region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.elapsedTimeDisplayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remainingTimeDisplayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.elapsedTimeDisplayToolStripMenuItem,
            this.remainingTimeDisplayToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(186, 48);
            // 
            // elapsedTimeDisplayToolStripMenuItem
            // 
            this.elapsedTimeDisplayToolStripMenuItem.CheckOnClick = true;
            this.elapsedTimeDisplayToolStripMenuItem.Name = "elapsedTimeDisplayToolStripMenuItem";
            this.elapsedTimeDisplayToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.elapsedTimeDisplayToolStripMenuItem.Text = "Elapsed Time Display";
            this.elapsedTimeDisplayToolStripMenuItem.Click += new System.EventHandler(this.elapsedTimeDisplayToolStripMenuItem_Click);
            // 
            // remainingTimeDisplayToolStripMenuItem
            // 
            this.remainingTimeDisplayToolStripMenuItem.CheckOnClick = true;
            this.remainingTimeDisplayToolStripMenuItem.Name = "remainingTimeDisplayToolStripMenuItem";
            this.remainingTimeDisplayToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.remainingTimeDisplayToolStripMenuItem.Text = "Remaining Time Display";
            this.remainingTimeDisplayToolStripMenuItem.Click += new System.EventHandler(this.remainingTimeDisplayToolStripMenuItem_Click);
            // 
            // YSevenSegment
            // 
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "YSevenSegment";
            this.MouseLeave += new System.EventHandler(this.SevenSegment_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SevenSegment_Paint);
            this.BackColorChanged += new System.EventHandler(this.SevenSegment_BackColorChanged);
            this.ParentChanged += new System.EventHandler(this.SevenSegment_ParentChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SevenSegment_MouseDown);
            this.ForeColorChanged += new System.EventHandler(this.SevenSegment_ForeColorChanged);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Setting a mode other than 0 or 1 unchecks both menu items.
        /// </summary>
        public int DisplayMode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
                this.elapsedTimeDisplayToolStripMenuItem.Checked = this.mode == 0;
                this.remainingTimeDisplayToolStripMenuItem.Checked = this.mode == 1;
                // Redraws straight onto the control through CreateGraphics instead of waiting for
                // Paint.
                lock(this)
                {
                    Graphics grfx = this.CreateGraphics();
                    DrawSevenSegment(grfx, this.setvalue);
                    grfx.Dispose();
                }
            }
        }

        /// <summary>
        /// Each assignment redraws immediately, which is what updates a running display; no
        /// Invalidate is involved.
        /// </summary>
        public long SetValue
        {
            get
            {
                return this.setvalue;
            }
            set
            {
                this.setvalue = value;
                lock(this)
                {
                    Graphics grfx = this.CreateGraphics();
                    DrawSevenSegment(grfx, this.setvalue);
                    grfx.Dispose();
                }
            }
        }

        
        /// <summary>
        /// Read only by mode 1. Setting it does not redraw, so the new total shows on the next
        /// SetValue, mode change or Paint.
        /// </summary>
        public long TotalTime
        {
            get
            {
                return this.totaltime;
            }
            set
            {
                this.totaltime = value;
            }
        }

        public long TotalPosition
        {
            get
            {
                return this.totalposition;
            }
            set
            {
                this.totalposition = value;
            }
        }

        /// <summary>
        /// CheckOnClick toggles only the clicked item, so the other item is unchecked here by hand
        /// and the clicked one checked again.
        /// </summary>
        private void elapsedTimeDisplayToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.remainingTimeDisplayToolStripMenuItem.Checked = false;
            this.elapsedTimeDisplayToolStripMenuItem.Checked = true;
            this.bPopup = false;
            this.mode = 0;
            Graphics grfx = this.CreateGraphics();
            this.DrawSevenSegment(grfx, this.setvalue);
            grfx.Dispose();
        }

        /// <summary>
        /// Same steps as the elapsed handler, for mode 1.
        /// </summary>
        private void remainingTimeDisplayToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.elapsedTimeDisplayToolStripMenuItem.Checked = false;
            this.remainingTimeDisplayToolStripMenuItem.Checked = true;
            this.bPopup = false;
            this.mode = 1;
            Graphics grfx = this.CreateGraphics();
            this.DrawSevenSegment(grfx, this.setvalue);
            grfx.Dispose();
        }

        #region Packaging ...
		/// <summary>
		/// Repaints from the stored value onto the Graphics supplied by Paint.
		/// </summary>
		private void SevenSegment_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            DrawSevenSegment(e.Graphics, this.setvalue);
        }
        #endregion
        #region Packaging for Transparent Background
        /// <summary>
        /// Copies the part of image at this control's Location, the size of the background bitmap,
        /// so the digits appear drawn over the picture behind them. Location is relative to Parent,
        /// so the slice lines up when the control sits directly on the form whose image is passed.
        /// Nothing is redrawn until the next draw.
        /// </summary>
        public void SetBackGroundImage(System.Drawing.Image image)
        {
            Rectangle rectBGD = new Rectangle(0, 0, this.bitmapBGD.Width, this.bitmapBGD.Height);
            Graphics grfx = Graphics.FromImage(this.bitmapBGD);
            grfx.DrawImage(image, rectBGD, this.Location.X, this.Location.Y, this.bitmapBGD.Width, this.bitmapBGD.Height, GraphicsUnit.Pixel);
            grfx.Dispose();
            this.bBackgroundImageSet = true;
        }
        /// <summary>
        /// Refills both bitmaps with the new color but does not redraw; the next draw shows it.
        /// </summary>
        private void SevenSegment_BackColorChanged(object sender, System.EventArgs e)
        {
            if(this.bBackgroundImageSet == true)
                return;
            
            Graphics grfx = Graphics.FromImage(this.bitmap);
            Graphics grfx2 = Graphics.FromImage(this.bitmapBGD);
            Rectangle rect = new Rectangle(0 ,0, this.bitmapBGD.Width, this.bitmapBGD.Height);
            SolidBrush brush = new SolidBrush( this.BackColor );
            grfx2.FillRectangle(brush, rect);
            brush.Dispose();
            grfx.DrawImage(this.bitmapBGD, 0, 0, this.bitmapBGD.Width, this.bitmapBGD.Height);
            grfx.Dispose();
            grfx2.Dispose();
        }
        #endregion
        /// <summary>
        /// Only mode 0 draws with this brush; modes 1 and 4 use fixed colors.
        /// </summary>
        private void SevenSegment_ForeColorChanged(object sender, System.EventArgs e)
        {
            if(this.foreColorBrush != null)
                this.foreColorBrush.Dispose();
            this.foreColorBrush = new SolidBrush(this.ForeColor);		
        }

        /// <summary>
        /// ParentForm is null while the control is not on a form. With no form, or a form without a
        /// background image, the BackColor fill stays.
        /// </summary>
        private void SevenSegment_ParentChanged(object sender, System.EventArgs e)
        {
			System.Drawing.Image image = this.ParentForm != null ? this.ParentForm.BackgroundImage : null;
			if(image != null)
			{ 
				this.SetBackGroundImage(image); 
			}
        }
	}
}
