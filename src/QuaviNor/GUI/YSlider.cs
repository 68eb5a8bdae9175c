/*
 * Draws a horizontal slider from bitmaps and maps a long value range onto the pixel position of a
 * thumb that the user can drag. Each constructor picks one of three drawing modes (progress strip
 * only, thumb only, or both). It copies its images into private bitmaps through YSetImages and
 * then sizes the control to the channel through YResize. DrawSlider composes background, channel,
 * progress and thumb into bitmapDraw and copies the result to the target, using ptThumb as the
 * thumb's left edge; Paint, dragging, the Position setter, setValue and the plus/minus clicks all
 * end in it. TranslatePosition and InverseTranslatePosition convert between value and pixels, and
 * a drag raises PositionGrabbed on press, PositionChanged on each move and PositionReleased on
 * release. When the control gets a parent that sits on a form with a background image, the section
 * of that image under the control is drawn over the plain BackColor fill.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviNor.GUI
{
    /// <summary>
    /// Holds the value in position and the thumb's left edge in ptThumb; dragging, the Position
    /// setter and the plus/minus clicks keep the two in step, while setValue moves only the thumb.
    /// </summary>
    public class YSlider : UserControl
    {
        #region Eventdeklarationen und Delegates

        /// <summary>
        /// Raised on a left press strictly inside the thumb, at the moment dragging begins.
        /// </summary>
        public event EventHandler PositionGrabbed;

        public event EventHandler PositionChanged;

        public event EventHandler PositionReleased;

        #endregion

        #region Attribute und Eigenschaften

        private long minimum;
        private long maximum;
        /// <summary>
        /// The Position setter and the plus/minus steps clamp this to minimum..maximum; changing
        /// Minimum or Maximum later neither re-clamps it nor redraws.
        /// </summary>
        private long position;
        private Bitmap bitmapBG;
        private Bitmap bitmapDraw;
        private Bitmap bitmapChannel;
        private Bitmap bitmapProgress;
        private Bitmap bitmapThumb;
        /// <summary>
        /// Every assignment uses 0 for Y, so only X carries the thumb place.
        /// </summary>
        private Point ptThumb;
        /// <summary>
        /// Offset from the thumb's left edge to the pointer at the last left press: negative left
        /// of the thumb, above thumbWidth right of it.
        /// </summary>
        private int MouseThumb;
        Size sizeThumb;
        private bool plusminus;

        /// <summary>
        /// Set from a press inside the thumb until the left button goes up; while set, writes to
        /// Position are ignored so they don't fight the drag.
        /// </summary>
        private bool bTracking;

        private Rectangle rectDraw;
        private Rectangle rectProgress;
        private Rectangle rectThumb;

        private int bgWidth;
        private int bgHeight;
        /// <summary>
        /// Stays 0 in the single-image mode, so the full client width is usable and a press can
        /// never satisfy 0 &lt; offset &lt; 0 to start a drag.
        /// </summary>
        private int thumbWidth;
        private int thumbPosition;
        /// <summary>
        /// Largest left edge the thumb can take, read only by setValue.
        /// </summary>
        private int thumbPositionMax;
        private long Max;
        private long Min;
        private long Value;
        /// <summary>
        /// 1, 2 or 3 depending on the constructor used; DrawSlider branches on it.
        /// </summary>
        private int ysliderType;

        private int height = 16;
        bool bUseParentLocationCompensation = true;

        #endregion

        /// <summary>
        /// Constructor for YSlider without Thumb image
        /// </summary>
        /// <param name="image"></param>
        public YSlider(Image image)
        {
        
            InitializeComponent();

            // Eventhandling setzen
            this.MouseUp += new MouseEventHandler(this.Slider_MouseUp);
            this.MouseMove += new MouseEventHandler(this.Slider_MouseMove);
            this.MouseDown += new MouseEventHandler(this.Slider_MouseDown);
            minimum = 0;
            maximum = 100;
            position = 0;
            plusminus = false;
            ptThumb = new Point(0, 0);
            ysliderType = 1;

            // Calculate ImageSize
            bgWidth = image.Width;
            // The single image holds two strips stacked vertically; YSetImages copies the upper
            // half to the progress bitmap and the lower half (from y = bgHeight) to the channel.
            bgHeight = image.Height / 2;
            thumbWidth = 0;
            thumbPosition = 0;
            thumbPositionMax = bgWidth; // because of no thumb image at all
            Max = long.MaxValue;
            Min = long.MinValue;
            Value = 0;

            // YSetImages must run first, because YResize fills bitmapBG and reads bitmapThumb,
            // which are created there.
            YSetImages(image);
            YResize();
        }



        /// <summary>
        /// Constructor for YSlider with two images; one for channel and one for thumb image
        /// </summary>
        /// <param name="imageChannel"></param>
        /// <param name="imageThumb"></param>
        public YSlider(Image imageChannel, Image imageThumb)
        {
            InitializeComponent();

            // Eventhandling setzen
            this.MouseUp += new MouseEventHandler(this.Slider_MouseUp);
            this.MouseMove += new MouseEventHandler(this.Slider_MouseMove);
            this.MouseDown += new MouseEventHandler(this.Slider_MouseDown);


            ysliderType = 2; // defines drawing behaviour in DrawSlider
            minimum = 0;
            maximum = 100;
            position = 0;
            plusminus = false;
            ptThumb = new Point(0, 0);

            // Calculate ImageSize
            bgWidth = imageChannel.Width;
            bgHeight = imageChannel.Height;
            thumbWidth = imageThumb.Width;
            thumbPosition = 0;
            // The thumb may travel until its right edge meets the channel end; e.g. a 200 px
            // channel and a 20 px thumb give 180.
            thumbPositionMax = bgWidth - thumbWidth;
            Max = long.MaxValue;
            Min = long.MinValue;
            Value = 0;

            YSetImages(imageChannel, imageThumb);
            YResize();
        }


        /// <summary>
        /// Constructor for YSlider with all images for chanel, progress and thumb
        /// </summary>
        /// <param name="imageChannel"></param>
        /// <param name="imageProgress"></param>
        /// <param name="imageThumb"></param>
        public YSlider(Image imageChannel, Image imageProgress, Image imageThumb)
        {
            InitializeComponent();

            // Eventhandling setzen
            this.MouseUp += new MouseEventHandler(this.Slider_MouseUp);
            this.MouseMove += new MouseEventHandler(this.Slider_MouseMove);
            this.MouseDown += new MouseEventHandler(this.Slider_MouseDown);

            ysliderType = 3; // defines drawing behaviour in DrawSlider
            minimum = 0;
            maximum = 100;
            position = 0;
            plusminus = false;
            ptThumb = new Point(0, 0);

            // Calculate ImageSize
            bgWidth = imageChannel.Width;
            bgHeight = imageChannel.Height;
            thumbWidth = imageThumb.Width;
            thumbPosition = 0;
            thumbPositionMax = bgWidth - thumbWidth;
            Max = long.MaxValue;
            Min = long.MinValue;
            Value = 0;

            YSetImages(imageChannel, imageProgress, imageThumb);
            YResize();
        }

        /// <summary>
        /// When on and the slider sits inside a container, SetBackGroundImage adds the container's
        /// location to this control's location when it picks the background section, so the copied
        /// section lines up with the form image.
        /// </summary>
        public void ParentLocationCompensation(bool b)
        {
            bUseParentLocationCompensation = b;
        }

        /// <summary>
        /// Each overload allocates fresh bitmaps from the bgWidth and bgHeight fixed by the
        /// constructor and copies pixels one to one, so an image of another size is cropped or
        /// leaves part empty, and the control is not resized.
        /// </summary>
        public void YSetImages(Image image)
        {
            // Reconstruct bitmaps
            bitmapBG = new Bitmap(bgWidth, bgHeight);
            bitmapDraw = new Bitmap(bgWidth, bgHeight);
            bitmapChannel = new Bitmap(bgWidth, bgHeight);
            bitmapProgress = new Bitmap(bgWidth, bgHeight);
            // No thumb is drawn in this mode; this blank 16-pixel bitmap only gives YResize a size
            // for rectThumb.
            bitmapThumb = new Bitmap(16, bgHeight);


            // Copy Source-Bitmap to channel and progress
            rectDraw = new Rectangle(0, 0, bgWidth, bgHeight);
            Graphics graph;
            graph = Graphics.FromImage(bitmapChannel);
            graph.DrawImage(image, rectDraw, 0, bgHeight, bgWidth, bgHeight, GraphicsUnit.Pixel);
            graph.Dispose();

            graph = Graphics.FromImage(bitmapProgress);
            graph.DrawImage(image, rectDraw, 0, 0, bgWidth, bgHeight, GraphicsUnit.Pixel);
            graph.Dispose();
        }

        public void YSetImages(Image imageChannel, Image imageThumb)
        {
            // Reconstruct bitmaps
            bitmapBG = new Bitmap(bgWidth, bgHeight);
            bitmapDraw = new Bitmap(bgWidth, bgHeight);
            bitmapChannel = new Bitmap(bgWidth, bgHeight);
            // bitmapProgress stays blank here because the type 2 branch of DrawSlider never draws
            // it.
            bitmapProgress = new Bitmap(bgWidth, bgHeight);
            bitmapThumb = new Bitmap(imageThumb.Width, imageThumb.Height);

            // Copy Source-Bitmap to channel and thumb
            rectDraw = new Rectangle(0, 0, bgWidth, bgHeight);
            Graphics graph;
            graph = Graphics.FromImage(bitmapChannel);
            graph.DrawImage(imageChannel, rectDraw, 0, 0, bgWidth, bgHeight, GraphicsUnit.Pixel);
            graph.Dispose();

            // Copy Thumb to thumb
            rectThumb = new Rectangle(0, 0, imageThumb.Width, imageThumb.Height);
            graph = Graphics.FromImage(bitmapThumb);
            graph.DrawImage(imageThumb, rectThumb, 0, 0, imageThumb.Width, imageThumb.Height, GraphicsUnit.Pixel);
            graph.Dispose();
        }

        public void YSetImages(Image imageChannel, Image imageProgress, Image imageThumb)
        {
            // Reconstruct bitmaps
            bitmapBG = new Bitmap(bgWidth, bgHeight);
            bitmapDraw = new Bitmap(bgWidth, bgHeight);
            bitmapChannel = new Bitmap(bgWidth, bgHeight);
            bitmapProgress = new Bitmap(bgWidth, bgHeight);
            bitmapThumb = new Bitmap(imageThumb.Width, imageThumb.Height);

            // Copy Source-Bitmap to channel and thumb
            rectDraw = new Rectangle(0, 0, bgWidth, bgHeight);
            rectThumb = new Rectangle(0, 0, imageThumb.Width, imageThumb.Height);
            Graphics graph;
            graph = Graphics.FromImage(bitmapChannel);
            graph.DrawImage(imageChannel, rectDraw, 0, 0, bgWidth, bgHeight, GraphicsUnit.Pixel);
            graph.Dispose();

            // progress set to imageProgress
            graph = Graphics.FromImage(bitmapProgress);
            graph.DrawImage(imageProgress, rectDraw, 0, 0, bgWidth, bgHeight, GraphicsUnit.Pixel);
            graph.Dispose();

            // Copy Thumb to thumb
            graph = Graphics.FromImage(bitmapThumb);
            graph.DrawImage(imageThumb, rectThumb, 0, 0, imageThumb.Width, imageThumb.Height, GraphicsUnit.Pixel);
            graph.Dispose();
        }

       

        /// <summary>
        /// Sizes the client area to the channel, resets bitmapBG to plain BackColor and draws a
        /// first frame; SetBackGroundImage writes bitmapBG later, so running this after it would
        /// drop the form background.
        /// </summary>
        private void YResize()
        {
            // Resize panel to size of background
            this.ClientSize = new Size(bgWidth, bgHeight);


            // neue Hintergrundgrafik erstellen
            Graphics g1;
            g1 = Graphics.FromImage(bitmapBG);
            SolidBrush myBrush = new SolidBrush(this.BackColor);

            g1.FillRectangle(myBrush, rectDraw);
            myBrush.Dispose();

            g1.Dispose();

            // Grafik neu zeichnen
            Graphics g;
            g = this.CreateGraphics();
            // rectThumb takes the thumb bitmap's size here; DrawSlider only changes its X
            // afterwards.
            sizeThumb = new Size(bitmapThumb.Width, bitmapThumb.Height);
            rectThumb = new Rectangle(ptThumb, sizeThumb);
            DrawSlider(g, ptThumb);

            g.Dispose();
        }

        

        // zuständig für das Schreiben auf das Control
        protected void DrawSlider(Graphics g, Point pt)
        {
            // All composition goes through the one shared bitmapDraw, so the lock keeps two
            // callers on this control from interleaving their drawing into it.
            lock (this)
            {
                Graphics gDraw;
                gDraw = Graphics.FromImage(bitmapDraw);


                // richtigen Hintergrund draufzeichnen
                gDraw.DrawImage(bitmapBG, 0, 0, bitmapBG.Width, bitmapBG.Height);
                gDraw.DrawImage(bitmapChannel, rectDraw, 0, 0, bitmapChannel.Width, bitmapChannel.Height, GraphicsUnit.Pixel);

                if (ysliderType == 3)
                {
                    // The progress strip runs from 0 to the thumb's left edge, the full bgHeight
                    // high.
                    rectProgress = new Rectangle(0, 0, pt.X, bgHeight);
                    gDraw.DrawImage(bitmapProgress, rectProgress, 0, 0, rectProgress.Width, rectProgress.Height, GraphicsUnit.Pixel);

                    // The thumb is drawn last, on top of channel and progress, starting where the
                    // progress strip ends.
                    rectThumb.X = pt.X;
                    gDraw.DrawImage(bitmapThumb, rectThumb, 0, 0, bitmapThumb.Width, bitmapThumb.Height, GraphicsUnit.Pixel);
                    gDraw.Dispose();
                }
                else if (ysliderType == 2)
                {
                    rectThumb.X = pt.X;
                    gDraw.DrawImage(bitmapThumb, rectThumb, 0, 0, bitmapThumb.Width, bitmapThumb.Height, GraphicsUnit.Pixel);
                    gDraw.Dispose();
                }
                else if (ysliderType == 1)
                {
                    // Without a thumb the value shows only as the strip width; e.g. pt.X 50
                    // reveals the leftmost 50 columns of the progress bitmap.
                    rectProgress = new Rectangle(0, 0, pt.X, bgHeight);
                    gDraw.DrawImage(bitmapProgress, rectProgress, 0, 0, rectProgress.Width, rectProgress.Height, GraphicsUnit.Pixel);
                    gDraw.Dispose();
                }

                // The finished frame reaches the target in one copy, so the target never shows a
                // half-composed slider.
                g.DrawImage(bitmapDraw, rectDraw, 0, 0, bitmapChannel.Width, bitmapChannel.Height, GraphicsUnit.Pixel);
            }
        }



        /// <summary>
        /// EventHandler für Mouse-Up-Ereignis auf dem Slider
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // im Drag-Modus war PositionReleased war
                if (this.bTracking)
                {
                    // Fires only if the press started a drag, so a plus/minus click or a press
                    // beside the thumb ends silently.
                    if (this.PositionReleased != null)
                        this.PositionReleased(this, new EventArgs());
                }

                this.bTracking = false;
            }
        }



        /// <summary>
        /// EventHandler für Mouse-Move-Event auf dem Slider
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.bTracking)
            {
                // Subtracting the grab offset keeps the pointer on the same spot of the thumb;
                // grabbed 5 px inside, a pointer at 105 puts the left edge at 100.
                ptThumb = new Point(e.X - MouseThumb, 0);

                if (ptThumb.X < 0)
                    ptThumb.X = 0;
                // Same limit as SetPosition: left edge from 0 to channel width minus thumb width.
                if (ptThumb.X > bitmapChannel.Width - thumbWidth)
                    ptThumb.X = bitmapChannel.Width - thumbWidth;

                // The value is rebuilt from pixels and so is truncated; see
                // InverseTranslatePosition for a worked case.
                position = InverseTranslatePosition(ptThumb.X);

                Graphics g = this.CreateGraphics();
                DrawSlider(g, ptThumb);
                g.Dispose();

                // PositionChanged comes only from dragging, not from the Position setter, setValue
                // or plus/minus clicks.
                if (this.PositionChanged != null)
                    this.PositionChanged(this, new EventArgs());
            }
        }

       
        private void Slider_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A press grabs the thumb only strictly inside it; with PlusMinus on, a press
                // right of the thumb steps up one unit and left of it steps down one, each
                // clamped, and a press exactly on either edge does nothing.
                this.MouseThumb = e.X - ptThumb.X;

                // Mauszeiger auf Slider?
                if (this.MouseThumb > 0 && this.MouseThumb < thumbWidth)
                {
                    // Slider bewegen an neue Position
                    this.bTracking = true;

                    // notify Anwendung
                    if (this.PositionGrabbed != null)
                        this.PositionGrabbed(this, new EventArgs());
                }
                // bei PlusMinus-Modus check, ob Plus/Minus-Button gedrückt
                else if (this.plusminus && MouseThumb > 0 && this.MouseThumb > this.thumbWidth)
                {
                    // Plus-Button gedrückt

                    // um einen Schritt weiter
                    if (++position > maximum)
                        position = maximum;

                    // A step is one value unit, so the thumb may not move visibly; with 0..1000
                    // over 180 px one click moves it about 0.18 px.
                    int pos = TranslatePosition(position);

                    // in Bitmap schreiben
                    this.SetPosition(pos);
                }
                else if (this.plusminus && MouseThumb < 0)
                {
                    // Minus-Button gedrückt

                    // um einen Schritt zurück
                    if (--position < minimum)
                        position = minimum;

                    int pos = TranslatePosition(position);

                    // in Bitmap schreiben
                    this.SetPosition(pos);
                }
            }
        }



        /// <summary>
        /// The five working bitmaps are released only on explicit disposal; when disposing is false
        /// only the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bitmapBG != null) bitmapBG.Dispose();
                if (bitmapProgress != null) bitmapProgress.Dispose();
                if (bitmapChannel != null) bitmapChannel.Dispose();
                if (bitmapThumb != null) bitmapThumb.Dispose();
                if (bitmapDraw != null) bitmapDraw.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// New bounds take effect on the next Position write, step or drag; the current thumb stays
        /// where it is.
        /// </summary>
        public Int64 Minimum
        {
            get { return this.minimum; }
            set { this.minimum = value; }
        }


        public Int64 Maximum
        {
            get { return this.maximum; }
            set { this.maximum = value; }
        }


        /// <summary>
        /// Writes are dropped during a drag; the value is clamped to maximum first and then
        /// minimum, so with minimum above maximum it ends at minimum.
        /// </summary>
        public Int64 Position
        {
            set 
            {
                // das nicht, wenn schon vom User geschoben wird
                if (this.bTracking == true)
                    return;

                this.position = value;

                if (this.position > this.maximum)
                    this.position = this.maximum;
                if (this.position < this.minimum)
                    this.position = this.minimum;

                int pos = TranslatePosition(position);

                SetPosition(pos);
            }
            get { return this.position; }
        }


        /// <summary>
        /// dbinc is value units per pixel of thumb travel; with 0..100, width 220 and thumb 20 it
        /// is 100 / 200 = 0.5, so value 50 maps to 100 px, and the int cast truncates fractions.
        /// </summary>
        private int TranslatePosition(Int64 pos)
        {
            Int64 range = this.maximum - this.minimum;
            double dbinc;
           
            // Faktor berechnen
            dbinc = (double)range / (double)(this.ClientSize.Width-thumbWidth);

            return (int)((pos - this.minimum) / dbinc);
        }


        /// <summary>
        /// Multiplies pixels by units per pixel, truncates toward zero and adds minimum; with 0.5
        /// units per pixel, pixel 101 gives 50, which translates back to pixel 100, so a round trip
        /// can lose a pixel.
        /// </summary>
        private long InverseTranslatePosition(int pos)
        {
            Int64 range = this.maximum - this.minimum;
            double dbinc;

            // Faktor berechnen
            dbinc = (double)range / (double)(this.ClientSize.Width - thumbWidth);

            return (long)(pos * dbinc) + minimum;
        }






        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // YSlider
            // 
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.Name = "YSlider";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.YSlider_Paint);
            this.ParentChanged += new System.EventHandler(this.YSlider_ParentChanged);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Uses a fixed 0..10000 scale independent of minimum and maximum and leaves position
        /// unchanged; e.g. thumbPositionMax 180 and value 5000 give a left edge of 90, only the
        /// upper end is capped, and any drawing exception is swallowed.
        /// </summary>
        public void setValue(long value)
        {
            Value = value;
            thumbPosition = (int)(value * thumbPositionMax / 10000);
            if (thumbPosition > thumbPositionMax)
                thumbPosition = thumbPositionMax;
            ptThumb = new Point(thumbPosition, 0);

            try
            {
                Graphics g = this.CreateGraphics();
                DrawSlider(g, ptThumb);
                g.Dispose();
            }
            catch { }
            
        }


        /// <summary>
        /// setzt den Slider auf manuelle Position und stellt diese dar
        /// </summary>
        /// <param name="pos"></param>
        private void SetPosition(int pos)
        {
            // check, ob im gültigen Bereich
            ptThumb = new Point(pos, 0);

            // Clamps to the range a thumb can occupy, 0 to channel width minus thumb width, which
            // also catches pixels from TranslatePosition outside it.
            if (ptThumb.X < 0)
                ptThumb.X = 0;
            if (ptThumb.X > bitmapChannel.Width - thumbWidth)
                ptThumb.X = bitmapChannel.Width - thumbWidth;

            // ptThumb is stored before drawing, so if drawing throws here, the next Paint still
            // shows the new place.
            try
            {
                Graphics g = this.CreateGraphics();
                DrawSlider(g, ptThumb);
                g.Dispose();
            }
            catch { }
        }


        /// <summary>
        /// When on, the areas left and right of the thumb act as one-step buttons in
        /// Slider_MouseDown.
        /// </summary>
        public bool PlusMinus
        {
            get { return this.plusminus; }
            set { this.plusminus = value; }
        }

        /// <summary>
        /// Redraws from ptThumb, so a repaint shows the latest place set by dragging, stepping,
        /// Position or setValue.
        /// </summary>
        private void YSlider_Paint(object sender, PaintEventArgs e)
        {
            DrawSlider(e.Graphics, ptThumb);
        }

       

        /// <summary>
        /// Copies the part of the form's background image that lies under this control into
        /// bitmapBG, so the slider blends into the form. Compensation mode reads the location of a
        /// parent that is not the form.
        /// </summary>
        public void SetBackGroundImage(Image image)
        {
    	    // Only bitmapBG changes here; nothing is redrawn, so the new background appears with
    	    // the next DrawSlider call.
    	    Graphics g = Graphics.FromImage(this.bitmapBG);

    	    // A form's own location is on the screen, not in its image, so only a container inside
    	    // the form is compensated for.
    	    if (bUseParentLocationCompensation && this.Parent != this.ParentForm)
                g.DrawImage(image, rectDraw, this.Location.X + this.Parent.Location.X, this.Location.Y + this.Parent.Location.Y, this.bitmapBG.Width, this.bitmapBG.Height, GraphicsUnit.Pixel);
    	    else	
                g.DrawImage(image, rectDraw, this.Location.X, this.Location.Y, this.bitmapBG.Width, this.bitmapBG.Height, GraphicsUnit.Pixel);
    	    g.Dispose();			
        }

        private void YSlider_ParentChanged(object sender, EventArgs e)
        {
            // The background is taken only if this control's parent already sits on a form when
            // the parent is set.
            if (ParentForm == null) return;

            // The form's image at this moment is copied; a later change of the form's
            // BackgroundImage is not picked up here.
            Image im = ParentForm.BackgroundImage;

            if (im != null) SetBackGroundImage(im);	
        }

    }


    public enum ValidationStep : int
    {
        Init = 0,
        Empty = 1,
        ContinueToValidation = 2,
        ConnectionError = 3,
        Approved = 4,
        Denied = 5,
    }
}
