/*
 * Draws a timer value as seven-segment style glyphs made of filled polygons. The display shows
 * either elapsed or remaining time, chosen through a context menu or DisplayMode. Every redraw
 * first copies the background bitmap bitmapBGD into the off-screen bitmap, then draws text into
 * that bitmap through DrawString and Fill, then copies the result to the target Graphics. SetValue
 * stores the value and redraws on the UI thread, marshalling through Invoke when called from
 * another thread. TotalTime must be set for remaining-time mode to count down from it. The
 * background follows BackColor until SetBackGroundImage is called; after that, color changes leave
 * it alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviNor.GUI {
    public class SevenSegment : UserControl {
        /// <summary>
        /// Indexed [digit, polygon]: for each column that holds 1 in the digit's row, Number fills
        /// polygon apt[column].
        /// </summary>
        private static byte[,] bySegment = {        // [10,7]
            { 1, 1, 1, 0, 1, 1, 1 }, // 0
            { 0, 0, 1, 0, 0, 1, 0 }, // 1
            { 1, 0, 1, 1, 1, 0, 1 }, // 2
            { 1, 0, 1, 1, 0, 1, 1 }, // 3
            { 0, 1, 1, 1, 0, 1, 0 }, // 4
            { 1, 1, 0, 1, 0, 1, 1 }, // 5
            { 1, 1, 0, 1, 1, 1, 1 }, // 6
            { 1, 0, 1, 0, 0, 1, 0 }, // 7
            { 1, 1, 1, 1, 1, 1, 1 }, // 8
            { 1, 1, 1, 1, 0, 1, 1 }  // 9
        };
        /// <summary>
        /// Seven glyph polygons inside a 16-pixel-wide, 24-pixel-high cell, in the same order as
        /// the columns of bySegment. Fill offsets them by the drawing position.
        /// </summary>
        readonly Point[][] apt = new Point[7][];
        SolidBrush foreColorBrush;
        /// <summary>
        /// Mode 0 shows elapsed time, 1 shows remaining time and 4 shows the raw number; any other
        /// value redraws only the background.
        /// </summary>
        private int mode;
        private bool bPopup;
        /// <summary>
        /// setvalue is redrawn on every refresh, and mode 1 subtracts it from totaltime;
        /// totalposition is only stored.
        /// </summary>
        private long setvalue, totaltime, totalposition;
        private Bitmap bitmap;
        private Bitmap bitmapBGD;
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem elapsedTimeDisplayToolStripMenuItem;
        private ToolStripMenuItem remainingTimeDisplayToolStripMenuItem;
        /// <summary>
        /// Set by SetBackGroundImage so that BackColorChanged stops refilling bitmapBGD with a
        /// plain color.
        /// </summary>
        private bool bBackgroundImageSet = false;

        /***********************************************************************/
        public SevenSegment() {
            InitializeComponent();
            bPopup = false;
            mode = 0;
            foreColorBrush = new SolidBrush(ForeColor);
            // Both bitmaps take the control's size right after InitializeComponent, and this class
            // never resizes them, so glyphs beyond that area are clipped.
            bitmap = new Bitmap(Size.Width, Size.Height);


                                           // 1          2
                                           // 0123456789012345
            apt[0] = new Point[4] { new Point( 1, 0), new Point(13, 0), new Point(10, 3), new Point( 4, 3) };
            apt[1] = new Point[4] { new Point( 0, 1), new Point( 3, 4), new Point( 3, 8), new Point( 0,11) };
            apt[2] = new Point[4] { new Point(11, 4), new Point(14, 1), new Point(14,11), new Point(11, 8) };
            apt[3] = new Point[8] { new Point( 3,10), new Point(11,10), new Point(12,11), new Point(12,12),
                                    new Point(11,13), new Point( 3,13), new Point( 2,12), new Point( 2,11) };
            apt[4] = new Point[4] { new Point( 0,12), new Point( 3,15), new Point( 3,19), new Point( 0,22) };
            apt[5] = new Point[4] { new Point(11,15), new Point(14,12), new Point(14,22), new Point(11,19) };
            apt[6] = new Point[4] { new Point( 4,20), new Point(10,20), new Point(13,23), new Point( 1,23) };

            Graphics grfx, grfxBGD;

            // 初始化 背景 位图
            bitmapBGD = new Bitmap(Size.Width, Size.Height);
            // Fills the background with BackColor and copies it into the drawing bitmap, so the
            // first paint shows a plain backdrop.
            grfx = Graphics.FromImage(bitmap);
            grfxBGD = Graphics.FromImage(bitmapBGD);
            var rectangle = new Rectangle(0, 0, bitmapBGD.Width, bitmapBGD.Height);
            var mBrush = new SolidBrush(BackColor);
            grfxBGD.FillRectangle(mBrush, rectangle);
            mBrush.Dispose();
            grfx.DrawImage(bitmapBGD, 0, 0, bitmapBGD.Width, bitmapBGD.Height);
            grfx.Dispose();
            grfxBGD.Dispose();

            // Mode 0 is the starting state, so its menu item starts checked.
            elapsedTimeDisplayToolStripMenuItem.Checked = true;
            ContextMenuStrip=contextMenuStrip1;

        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                if (foreColorBrush != null) {
                    foreColorBrush.Dispose();
                }
                if (bitmap != null) {
                    bitmap.Dispose();
                }
                if (bitmapBGD != null) {
                    bitmapBGD.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /***********************************************************************/
        private void SevenSegment_MouseDown(object sender, MouseEventArgs e) {
            if (!bPopup) {
                // Opens the menu at the cursor, converted to client coordinates, for any mouse
                // button, as long as bPopup is false.
                ContextMenuStrip.Show(this, PointToClient(MousePosition));
            }
        }
        private void SevenSegment_MouseLeave(object sender, EventArgs e) {
            bPopup = false;
        }
        /***********************************************************************/
        void DrawSevenSegment(Graphics grfx, long val) {
            // Serialises redraws on the shared bitmap. DisplayMode already holds this lock when it
            // calls in, which works because the lock is reentrant on the same thread.
            lock (this) {
                Graphics grfx1 = Graphics.FromImage(bitmap);
                // Copying the background first erases the glyphs of the previous value.
                grfx1.DrawImage(bitmapBGD, 0, 0, bitmapBGD.Width, bitmapBGD.Height);
                switch (mode) {
                    // Example: 36,610,000,000 / 1000 / 10000 = 3661, formatted as "+01:01:01"
                    // (3661/3600 = 1, 61 % 60 = 1, 3661 % 60 = 1). Hours do not wrap, so 100 hours
                    // prints three digits.
                    case 0: val = val / 1000 / 10000;
                        DrawString(string.Format("+{0:00}:{1:00}:{2:00}", (val / (60 * 60)), (val / 60) % 60, val % 60), foreColorBrush, 0, 0);
                        break;
                    // Remaining time uses the same divisor as mode 0 and is clamped to zero once
                    // the value exceeds totaltime.
                    case 1: val = (totaltime - val) / 1000 / 10000;
                        if (val < 0) {
                            val = 0;
                        }
                        // Uses a fixed coral brush, so ForeColor does not affect this mode.
                        DrawString(string.Format("r{0:00}:{1:00}:{2:00}", (val / (60 * 60)), (val / 60) % 60, val % 60), Brushes.Coral, 0, 0);
                        break;
                    case 2: break;
                    case 3: break;
                    case 4: DrawString(val.ToString(), Brushes.YellowGreen, 0, 0);
                        break;
                    case 5: break;
                    case 6: break;
                }
                // The finished off-screen image reaches the target in one copy.
                grfx.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
                grfx1.Dispose();
            }
        }
        /***********************************************************************/
        public SizeF MeasureString(string str, Font font) {
            // Sums a fixed advance for each character and uses a constant height of 24; characters
            // not listed add nothing. Example: "+01:01:01" gives 6 + 6×16 + 2×4 = 110 by 24.
            var size = new SizeF(0, 24);
            for (int i = 0; i < str.Length; i++) {
                if (char.IsDigit(str[i])) {
                    size.Width += 16;
                } else if (str[i] == ' ') {
                    size.Width += 16;
                } else if (str[i] == ':') {
                    size.Width += 4;
                } else if (str[i] == '.') {
                    size.Width += 6;
                } else if (str[i] == '-') {
                    size.Width += 16;
                } else if (str[i] == '+') {
                    size.Width += 6;
                } else if (str[i] == 'r') {
                    size.Width += 6;
                }
            }
            return size;
        }
        /***********************************************************************/
        public void DrawString(string str, Brush brush, float x, float y) {
            // Works left to right, with each glyph helper returning the next x. Characters other
            // than digits, space, colon, dot and minus are skipped without moving x.
            for (var i = 0; i < str.Length; i++) {
                if (char.IsDigit(str[i])) {
                    // Subtracting '0' turns the digit character into its row of bySegment.
                    x = Number(str[i] - '0', brush, x, y);
                } else if (str[i] == ' ') {
                    x += 16;
                } else if (str[i] == ':') {
                    x = Colon(brush, x, y);
                } else if (str[i] == '.') {
                    x = Dot(brush, x, y);
                } else if (str[i] == '-') {
                    x = Minus(brush, x, y);
                }
            }
        }
        /***********************************************************************/
        float Number(int num, Brush brush, float x, float y) {
            for (int i = 0; i < apt.Length; i++) {
                if (bySegment[num, i] == 1) {
                    Fill(apt[i], brush, x, y);
                }
            }
            // Every digit advances a full 16-pixel cell, whichever segments it lit.
            var nextX = x + 16;
            return nextX;
        }
        /***********************************************************************/
        float Colon(Brush brush, float x, float y) {
            // This local apt hides the field. Two small blocks at heights 5–8 and 15–18 form the
            // colon, which advances only 4.
            var apt = new Point[2][];
            apt[0] = new[] { new Point(0, 5), new Point(2, 5), new Point(2, 8), new Point(0, 8) };
            apt[1] = new[] { new Point(0, 15), new Point(2, 15), new Point(2, 18), new Point(0, 18) };
            for (var i = 0; i < apt.Length; i++) {
                Fill(apt[i], brush, x, y);
            }
            var nextX = x + 4;
            return nextX;
        }
        /***********************************************************************/
        float Dot(Brush brush, float x, float y) {
            var apt = new Point[1][];
            // A block on the bottom rows, y 20–23, advancing 6.
            apt[0] = new[] { new Point(0, 20), new Point(4, 20), new Point(4, 23), new Point(0, 23) };
            for (var i = 0; i < apt.Length; i++) {
                Fill(apt[i], brush, x, y);
            }
            var nextX = x + 6;
            return nextX;
        }
        /***********************************************************************/
        float Minus(Brush brush, float x, float y) {
            var apt = new Point[1][];
            // A horizontal bar at y 11–13 centred in a full 16-pixel cell.
            apt[0] = new[] { new Point(3, 11), new Point(11, 11), new Point(11, 13), new Point(3, 13) };
            for (var i = 0; i < apt.Length; i++) {
                Fill(apt[i], brush, x, y);
            }
            return x + 16;
        }
        /***********************************************************************/
        float Remain(Brush brush, float x, float y) {
            var apt = new Point[1][];
            // A short bar at y 11–13, advancing 6.
            apt[0] = new[] { new Point(0, 11), new Point(4, 11), new Point(4, 13), new Point(0, 13) };
            for (var i = 0; i < apt.Length; i++) {
                Fill(apt[i], brush, x, y);
            }
            return x + 6;
        }
        /***********************************************************************/
        void Fill(Point[] apt, Brush brush, float x, float y) {
            // Each polygon opens its own Graphics on bitmap, offsets the template points by (x,
            // y), fills them and disposes the Graphics. Nothing reaches the screen until
            // DrawSevenSegment copies bitmap out.
            var grfx = Graphics.FromImage(bitmap);
            var apts = new PointF[apt.Length];
            for (var i = 0; i < apt.Length; i++) {
                apts[i].X = x + apt[i].X;
                apts[i].Y = y + apt[i].Y;
            }
            grfx.FillPolygon(brush, apts);
            grfx.Dispose();
        }
        /***********************************************************************/
        private void InitializeComponent() {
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
            // SevenSegment
            // 
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "SevenSegment";
            this.MouseLeave += new System.EventHandler(this.SevenSegment_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SevenSegment_Paint);
            this.BackColorChanged += new System.EventHandler(this.SevenSegment_BackColorChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SevenSegment_MouseDown);
            this.ForeColorChanged += new System.EventHandler(this.SevenSegment_ForeColorChanged);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public int DisplayMode {
            get {
                return mode;
            }
            set {
                // Keeps the two menu checks in step with the mode and redraws at once through
                // CreateGraphics, without waiting for Paint.
                mode = value;
                elapsedTimeDisplayToolStripMenuItem.Checked = mode == 0;
                remainingTimeDisplayToolStripMenuItem.Checked = mode == 1;
                lock (this) {
                    var grfx = CreateGraphics();
                    DrawSevenSegment(grfx, setvalue);
                    grfx.Dispose();
                }
            }
        }

        public long SetValue {
            get {
                return setvalue;
            }
            set {
                setvalue = value;
                // Redraws immediately. On a non-UI thread, ThreadSafeMethod re-enters itself
                // through Invoke, which waits until the UI thread has finished drawing.
                ThreadSafeMethod(this, EventArgs.Empty);
            }
        }
        void ThreadSafeMethod(object sender, EventArgs e) {
            if (InvokeRequired) {
                // Executed on a worker thread
                Invoke(new EventCallback(ThreadSafeMethod), new object[] { sender, e });
            } else {
                // Executed on the main thread
                var grfx = CreateGraphics();
                DrawSevenSegment(grfx, setvalue);
                grfx.Dispose();
            }
        }

        public long TotalTime {
            get {
                return totaltime;
            }
            set {
                // Only stored here; it takes effect at the next redraw in mode 1.
                totaltime = value;
            }
        }
        public long TotalPosition {
            get {
                return totalposition;
            }
            set {
                totalposition = value;
            }
        }
        private void elapsedTimeDisplayToolStripMenuItem_Click(object sender, EventArgs e) {
            // Both items have CheckOnClick, so clearing the other one and checking this one again
            // keeps a single check mark.
            remainingTimeDisplayToolStripMenuItem.Checked = false;
            elapsedTimeDisplayToolStripMenuItem.Checked = true;
            // Clears bPopup so the next mouse press can open the menu again.
            bPopup = false;
            // Assigns the field directly, because the menu checks were already set above, and then
            // redraws at once.
            mode = 0;
            var grfx = CreateGraphics();
            DrawSevenSegment(grfx, setvalue);
            grfx.Dispose();
        }
        private void remainingTimeDisplayToolStripMenuItem_Click(object sender, EventArgs e) {
            // Mirrors the elapsed handler so that only the remaining-time item stays checked.
            elapsedTimeDisplayToolStripMenuItem.Checked = false;
            remainingTimeDisplayToolStripMenuItem.Checked = true;
            bPopup = false;
            mode = 1;
            var grfx = CreateGraphics();
            DrawSevenSegment(grfx, setvalue);
            grfx.Dispose();
        }

        private void SevenSegment_Paint(object sender, PaintEventArgs e) {
            // Paint uses the same path, so any invalidation repaints the current value with the
            // current mode.
            DrawSevenSegment(e.Graphics, setvalue);
        }

        /// <summary>
        /// Copies the area of bitmapBack that starts at this control's Location, the size of
        /// bitmapBGD, into the background bitmap. Nothing is redrawn here; the new backdrop appears
        /// on the next redraw.
        /// </summary>
        public void SetBackGroundImage(Bitmap bitmapBack) {
            // Make a destination rectangle the same size as the original image.
            var rectangle = new Rectangle(0, 0, bitmapBGD.Width, bitmapBGD.Height);

            // Make a Graphics object on the original image.
            var gr = Graphics.FromImage(bitmapBGD);

            // Redraw the image on the appropriately scaled rectangle.
            
            gr.DrawImage(bitmapBack, rectangle, Location.X, Location.Y, bitmapBGD.Width, bitmapBGD.Height, GraphicsUnit.Pixel);

            gr.Dispose();
            bBackgroundImageSet = true;
        }

        private void SevenSegment_BackColorChanged(object sender, EventArgs e) {
            // Once an image has been copied in, BackColor changes are ignored so they do not paint
            // over it.
            if (bBackgroundImageSet) {
                return;
            }
            // 初始化 背景 位图
            var grfx = Graphics.FromImage(bitmap);
            var grfxBGD = Graphics.FromImage(bitmapBGD);
            var rectangle = new Rectangle(0, 0, bitmapBGD.Width, bitmapBGD.Height);
            var mBrush = new SolidBrush(BackColor);
            grfxBGD.FillRectangle(mBrush, rectangle);
            mBrush.Dispose();
            grfx.DrawImage(bitmapBGD, 0, 0, bitmapBGD.Width, bitmapBGD.Height);
            grfx.Dispose();
            grfxBGD.Dispose();
        }

        private void SevenSegment_ForeColorChanged(object sender, EventArgs e) {
            // Replaces the cached brush that mode 0 draws with, disposing the old one first; the
            // next redraw uses the new color.
            if (foreColorBrush != null) {
                foreColorBrush.Dispose();
            }
            foreColorBrush = new SolidBrush(ForeColor);
        }
    }
}
