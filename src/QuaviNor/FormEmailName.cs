/*
 * Collects a first name, last name and email, saves them to the shared profile, then calls the
 * licensing API on a background thread and reports the outcome inside this same dialog. The submit
 * button's text picks the action: "validate" checks the stored key and, if that fails, tries it as
 * a trial key; any other text requests a trial key. The worker thread passes a YEventMessageArgs
 * back to the UI thread with Invoke. There OnUI_Event writes the license flags and sets the OK
 * button's DialogResult, which becomes the value ShowDialog returns to the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace QuaviNor
{
    public class FormEmailName : Form
    {
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.Label labelFirstName;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.TextBox textBoxEmail;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.ProgressBar progressBarMarquee;
        /// <summary>
        /// Public so a caller can change its Text before ShowDialog; the text is copied into
        /// requestedAction on click, and FormLicenseKey sets it to "validate".
        /// </summary>
        public System.Windows.Forms.Button buttonSubmitRequest;
        private System.Windows.Forms.Label labelMessageText;
        private System.Windows.Forms.Button buttonOK;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEmailName));
            this.labelEmail = new System.Windows.Forms.Label();
            this.labelFirstName = new System.Windows.Forms.Label();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.buttonSubmitRequest = new System.Windows.Forms.Button();
            this.labelLastName = new System.Windows.Forms.Label();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.progressBarMarquee = new System.Windows.Forms.ProgressBar();
            this.labelMessageText = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.BackColor = System.Drawing.Color.Transparent;
            this.labelEmail.Location = new System.Drawing.Point(25, 93);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(35, 13);
            this.labelEmail.TabIndex = 3;
            this.labelEmail.Text = "Email ";
            // 
            // labelFirstName
            // 
            this.labelFirstName.AutoSize = true;
            this.labelFirstName.BackColor = System.Drawing.Color.Transparent;
            this.labelFirstName.Location = new System.Drawing.Point(25, 21);
            this.labelFirstName.Name = "labelFirstName";
            this.labelFirstName.Size = new System.Drawing.Size(57, 13);
            this.labelFirstName.TabIndex = 4;
            this.labelFirstName.Text = "First Name";
            // 
            // textBoxFirstName
            // 
            this.textBoxFirstName.BackColor = System.Drawing.Color.White;
            this.textBoxFirstName.Location = new System.Drawing.Point(88, 18);
            this.textBoxFirstName.Name = "textBoxFirstName";
            this.textBoxFirstName.Size = new System.Drawing.Size(216, 20);
            this.textBoxFirstName.TabIndex = 0;
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.BackColor = System.Drawing.Color.White;
            this.textBoxEmail.Location = new System.Drawing.Point(88, 90);
            this.textBoxEmail.Name = "textBoxEmail";
            this.textBoxEmail.Size = new System.Drawing.Size(216, 20);
            this.textBoxEmail.TabIndex = 2;
            // 
            // buttonSubmitRequest
            // 
            this.buttonSubmitRequest.Location = new System.Drawing.Point(208, 145);
            this.buttonSubmitRequest.Name = "buttonSubmitRequest";
            this.buttonSubmitRequest.Size = new System.Drawing.Size(96, 23);
            this.buttonSubmitRequest.TabIndex = 3;
            this.buttonSubmitRequest.Text = "submit request";
            this.buttonSubmitRequest.UseVisualStyleBackColor = true;
            this.buttonSubmitRequest.Click += new System.EventHandler(this.buttonSubmitRequest_Click);
            // 
            // labelLastName
            // 
            this.labelLastName.AutoSize = true;
            this.labelLastName.BackColor = System.Drawing.Color.Transparent;
            this.labelLastName.Location = new System.Drawing.Point(25, 57);
            this.labelLastName.Name = "labelLastName";
            this.labelLastName.Size = new System.Drawing.Size(58, 13);
            this.labelLastName.TabIndex = 6;
            this.labelLastName.Text = "Last Name";
            // 
            // textBoxLastName
            // 
            this.textBoxLastName.BackColor = System.Drawing.Color.White;
            this.textBoxLastName.Location = new System.Drawing.Point(88, 54);
            this.textBoxLastName.Name = "textBoxLastName";
            this.textBoxLastName.Size = new System.Drawing.Size(216, 20);
            this.textBoxLastName.TabIndex = 1;
            // 
            // progressBarMarquee
            // 
            this.progressBarMarquee.Location = new System.Drawing.Point(88, 128);
            this.progressBarMarquee.Name = "progressBarMarquee";
            this.progressBarMarquee.Size = new System.Drawing.Size(216, 12);
            this.progressBarMarquee.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarMarquee.TabIndex = 7;
            this.progressBarMarquee.Value = 100;
            this.progressBarMarquee.Visible = false;
            // 
            // labelMessageText
            // 
            this.labelMessageText.AutoSize = true;
            this.labelMessageText.BackColor = System.Drawing.Color.Transparent;
            this.labelMessageText.Location = new System.Drawing.Point(25, 128);
            this.labelMessageText.Name = "labelMessageText";
            this.labelMessageText.Size = new System.Drawing.Size(59, 13);
            this.labelMessageText.TabIndex = 8;
            this.labelMessageText.Text = "quavinor.example";
            this.labelMessageText.Visible = false;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(229, 161);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Visible = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // FormEmailName
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(331, 196);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelMessageText);
            this.Controls.Add(this.progressBarMarquee);
            this.Controls.Add(this.textBoxLastName);
            this.Controls.Add(this.labelLastName);
            this.Controls.Add(this.buttonSubmitRequest);
            this.Controls.Add(this.textBoxEmail);
            this.Controls.Add(this.textBoxFirstName);
            this.Controls.Add(this.labelFirstName);
            this.Controls.Add(this.labelEmail);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEmailName";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Name and Email";
            this.Load += new System.EventHandler(this.FormReg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Main

        /// <summary>
        /// Public copies of the values loaded from the profile in the constructor; edits in the
        /// text boxes are written to the profile, not back into these fields.
        /// </summary>
        public string sFirstName = string.Empty;
        public string sLastName = string.Empty;
        public string sEmail = string.Empty;
        /// <summary>
        /// Copied from the submit button's text on click and read by the worker thread to choose
        /// which API call to make.
        /// </summary>
        private string requestedAction = string.Empty;
        private YProfile profile;
        public FormEmailName(YProfile profile)
        {
            InitializeComponent();
            this.profile = profile;
            textBoxFirstName.Text = sFirstName = profile.GetStringGlobal("sFirstName");
            textBoxLastName.Text = sLastName = profile.GetStringGlobal("sLastName");
            textBoxEmail.Text = sEmail = profile.GetStringGlobal("sEmail");
            // Puts OK at the submit button's height, so when submit is hidden after a click, OK
            // appears in roughly the same spot.
            buttonOK.Location = new System.Drawing.Point(buttonOK.Location.X, buttonSubmitRequest.Location.Y);
        }

        private void FormReg_Load(object sender, EventArgs e)
        {
            textBoxFirstName.Focus();
        }

        private void buttonSubmitRequest_Click(object sender, EventArgs e)
        {
            // All three fields are required, but only exact "" is rejected, so text made only of
            // spaces passes.
            if (textBoxFirstName.Text == "" || textBoxLastName.Text == "" || textBoxEmail.Text == "")
            {
                MessageBox.Show("Name and Email cannot be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Saved and stored before the worker starts because marquee reads these values
                // back from the profile, not from the boxes; sName joins the two names with a
                // space, e.g. "Ada" and "Lee" give "Ada Lee".
                profile.WriteStringGlobal("sFirstName", textBoxFirstName.Text);
                profile.WriteStringGlobal("sLastName", textBoxLastName.Text);
                profile.WriteStringGlobal("sName", textBoxFirstName.Text + " " + textBoxLastName.Text);
                profile.WriteStringGlobal("sEmail", textBoxEmail.Text);
                profile.StoreProfile();
                // The inputs are locked and submit is hidden so a second request cannot start
                // while the thread runs; the marquee bar is the only feedback until OnUI_Event.
                progressBarMarquee.Visible = true;
                buttonSubmitRequest.Visible = false;
                textBoxFirstName.Enabled = false;
                textBoxLastName.Enabled = false;
                textBoxEmail.Enabled = false;

                requestedAction = buttonSubmitRequest.Text;

                Thread t = new Thread(this.Run);
                // A background thread does not keep the process alive if the application exits
                // before the API call returns.
                t.IsBackground = true;
                t.Start();
            }
        }

        private void Run()
        {
            marquee();
        }

        /// <summary>
        /// Runs on the worker thread, so it must not touch controls directly; its only route back
        /// to the UI is the Invoke at the end.
        /// </summary>
        private void marquee()
        {

            string sFirstName = profile.GetStringGlobal("sFirstName");
            string sLastName = profile.GetStringGlobal("sLastName");
            string sEmail = profile.GetStringGlobal("sEmail");
            string sProductCode = profile.GetStringGlobal("sProductCode");
            string sProductVersion = profile.GetStringGlobal("sProductVersion");
            string sKey = profile.GetStringGlobal("sKey");

            int messageID = 0;
            int result = 0;
            string text = string.Empty;
            // Result codes for message 1: Validate returning 1 stays 1; otherwise Trial returning
            // 1 becomes 2 and saves the expiry date; any other outcome becomes 3. OnUI_Event's
            // case 1 reads exactly these three values.
            if (requestedAction == "validate")
            {
                messageID = 1;
                result = YAPI.Validate(sEmail, sKey, sProductCode, sProductVersion);
                if (result != 1)
                {
                    string sExpiryDate = string.Empty;
                    // sExpiryDate is filled by ref, and the parsed date is then stored in the
                    // profile as a DateTime object under "$ExpiryDate".
                    int trial_result = YAPI.Trial(sEmail, sKey, sProductCode, sProductVersion, ref sExpiryDate);
                    if (trial_result == 1)
                    {
                        result = 2;
                        DateTime expiryDate = DateTime.Now.AddDays(-7.0);
                        DateTime.TryParse(sExpiryDate, out expiryDate);
                        profile.WriteObjectGlobal("$ExpiryDate", expiryDate);
                        System.Diagnostics.Debug.WriteLine("sExpiryDate: " + expiryDate.ToString());
                    }
                    else
                        result = 3;
                    
                }
                text = requestedAction;
            }
            else
            {
                // The raw result of RequestTrialLicenseKey is passed through unchanged; OnUI_Event
                // treats only 2 as a submitted request.
                messageID = 2;
                result = YAPI.RequestTrialLicenseKey(sFirstName, sLastName, sEmail, sProductCode, sProductVersion);
                text = "RequestTrialLicenseKey";
            }

            // Invoke blocks the worker until OnUI_Event finishes on the UI thread; the empty catch
            // stops an Invoke failure, such as the dialog closing first and its handle being
            // destroyed, from escaping the thread.
            try
            {
                EventCallback d = new EventCallback(OnUI_Event);
                this.Invoke(d, new object[] { this, new YEventMessageArgs(messageID, result, text) });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on the UI thread. Submit stays hidden and the inputs stay disabled, so each dialog
        /// serves one request; the DialogResult set on buttonOK decides what ShowDialog returns
        /// when OK is clicked.
        /// </summary>
        void OnUI_Event(object sender, EventArgs e)
        {
            progressBarMarquee.Visible = false;

            YEventMessageArgs args = e as YEventMessageArgs;
            switch (args.messageID)
            {
                case 1:
                    if (args.messageInteger == 1)
                    {
                        // Full license: bLicense true, bTrial false, stored immediately so the
                        // flags persist even if the dialog is closed without OK.
                        profile.WriteBoolGlobal("bLicense", true);
                        profile.WriteBoolGlobal("bTrial", false);
                        profile.StoreProfile();
                        labelMessageText.Text = "Your license has been validated.\n\nThanks!";
                        labelMessageText.Visible = true;
                        buttonOK.DialogResult = DialogResult.OK;
                        buttonOK.Visible = true;
                    }
                    else if (args.messageInteger == 2)
                    {
                        // Trial key accepted: both flags set to true.
                        profile.WriteBoolGlobal("bLicense", true);
                        profile.WriteBoolGlobal("bTrial", true);
                        profile.StoreProfile();
                        labelMessageText.Text = "Your trial key has been validated.\n\nThanks!";
                        labelMessageText.Visible = true;
                        buttonOK.DialogResult = DialogResult.OK;
                        buttonOK.Visible = true;
                    }
                    else
                    {
                        // Both flags are cleared and OK returns No, so
                        // FormLicenseKey.ValidateLicenseKey reports failure.
                        profile.WriteBoolGlobal("bTrial", false);
                        profile.WriteBoolGlobal("bLicense", false);
                        profile.StoreProfile();
                        labelMessageText.Text = "Your license is invalid.\nCheck for any typos.";
                        labelMessageText.Visible = true;
                        buttonOK.DialogResult = DialogResult.No;
                        buttonOK.Visible = true;
                    }
                    break;

                case 2:
                    if (args.messageInteger == 2)
                    {
                        labelMessageText.Text = "Your request has been submitted.\nCheck your email box for a trial key.";
                        labelMessageText.Visible = true;
                        buttonOK.DialogResult = DialogResult.OK;
                        buttonOK.Visible = true;
                    }
                    else
                    {
                        labelMessageText.Text = "Your request was not submitted.\nPlease try again later.";
                        labelMessageText.Visible = true;
                        buttonOK.DialogResult = DialogResult.No;
                        buttonOK.Visible = true;
                    }
                    break;

                // Shows the message text exactly as it was passed in the event arguments.
                case 3:
                    labelMessageText.Text = args.messageText;
                    labelMessageText.Visible = true;
                    buttonOK.DialogResult = DialogResult.No;
                    buttonOK.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// No code is needed here: a modal form closes when a button whose DialogResult is not None
        /// is clicked, and OnUI_Event sets that value.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {

        }




        #endregion
    }
}
