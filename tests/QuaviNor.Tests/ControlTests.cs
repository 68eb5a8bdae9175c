/*
 * Tests the skinned controls by building one-colour skin bands with Skin, driving mouse input
 * through the controls' protected On* handlers via reflection, and reading single pixels back with
 * Drawn. Because each band has one colour, a pixel tells which band or state was drawn. The
 * message box tests call YMessageBox.Show while a Dialogs timer inspects the modal FormMsgBox and
 * clicks OK, which is what lets Show return.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using QuaviNor.GUI;

namespace QuaviNor.Tests
{
    /// <summary>
    /// The skinned controls on a form under Xvfb, with skin images made here in the layout each
    /// constructor describes; what they draw is read back with DrawToBitmap.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// An image of bands stacked from top to bottom, each width x bandHeight in one colour.
        /// </summary>
        static Bitmap Skin(int width, int bandHeight, params Color[] bands)
        {
            // Total height is bands × bandHeight: Skin(40, 20, four colours) is 40×80, with band i
            // covering rows 20i to 20i+19.
            Bitmap skin = new Bitmap(width, bandHeight * bands.Length);
            using (Graphics g = Graphics.FromImage(skin))
                for (int i = 0; i < bands.Length; i++)
                    using (SolidBrush brush = new SolidBrush(bands[i]))
                        g.FillRectangle(brush, 0, i * bandHeight, width, bandHeight);
            return skin;
        }

        static Form Show(Control control)
        {
            Form form = new Form();
            form.ClientSize = new Size(300, 200);
            form.Controls.Add(control);
            form.Show();
            // Processes the pending messages so the control is created and laid out before
            // anything is drawn or clicked.
            Application.DoEvents();
            return form;
        }

        static Bitmap Drawn(Control control)
        {
            Bitmap drawn = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(drawn, new Rectangle(0, 0, control.Width, control.Height));
            return drawn;
        }

        static void AssertColor(Color expected, Color actual)
        {
            // Compares ARGB values only, because Color equality also compares names and Color.Red
            // would not equal the same colour read from a bitmap.
            Assert.Equal(expected.ToArgb(), actual.ToArgb());
        }

        /// <summary>
        /// A mouse event as Windows Forms raises it on the control.
        /// </summary>
        static void Mouse(Control control, string on, EventArgs e)
        {
            // Looks the handler up by its exact argument type, MouseEventArgs or EventArgs, among
            // non-public instance methods, so the protected handler can be called from outside.
            control.GetType().GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        static MouseEventArgs Left(int x)
        {
            // Left button, one click, at x and a fixed y of 5, which lies inside the height of
            // every control used here, with no wheel delta.
            return new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0);
        }

        [Fact]
        public void SevenSegmentsDrawElapsedAndRemainingTime()
        {
            foreach (Func<UserControl> make in new Func<UserControl>[] { () => new SevenSegment(), () => new YSevenSegment() })
            {
                // dynamic binds SetValue, TotalTime and DisplayMode at run time on whichever of
                // the two classes was made, so one body checks both.
                dynamic display = make();
                UserControl control = display;
                using (Form form = Show(control))
                {
                    // Lit segments are expected in ForeColor and unlit ones in BackColor, which
                    // the pixel checks below tell apart.
                    control.ForeColor = Color.Red;
                    control.BackColor = Color.Navy;
                    // 1 h 1 min 4 s in 100-ns ticks: "+01:01:04". The '0' lights its top
                    // segment, the '1' does not; the '4' lights its upper left one.
                    display.SetValue = 36640000000L;
                    // 36,640,000,000 ticks ÷ 10,000,000 = 3,664 s, which is 3,600 + 60 + 4.
                    Bitmap drawn = Drawn(control);
                    AssertColor(Color.Red, drawn.GetPixel(7, 1));
                    AssertColor(Color.Navy, drawn.GetPixel(16 + 7, 1));
                    AssertColor(Color.Red, drawn.GetPixel(88 + 1, 6));

                    // 45 s left of 60: "r00:00:45", in Coral.
                    display.TotalTime = 600000000L;
                    display.SetValue = 150000000L;
                    // 60 s total minus 15 s elapsed leaves 45 s. Coral is expected even though
                    // ForeColor is Red, so this mode draws in its own colour.
                    display.DisplayMode = 1;
                    drawn = Drawn(control);
                    AssertColor(Color.Coral, drawn.GetPixel(7, 1));
                    AssertColor(Color.Coral, drawn.GetPixel(72 + 1, 6));
                    AssertColor(Color.Navy, drawn.GetPixel(72 + 7, 1));
                }
            }
        }

        [Fact]
        public void YButtonClicksAndGreysOut()
        {
            // Four 40×20 bands: the button takes one band's size, draws band 1 (Red) normally and
            // band 4 (Gray) when disabled.
            YButton button = new YButton("Play", Skin(40, 20, Color.Red, Color.Green, Color.Blue, Color.Gray));
            int clicks = 0;
            button.ButtonClick += (s, e) => clicks++;
            using (Form form = Show(button))
            {
                Assert.Equal(new Size(40, 20), button.ClientSize);
                AssertColor(Color.Red, Drawn(button).GetPixel(20, 10));
                // Without the mouse having entered, a click is not the button's.
                Mouse(button, "OnMouseClick", Left(10));
                Assert.Equal(0, clicks);
                // Enter, press, release and click, in the order Windows Forms raises them for a
                // real click; this sequence counts exactly once.
                Mouse(button, "OnMouseEnter", EventArgs.Empty);
                Mouse(button, "OnMouseDown", Left(10));
                Mouse(button, "OnMouseUp", Left(10));
                Mouse(button, "OnMouseClick", Left(10));
                Assert.Equal(1, clicks);

                // Setting the state to DISABLED also turns off Enabled and switches the drawn
                // band.
                button.YButtonState = YEnumButtonState.DISABLED;
                Assert.False(button.Enabled);
                AssertColor(Color.Gray, Drawn(button).GetPixel(20, 10));
            }
        }

        [Fact]
        public void YSliderFollowsTheDraggedThumb()
        {
            // Channel Black and progress Lime, both 200×16, and a 16×16 White thumb, so the track
            // is 200 − 16 = 184 pixels.
            YSlider slider = new YSlider(Skin(200, 16, Color.Black), Skin(200, 16, Color.Lime), Skin(16, 16, Color.White));
            slider.Minimum = 1000;
            slider.Maximum = 2000;
            string events = "";
            slider.PositionGrabbed += (s, e) => events += "grabbed ";
            slider.PositionChanged += (s, e) => events += "changed:" + slider.Position + " ";
            slider.PositionReleased += (s, e) => events += "released";
            using (Form form = Show(slider))
            {
                Mouse(slider, "OnMouseDown", Left(5));
                Mouse(slider, "OnMouseMove", Left(97));
                // Moves past either end clamp to Maximum 2000 and Minimum 1000 instead of leaving
                // the range.
                Mouse(slider, "OnMouseMove", Left(500));
                Mouse(slider, "OnMouseMove", Left(-50));
                Mouse(slider, "OnMouseMove", Left(97));
                Mouse(slider, "OnMouseUp", Left(97));
                // Pixel 92 of 184 is the middle of the range.
                Assert.Equal("grabbed changed:1500 changed:2000 changed:1000 changed:1500 released", events);

                // Drawn: progress up to the thumb at 92, the thumb, then the channel.
                Bitmap drawn = Drawn(slider);
                // With the thumb at 92 to 107, x 50 lies in the progress, x 100 in the thumb and x
                // 150 in the channel.
                AssertColor(Color.Lime, drawn.GetPixel(50, 8));
                AssertColor(Color.White, drawn.GetPixel(100, 8));
                AssertColor(Color.Black, drawn.GetPixel(150, 8));

                slider.Position = 5000;
                Assert.Equal(2000, slider.Position);
            }
        }

        [Fact]
        public void YVUMeterDrawsTheLevelAndFallsBack()
        {
            // Two 100×10 bands, Black unlit and Lime lit: the meter takes one band's size and
            // shows the Lime band up to the level.
            YVUMeter meter = new YVUMeter(Skin(100, 10, Color.Black, Color.Lime));
            using (Form form = Show(meter))
            {
                Assert.Equal(new Size(100, 10), meter.Size);
                // Linear: 16384 of 32767 is 12 of 25 steps, 48 pixels.
                meter.Decibel = false;
                meter.Level = 16384;
                Bitmap drawn = Drawn(meter);
                // 25 steps of 4 pixels span 100 pixels; 16384 × 25 ÷ 32767 ≈ 12.5, kept as 12,
                // lights columns 0 to 47.
                AssertColor(Color.Lime, drawn.GetPixel(47, 5));
                AssertColor(Color.Black, drawn.GetPixel(48, 5));

                // Decibel: 999 is 16 of 25 steps, 64 pixels.
                meter.Decibel = true;
                meter.Level = 999;
                drawn = Drawn(meter);
                // 16 steps × 4 = 64, so column 63 is lit and column 64 dark.
                AssertColor(Color.Lime, drawn.GetPixel(63, 5));
                AssertColor(Color.Black, drawn.GetPixel(64, 5));

                // Above full scale is full scale.
                meter.Decibel = false;
                meter.Level = 40000;
                AssertColor(Color.Lime, Drawn(meter).GetPixel(99, 5));

                meter.TimerOn = true;
                // The loop keeps processing messages for 800 ms so the running meter can tick;
                // afterwards even column 1 must be back to the unlit band.
                DateTime until = DateTime.Now.AddMilliseconds(800);
                while (DateTime.Now < until)
                    Application.DoEvents();
                meter.TimerOn = false;
                AssertColor(Color.Black, Drawn(meter).GetPixel(1, 5));

                // Closed with its timer on, the meter ticks no more.
                meter.TimerOn = true;
            }
            // Disposing the form at the end of using has turned the timer off.
            Assert.False(meter.TimerOn);
        }

        [Fact]
        public void ControlsOnAFormTakeTheFormImageUnderThem()
        {
            // A 300×200 image, Orange in rows 0 to 99 and Teal in rows 100 to 199.
            Bitmap image = Skin(300, 100, Color.Orange, Color.Teal);
            using (Form form = new Form())
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(200, 150);
                form.ClientSize = new Size(300, 200);
                form.BackgroundImage = image;
                // Transparent skins show the background they took.
                YSlider slider = new YSlider(Skin(100, 10, Color.Transparent, Color.Transparent)) { Location = new Point(10, 50) };
                YVUMeter meter = new YVUMeter(Skin(100, 10, Color.Transparent, Color.Transparent)) { Location = new Point(10, 150) };
                form.Controls.Add(slider);
                form.Controls.Add(meter);
                form.Show();
                Application.DoEvents();
                // Pixel (50, 5) of the slider is form point (60, 55), in the Orange half; the
                // meter's is (60, 155), in the Teal half.
                AssertColor(Color.Orange, Drawn(slider).GetPixel(50, 5));
                AssertColor(Color.Teal, Drawn(meter).GetPixel(50, 5));
            }
        }

        [Fact]
        public void YMessageBoxIsTopMostShowsTheWholeMessageAndClosesOnOK()
        {
            string caption = null, message = null;
            bool topMost = false;
            // Reads the caption, TopMost flag and label text from the shown FormMsgBox, then
            // clicks OK, which closes the modal box so Show below returns.
            using (Dialogs d = new Dialogs().When<FormMsgBox>(f =>
            {
                caption = f.Text;
                topMost = f.TopMost;
                message = Dialogs.Find<Label>(f, "labelMsg").Text;
                Dialogs.Click(f, "buttonOK");
            }))
            {
                YMessageBox.Show("Recording saved.", "QuaviNor");
                Assert.True(d.Done);
            }
            Assert.Equal("QuaviNor", caption);
            Assert.Equal("Recording saved.", message);
            Assert.True(topMost);

            // A long message wraps to several lines: the label is tall enough for all of them,
            // above the OK button and inside the box.
            int line = 0, wrapped = 0, height = 0, bottom = 0, okTop = 0, client = 0;
            using (Dialogs d = new Dialogs().When<FormMsgBox>(f =>
            {
                Label label = Dialogs.Find<Label>(f, "labelMsg");
                line = label.Font.Height;
                // Preferred height at the label's width, with no height limit, is the height the
                // wrapped text needs.
                wrapped = label.GetPreferredSize(new Size(label.Width, 0)).Height;
                height = label.Height;
                bottom = label.Bottom;
                okTop = Dialogs.Find<Button>(f, "buttonOK").Top;
                client = f.ClientSize.Height;
                Dialogs.Click(f, "buttonOK");
            }))
            {
                YMessageBox.Show(string.Join(" ", Enumerable.Repeat("The take could not be saved to the folder you chose.", 4)), "QuaviNor");
                Assert.True(d.Done);
            }
            // The four-sentence text must wrap to at least three font lines, and the label must be
            // at least that tall.
            Assert.True(wrapped >= 3 * line, wrapped + " < 3 lines of " + line);
            Assert.True(height >= wrapped, height + " < " + wrapped);
            // FormMsgBox grows the form with the label, so the label ends above the OK button and
            // inside the client area.
            Assert.True(bottom <= okTop && bottom <= client);
        }
    }
}
