using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaviNor.GUI
{
    /// <summary>
    /// Picture button. The image is four equal frames stacked vertically (up, down, focus, grey),
    /// and the control is sized to one frame.
    /// </summary>
    public class YButton : UserControl
    {
        #region Delegates und Eventdeklarationen

        /// <summary>
        /// EventHandler für den Button
        /// </summary>
        public event EventHandler ButtonClick;


        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        public System.ComponentModel.IContainer components;
        #region Attribute und Eigenschaften

        /// <summary>
        /// Gibt den im Button anzuzeigenden Text an
        /// </summary>
        private string buttonText = "";

        private Image image;
        private Bitmap bitmapDraw;
        private Rectangle rectDraw;
        private YEnumButtonState buttonState;
        private bool bCapture;
        
        #endregion
        
        #region Konstruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public YButton(string Text, Image image)
        {
            InitializeComponent();

            // Eventhandling für Maussteuerung
            // Immer sinnvoll, in solchen Fällen wie Maussteuerung das Zeichnen des Controls selbst zu übernehmen und die 
            // entsprechenden MouseEvents abzufangen, sowie den Invalidate-Event (da Bild in Grafikkarte gecacht wird, um
            // Performance zu gewinnen)

            this.MouseMove += new MouseEventHandler(this.YButton_MouseMove);
            this.MouseClick += new MouseEventHandler(this.YButton_MouseClick);
            this.MouseDown += new MouseEventHandler(this.YButton_MouseDown);
            this.MouseUp += new MouseEventHandler(this.YButton_MouseUp);
            this.MouseEnter += new EventHandler(this.YButton_MouseEnter);
            this.MouseLeave += new EventHandler(this.YButton_MouseLeave);

            LoadImage(Text, image);
        }
        #endregion



        /// <summary>
        /// Older images store their frames in another order. DrawButton remaps the indexes when
        /// this is set.
        /// </summary>
        bool useOldControlImage = false;

        /// <summary>
        /// setzt alte Button-Bilder ein
        /// </summary>
        /// <param name="b"></param>
        public void UseOldControlImage(bool b)
        {
            UseOldControlImageWithoutRegion(b);

            // neue Region setzen	
            GraphicsPath gp = new GraphicsPath();
            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height / 4);
            Size sizeArc = new Size(42, 35);


            // einen Bogen	
            gp.AddArc(rect.Right - sizeArc.Width, rect.Top, sizeArc.Width, sizeArc.Height, 270, 90);
            gp.AddArc(rect.Right - sizeArc.Width, rect.Bottom - sizeArc.Height, sizeArc.Width, sizeArc.Height, 0, 90);
            gp.AddArc(rect.Left, rect.Bottom - sizeArc.Height, sizeArc.Width, sizeArc.Height, 90, 90);
            gp.AddArc(rect.Left, rect.Top, sizeArc.Width, sizeArc.Height, 180, 90);
            this.Region = new Region(gp);
        }

        public void UseOldControlImageWithoutRegion(bool b)
        {
            this.useOldControlImage = b;
        }


        /// <summary>
        /// Bild laden
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="image"></param>
        public void LoadImage(string Text, Image image)
        {
            this.Text = Text;
            this.image = image;
            if (bitmapDraw != null) bitmapDraw.Dispose();
            bitmapDraw = new Bitmap(image.Width, image.Height / 4);
            rectDraw = new Rectangle(0, 0, image.Width, image.Height / 4);
            this.ClientSize = new Size(image.Width, image.Height / 4);

            buttonState = YEnumButtonState.UP;
            Graphics g;
            g = this.CreateGraphics();
            // Draws the UP frame immediately through CreateGraphics; later Paint events also draw
            // buttonState.
            this.DrawButton(g, buttonState);
            g.Dispose();
        }


        /// <summary>
        /// EventHandler für den MouseMove-Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YButton_MouseMove(object sender, MouseEventArgs e)
        {
        }

       

        /// <summary>
        /// EventHandler für den MouseLeave-Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YButton_MouseLeave(object sender, EventArgs e)
        {
            // Clearing capture here means a press that is released outside the button raises no
            // ButtonClick.
            bCapture = false;

            //wenn der Button grey (gesperrt) ist, nichts machen

            if (buttonState == YEnumButtonState.GREY)
                return;

            // Button muss als UP gezeichnet werden

            Graphics g;
            g = this.CreateGraphics();
            this.DrawButton(g, YEnumButtonState.UP);
            g.Dispose();
        }



        /// <summary>
        /// EventHandler für den MouseEnter-Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YButton_MouseEnter(object sender, EventArgs e)
        {
            // gefangen

            bCapture = true;

            // No GREY check here, unlike MouseLeave, so hovering a greyed button draws the focus
            // frame.
            Graphics g;
            g = this.CreateGraphics();
            this.DrawButton(g, YEnumButtonState.FOCUS);
            g.Dispose();
        }

        private void YButton_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// EventHandler für den Maus-Button-Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (bCapture)
            {
                if (e.Button == MouseButtons.Left)
                {
                    Graphics g;
                    g = this.CreateGraphics();
                    this.DrawButton(g, YEnumButtonState.DOWN);
                    g.Dispose();
                }
            }
        }


        /// <summary>
        /// EventHandler fuer den Klick-Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YButton_MouseClick(object sender, MouseEventArgs e)
        {
            // wenn kein Client-Bereich gecaptured wurde (z.B. wenn der Button an den Bildschirmrand 
            // verschoben wurde, nichts machen

            if (!bCapture)
                return;

            // ok, Klick ist auf dem Button ausgeführt worden
            if (this.ButtonClick != null)
                this.ButtonClick(this, new EventArgs());
        }


        /// <summary>
        /// Aufräumarbeit
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && bitmapDraw != null)
                bitmapDraw.Dispose();
            base.Dispose(disposing);
        }



        /// <summary>
        /// zeichne den Button in mode buttonState
        /// </summary>
        /// <param name="g"></param>
        /// <param name="buttonState"></param>
        protected void DrawButton(Graphics g, YEnumButtonState buttonState)
        {
            int btnIndex = 0;

            // welchen Button müssen wir darstellen
            switch (buttonState)
            {
                case YEnumButtonState.UP:
                    btnIndex = 0;
                    break;
                case YEnumButtonState.DOWN:
                    btnIndex = 1;
                    break;
                case YEnumButtonState.FOCUS:
                    btnIndex = 2;
                    break;
                case YEnumButtonState.GREY:
                    btnIndex = 3;
                    break;
            }

            // Old layout remap: DOWN→0, FOCUS→1, UP→2; GREY stays at 3.
            if (this.useOldControlImage)
            {
                if (btnIndex == 1)
                    btnIndex = 0;
                else if (btnIndex == 2)
                    btnIndex = 1;
                else if (btnIndex == 0)
                    btnIndex = 2;
            }




            Graphics myGraph;
            myGraph = Graphics.FromImage(this.bitmapDraw);
            myGraph.DrawImage(this.image, this.rectDraw, 0, btnIndex * image.Height / 4,
                    image.Width, image.Height / 4,
                    GraphicsUnit.Pixel);

            // evtl. mit Text überschreiben

            if (buttonText != "")
            {
                // Text is drawn only when YText is non-empty, always at (5,20) in red 10-pixel
                // Verdana; text longer than the frame is clipped.
                using (Font myFont = new Font("Verdana", 10f, FontStyle.Regular, GraphicsUnit.Pixel))
                    myGraph.DrawString(buttonText, myFont, System.Drawing.Brushes.Red, new PointF(5,20));

            }


            myGraph.Dispose();


            g.DrawImage(this.bitmapDraw, this.rectDraw, 0, 0, image.Width, image.Height / 4,
                GraphicsUnit.Pixel);

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // YButton
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.Name = "YButton";
            this.Size = new System.Drawing.Size(112, 88);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.YButton_Paint);
            this.ParentChanged += new System.EventHandler(this.YButton_ParentChanged);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Getter/Setter-Funktion für <code>buttonText</code>
        /// </summary>
        public string YText
        {
            set { this.buttonText = value; }
            get { return this.buttonText; }
        }
       

        /// <summary>
        /// Setter-Funktion für <code>buttonState</code>
        /// </summary>
        public YEnumButtonState YButtonState
        {
            // NOT_ENABLED only disables the control and keeps the current frame. DISABLED stores
            // GREY and draws it. Every other value is stored and drawn as given. The work goes
            // through the UI thread because callers may be on other threads.
            set 
            {
                if (value == YEnumButtonState.NOT_ENABLED)
                {
                    ThreadSafeNotEnabled(this, System.EventArgs.Empty);
                    return;
                }
                else if (value == YEnumButtonState.DISABLED)
                {
                    this.buttonState = YEnumButtonState.GREY;
                    ThreadSafeDisabled(this, System.EventArgs.Empty);
                    return;
                }
                this.buttonState = value; 
                ThreadSafeEnabled(this, System.EventArgs.Empty);    
            }
        }

        /// <summary>
        /// Marshals to the UI thread with a blocking Invoke and then reruns itself there.
        /// </summary>
        private void ThreadSafeNotEnabled(object sender, EventArgs e)
        {
            // check, whether we need thread switching
            if (this.InvokeRequired)
            {
                // create delegate fn and call this fn recursive
                EventCallback d = new EventCallback(this.ThreadSafeNotEnabled);
                this.Invoke(d, new object[] {this, System.EventArgs.Empty });
            }
            else
            {
                // in UI thread, now we can safely change the control

                // call original fn
                this.Enabled = false;
                this.Invalidate();
            }
        }

        private void ThreadSafeDisabled(object sender, EventArgs e)
        {
            // check, whether we need thread switching
            if (this.InvokeRequired)
            {
                // create delegate fn and call this fn recursive
                EventCallback d = new EventCallback(this.ThreadSafeDisabled);
                this.Invoke(d, new object[] {this, System.EventArgs.Empty });
            }
            else
            {
                // in UI thread, now we can safely change the control

                // call original fn
                Graphics g;
                g = this.CreateGraphics();
                this.DrawButton(g, buttonState);
                g.Dispose();
                // The grey frame is drawn before Enabled is set to false; the Invalidate then
                // repaints it with the stored GREY state.
                this.Enabled = false;
                this.Invalidate();
            }
        }

        private void ThreadSafeEnabled(object sender, EventArgs e)
        {
            // check, whether we need thread switching
            if (this.InvokeRequired)
            {
                // create delegate fn and call this fn recursive
                EventCallback d = new EventCallback(this.ThreadSafeEnabled);
                this.Invoke(d, new object[] {this, System.EventArgs.Empty });
            }
            else
            {
                // in UI thread, now we can safely change the control

                // call original fn
                this.Enabled = true;
                Graphics g;
                g = this.CreateGraphics();
                this.DrawButton(g, buttonState);
                g.Dispose();
            }
        }

        public void SetBackGroundImage(Image image)
        {
        }

        private void YButton_ParentChanged(object sender, EventArgs e)
        {
            if (ParentForm == null) return;

            Image im = ParentForm.BackgroundImage;

            if (im != null) SetBackGroundImage(im);		
        }

        private void YButton_Paint(object sender, PaintEventArgs e)
        {
            DrawButton(e.Graphics, buttonState);
        }

        
    }

    /// <summary>
    /// MOUSE_UP, MOUSE_DOWN and MOUSE_OVER are aliases with the same values as UP, DOWN and FOCUS,
    /// so they compare equal. Values 0..3 are also the frame indexes in DrawButton.
    /// </summary>
    public enum YEnumButtonState : int
    {
        UP = 0,
        DOWN = 1,
        FOCUS = 2,
        GREY = 3,
        NOT_ENABLED = 4,
        DISABLED = 5,
        MOUSE_UP = 0,
        MOUSE_DOWN = 1,
        MOUSE_OVER = 2,
    }
}
