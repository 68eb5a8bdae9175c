/*
 * Shows a level as a horizontal bar of 25 steps cut from a two-part image: the top half is the
 * empty channel and the bottom half is the lit bar. Level maps input from 0 to 32767 onto those
 * steps, on a log scale in Decibel mode or linearly otherwise, and stores the result in m_Level.
 * While TimerOn is true, a 50 ms timer redraws the bar and lowers m_Level by a step count that
 * grows each tick, so the bar falls faster the longer no new level raises it. DrawLevel composes
 * background, channel and lit part in a work bitmap; the background can be a slice of the parent
 * form's image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviNor.GUI
{
	public class YVUMeter : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Steps in a full bar; m_Level runs from 0 up to this.
        /// </summary>
        const int NumLevels = 25;
        private int bgWidth;
        private int bgHeight;
        private Bitmap bitmapBG;
        private Bitmap bitmapDraw;
        private Bitmap bitmapChannel;
        private Bitmap bitmapProgress;
        private Rectangle rectBG;
        private Rectangle rectDraw;
        /// <summary>
        /// Last linear-mode input; decibel mode does not update it.
        /// </summary>
        private long level;
        /// <summary>
        /// Current bar length in steps, lowered by the timer.
        /// </summary>
        private int m_Level;
        /// <summary>
        /// Steps taken off m_Level on the next tick. It rises by one each tick and is reset to 1
        /// when a level is set.
        /// </summary>
        private int droprate;
        private Timer timer;

        private bool bDecibel = true;
        /// <summary>
        /// Becomes log10(32768) in the constructor, so an input of 32767 maps to exactly NumLevels
        /// in decibel mode.
        /// </summary>
        private double MaxConstant = 1;

	    private bool bUseParentLocationCompensation = true;

        /// <summary>
        /// The control takes the image's width and half its height, because YSetImages reads the
        /// two halves. The timer starts disabled; TimerOn turns the decay on.
        /// </summary>
        public YVUMeter(Image image)
        {
            InitializeComponent();
            this.MaxConstant = Math.Log10(32768);
            this.bgWidth = image.Width;
            this.bgHeight = image.Height / 2;

            this.Size = new Size(bgWidth, bgHeight);

            timer = new Timer();
            timer.Tick += new EventHandler( TimerOnTick );
            timer.Interval = 50;
            timer.Enabled = false;

            m_Level = 0;
            droprate = 1;

            YSetImages(image);
        }

        public void ParentLocationCompensation(bool b)
        {
            bUseParentLocationCompensation = b;
        }

        /// <summary>
        /// Sizes come from the constructor's image, so a later image is cut at those sizes.
        /// bitmapBG is replaced by a blank bitmap, so a background copied earlier must be set again
        /// with SetBackGroundImage.
        /// </summary>
        public void YSetImages(Image image)
        {
            // Old bitmaps are released first; on the first call they are all null.
            DisposeImages();
            bitmapBG = new Bitmap(bgWidth, bgHeight);
            bitmapDraw = new Bitmap(bgWidth, bgHeight);
            rectBG = new Rectangle(0, 0, bgWidth, bgHeight);

            bitmapChannel = new Bitmap(bgWidth, bgHeight);
            bitmapProgress = new Bitmap(bgWidth, bgHeight);

            Graphics channel = Graphics.FromImage(bitmapChannel);
            channel.DrawImage(image, rectBG, 0, 0, bgWidth, bgHeight, GraphicsUnit.Pixel);
            channel.Dispose();

            Graphics progress = Graphics.FromImage(bitmapProgress);
            progress.DrawImage(image, rectBG, 0, bgHeight, bgWidth, bgHeight, GraphicsUnit.Pixel);
            progress.Dispose();

        }

        /// <summary>
        /// The bar is drawn before the decrement, then the step grows. Starting from 16, the ticks
        /// show 16, 15, 13, 10, 6, 1, and then 0 once -5 is clamped.
        /// </summary>
        private void TimerOnTick(object obj, EventArgs ea)
        {
            Graphics grfx = this.CreateGraphics();
            // Shares the lock with the Level setter, so a level set meanwhile is not overwritten.
            lock(this)
            {
                if(m_Level < 0 )
                { m_Level = 0; }
                this.DrawLevel(grfx);
                grfx.Dispose();
                m_Level -= droprate++;
            }
        }

        /// <summary>
        /// Lit width is rectBG.Width * m_Level / 25 in integer math; a 200-pixel bar at 16 steps
        /// lights 128 pixels from the left. The channel is drawn over the background, then the lit
        /// part over the channel.
        /// </summary>
        private void DrawLevel(Graphics g)
        {
            lock(this)
            {
                Graphics grfx = Graphics.FromImage(bitmapDraw);

                grfx.DrawImage(bitmapBG, rectBG, 0, 0, rectBG.Width, rectBG.Height, GraphicsUnit.Pixel);

                grfx.DrawImage(bitmapChannel, rectBG, 0, 0, rectBG.Width, rectBG.Height, GraphicsUnit.Pixel);
            
                rectDraw = new Rectangle(0, 0, rectBG.Width * m_Level / NumLevels, rectBG.Height);
            
                grfx.DrawImage(bitmapProgress, rectDraw, 0, 0, rectBG.Width*m_Level/NumLevels, rectBG.Height, GraphicsUnit.Pixel);

                grfx.Dispose();

                // The result is copied to the target in one call, whether that is the screen from
                // a tick or the Paint Graphics.
                g.DrawImage(bitmapDraw, rectBG, 0, 0, rectBG.Width, rectBG.Height, GraphicsUnit.Pixel);
            }
        }
        #region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The timer stops with the control, so no tick draws on it after this.
				timer.Dispose();
				DisposeImages();
			}
			base.Dispose( disposing );
		}

		private void DisposeImages()
		{
			foreach (Bitmap bitmap in new Bitmap[] { bitmapBG, bitmapDraw, bitmapChannel, bitmapProgress })
				if (bitmap != null) bitmap.Dispose();
		}

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // YVUMeter
            // 
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.DoubleBuffered = true;
            this.Name = "YVUMeter";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.YVUMeter_Paint);
            this.ParentChanged += new System.EventHandler(this.YVUMeter_ParentChanged);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Decibel mode replaces m_Level even when the new value is lower than the bar. Linear mode
        /// only raises it, leaving lower inputs to the timer's fall.
        /// </summary>
        public long Level
        {
            get 
            { 
                return level; 
            }
            set {
                // Values above 32767 count as 32767, full scale.
                if(value > 32767)
                {
                    Level = 32767; 
                } 
                else 
                { 
                    if(bDecibel)
                    {
                        lock(this)
                        {
                            droprate = 1;
                            // For example, 1023 gives 25 × log10(1024) / log10(32768) ≈ 16.67,
                            // truncated to 16; an input of 0 gives 0.
                            m_Level = (int)(NumLevels*(Math.Log10(value+1)/MaxConstant));
                        }
                    }
                    else
                    {
                        this.level = value;
                        lock(this) 
                        {
                            if((NumLevels * this.level / 32767) > m_Level )
                            {
                                droprate = 1;
                                // level is a long, so NumLevels*level is 64-bit arithmetic. 16384
                                // gives 25*16384/32767 = 12.
                                m_Level = (int)(NumLevels * this.level / 32767 );
                            }
                        }
                    }
            
                }
            }
        }

        /// <summary>
        /// Without the timer, the bar stays at the last level drawn.
        /// </summary>
        public bool TimerOn
        {
            get
            {
                return timer.Enabled;
            }
            set
            {
                this.timer.Enabled = value;
            }
        }

        /// <summary>
        /// Changing the scale does not rescale m_Level; the next Level set uses the new scale.
        /// </summary>
        public bool Decibel
        {
            get
            {
                return this.bDecibel;
            }
            set
            {
                this.bDecibel = value;
            }
        }

        /// <summary>
        /// Copies the part of the image that lies under the control, so the meter looks
        /// transparent. With compensation on, the offset of a parent that is not the form is
        /// added.
        /// </summary>
        public void SetBackGroundImage(System.Drawing.Image image)
        {
            Graphics grfx = Graphics.FromImage(this.bitmapBG);
            // A form's own location is on the screen, not in its image, so only a container
            // inside the form is compensated for.
            if(bUseParentLocationCompensation && this.Parent != this.ParentForm)
            {
                grfx.DrawImage(image, this.rectBG, this.Location.X+this.Parent.Location.X, this.Location.Y+this.Parent.Location.Y, this.bitmapBG.Width, this.bitmapBG.Height, GraphicsUnit.Pixel);
            }
            else
            { 
                grfx.DrawImage(image, this.rectBG, this.Location.X, this.Location.Y, this.bitmapBG.Width, this.bitmapBG.Height, GraphicsUnit.Pixel);
            }
            grfx.Dispose();
        }

        /// <summary>
        /// ParentForm is null while the control is off a form. In that case, or when the form has
        /// no image, the background stays blank.
        /// </summary>
        private void YVUMeter_ParentChanged(object sender, System.EventArgs e)
        {
            Image image = this.ParentForm != null ? this.ParentForm.BackgroundImage : null;

            if(image != null)
            { 
                SetBackGroundImage(image);
            }
        }

        #region packaging ...
		/// <summary>
		/// Repaints the current bar from the shared bitmaps.
		/// </summary>
		private void YVUMeter_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            DrawLevel(e.Graphics);
        }
		#endregion
	}
}
