/*
 * Shows a license-key dialog and then a modal progress form that checks the registration data and
 * writes license and trial flags back to the profile. Each time the user confirms the key form
 * with OK, ClassShowFormReg.Show runs a FormMsg. On success it stops and confirms; otherwise it
 * shows an error chosen by FormMsg.step and reopens the key form. FormMsg reads its inputs from
 * the profile in its constructor, so it sees only values already stored there. Its step field
 * carries state from DoWork on the worker thread to RunWorkerCompleted on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviNor
{
    public class ClassShowFormReg
    {
        /// <summary>
        /// Returns without any message when the key form closes with anything but OK, so cancelling
        /// is silent.
        /// </summary>
        public void Show(YProfile profile, Boolean topmost)
        {
            FormLicenseKey f = new FormLicenseKey(profile);
            f.Icon = (Icon)profile.GetObjectGlobal("$this.Icon");
            f.TopMost = topmost;
            f.Text = "License Information";
            while(true)
            {
                // The flags are read again on every pass. When both are false the title keeps its
                // previous value, for example "Trial User" from an earlier pass.
                if (profile.GetBoolGlobal("bTrial")) f.Text = "Trial User"; else
                    if (profile.GetBoolGlobal("bLicense")) f.Text = "Licensed User";
                // The same FormLicenseKey instance is shown again after a failed check.
                if (DialogResult.OK != f.ShowDialog()) return;

                FormMsg f2 = new FormMsg(profile);
                f2.Icon = (Icon)profile.GetObjectGlobal("$this.Icon");
                f2.TopMost = topmost;
                f2.Text = "Verifying...";
                f2.ShowDialog();
                if (f2.b) break;
                // For any step other than 0 or 3, the message box shows an empty text.
                string s = string.Empty;
                // Step 0 is reported as a connection failure, and the product name fills both {0}
                // slots.
                if (f2.step == 0) s = string.Format("Sorry, " + "{0}" +
" is unable to contact the registration server on the Internet.\r\n" +
"Please make sure that the Internet connection is available.\r\n" +
"Also make sure that Windows firewall and security settings do not block " + "{0}" + " to contact the server.\r\n" +
"If you are certain that the Internet connection is OK, the registration server might be temporarily offline.\r\n" +
"Please try again later.\r\n" +
"\r\n" +
"Thanks for your patience.", Application.ProductName);
                if (f2.step == 3) s = "Invalid key and email combination." + "\r\n"
                  + "Please make sure that you enter the information correctly.";
                MessageBox.Show(s, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            MessageBox.Show("Your license information has been verified.   " + "\r\n" + "\r\n" + "Thank you.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Runs the same verification, including its profile writes. The email, key and name
        /// arguments are not used, because FormMsg reads those from the profile, and the outcome in
        /// b and step is not read.
        /// </summary>
        public void Hide(YProfile profile, string sEmail, string sKey, string sName)
        {
            FormMsg f2 = new FormMsg(profile);
            f2.TopMost = true;
            f2.Icon = (Icon)profile.GetObjectGlobal("$this.Icon");
            f2.Text = "Verifying...";
            f2.ShowDialog();
        }
    }
    /// <summary>
    /// Closes itself when checking ends. The caller reads b, which is true only after step reaches
    /// 2, and step.
    /// </summary>
    public class FormMsg : System.Windows.Forms.Form
    {
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label labelMsg;
        private YProfile profile;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMsg));
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.labelMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // labelMsg
            // 
            this.labelMsg.AutoSize = true;
            this.labelMsg.BackColor = System.Drawing.Color.Transparent;
            this.labelMsg.Location = new System.Drawing.Point(12, 23);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(49, 13);
            this.labelMsg.TabIndex = 0;
            this.labelMsg.Text = "labelMsg";
            // 
            // FormMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(358, 97);
            this.Controls.Add(this.labelMsg);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMsg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "...";
            this.Load += new System.EventHandler(this.FormMsg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public bool b = false;
        /// <summary>
        /// Step 0 is the start, 1 means all fields are present and the online check is pending, 2
        /// means licensed and 3 means a field is missing. The value returned by GetLicense can also
        /// become step.
        /// </summary>
        public int step = 0;
        string sName = string.Empty;
        string Email = string.Empty;
        string Key = string.Empty;
        string ProductCode = string.Empty;
        string sProductVersion = string.Empty;
        public FormMsg(YProfile profile)
        {
            this.profile = profile;
            InitializeComponent();

            sName = profile.GetStringGlobal("sName");
            Email = profile.GetStringGlobal("sEmail");
            Key = profile.GetStringGlobal("sKey");
            ProductCode = profile.GetStringGlobal("sProductCode");
            // "WTF" is the fallback when no version is stored.
            sProductVersion = profile.GetStringGlobal("sProductVersion", "WTF");
        }

        private void FormMsg_Load(object sender, EventArgs e)
        {
            step = 0;
            labelMsg.Text = "Checking the Internet connection..." + "\r\n" + "This might take a few moments.";
            // Starting the worker from Load means each ShowDialog starts a fresh chain from step
            // 0.
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Runs once per pass. The first pass only checks for empty fields. The second pass tries
        /// Validate, then Trial, then GetLicense, and stops at the first one that succeeds.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            if (step == 0)
            {
                // For example, an empty email gives step 3, which closes the form with the
                // invalid-key message.
                if (sName.Equals(string.Empty) || Email.Equals(string.Empty) || Key.Equals(string.Empty) || ProductCode.Equals(string.Empty))
                    step = 3; else
                    step = 1;
            }
            else if (step == 1)
            {
                //validate license
                int i = YAPI.Validate(Email, Key, ProductCode, sProductVersion);
                if (i == 1) 
                { 
                    step = 2;
                    profile.WriteBoolGlobal("bLicense", true);
                    profile.WriteBoolGlobal("bTrial", false);
                    profile.StoreProfile();
                }
                else
                {
                    //if not validated, try the trial
                    string stext = string.Empty;
                    // A trial success sets both bLicense and bTrial true, unlike the full-license
                    // paths.
                    int i2 = YAPI.Trial(Email, Key, ProductCode, sProductVersion, ref stext);
                    if (i2 == 1)
                    {
                        step = 2;
                        profile.WriteBoolGlobal("bLicense", true);
                        profile.WriteBoolGlobal("bTrial", true);
                        profile.StoreProfile();
                    }
                    else
                    {
                        // The return value goes straight into step. A 2 marks the user licensed,
                        // and any other value clears both flags. A return of 1 would make
                        // RunWorkerCompleted start yet another pass.
                        step = YAPI.GetLicense(sName, Email, Key, ProductCode);
                        switch (step)
                        {
                            case 2:
                                profile.WriteBoolGlobal("bLicense", true);
                                profile.WriteBoolGlobal("bTrial", false);
                                profile.StoreProfile();
                                break;
                            default:
                                profile.WriteBoolGlobal("bLicense", false);
                                profile.WriteBoolGlobal("bTrial", false);
                                profile.StoreProfile();
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread, so updating the label and calling Close are allowed here.
        /// Restarting the worker works because it is no longer busy.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (step == 0)
            {
                Close();
            }
            else if (step == 1)
            {
                labelMsg.Text = "Registering your license information...";
                backgroundWorker1.RunWorkerAsync();
            }
            else if (step == 2)
            {
                b = true;
                Close();
            }
            else if (step == 3)
            {
                Close();
            }
        }
    }
}
