/*
 * Lets the user type a license key as free text and shows it split across four read-only,
 * four-character boxes backed by the "sKey" profile entry. Typing strips dashes and spreads the
 * characters over the boxes. At 16 characters the user is asked to save, and saving writes sKey
 * and runs the same path as Continue. Continue treats the all-zeros key as "no key" and opens
 * FormEmailName to request a trial. Otherwise it stores the key and opens FormEmailName in
 * "validate" mode, closing this form with OK only when validation succeeds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace QuaviNor
{
    public class FormLicenseKey : Form
    {
        private System.Windows.Forms.Button buttonRequestTrialKey;
        private System.Windows.Forms.Label labelLicenseKey;
        private System.Windows.Forms.TextBox textBoxKey1;
        private System.Windows.Forms.TextBox textBoxKey2;
        private System.Windows.Forms.TextBox textBoxKey3;
        private System.Windows.Forms.TextBox textBoxKey4;
        private System.Windows.Forms.Button buttonTry;
        private System.Windows.Forms.Button buttonPurchase;
        private System.Windows.Forms.TextBox textBoxKey;

        private System.ComponentModel.IContainer components = null;

        // 
        // Clean up any resources being used.
        // 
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLicenseKey));
            this.buttonRequestTrialKey = new System.Windows.Forms.Button();
            this.labelLicenseKey = new System.Windows.Forms.Label();
            this.textBoxKey1 = new System.Windows.Forms.TextBox();
            this.textBoxKey2 = new System.Windows.Forms.TextBox();
            this.textBoxKey3 = new System.Windows.Forms.TextBox();
            this.textBoxKey4 = new System.Windows.Forms.TextBox();
            this.buttonTry = new System.Windows.Forms.Button();
            this.buttonPurchase = new System.Windows.Forms.Button();
            this.textBoxKey = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonRequestTrialKey
            // 
            this.buttonRequestTrialKey.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRequestTrialKey.BackgroundImage")));
            this.buttonRequestTrialKey.Location = new System.Drawing.Point(24, 95);
            this.buttonRequestTrialKey.Name = "buttonRequestTrialKey";
            this.buttonRequestTrialKey.Size = new System.Drawing.Size(206, 23);
            this.buttonRequestTrialKey.TabIndex = 6;
            this.buttonRequestTrialKey.Text = "Request a free trial license key";
            this.buttonRequestTrialKey.UseVisualStyleBackColor = true;
            this.buttonRequestTrialKey.Click += new System.EventHandler(this.buttonRequestTrialKey_Click);
            // 
            // labelLicenseKey
            // 
            this.labelLicenseKey.AutoSize = true;
            this.labelLicenseKey.BackColor = System.Drawing.Color.Transparent;
            this.labelLicenseKey.Location = new System.Drawing.Point(21, 22);
            this.labelLicenseKey.Name = "labelLicenseKey";
            this.labelLicenseKey.Size = new System.Drawing.Size(71, 13);
            this.labelLicenseKey.TabIndex = 7;
            this.labelLicenseKey.Text = "License Key :";
            // 
            // textBoxKey1
            // 
            this.textBoxKey1.BackColor = System.Drawing.Color.LightBlue;
            this.textBoxKey1.Location = new System.Drawing.Point(24, 64);
            this.textBoxKey1.MaxLength = 4;
            this.textBoxKey1.Name = "textBoxKey1";
            this.textBoxKey1.ReadOnly = true;
            this.textBoxKey1.Size = new System.Drawing.Size(47, 20);
            this.textBoxKey1.TabIndex = 2;
            this.textBoxKey1.TabStop = false;
            this.textBoxKey1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxKey1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxKey1_KeyUp);
            // 
            // textBoxKey2
            // 
            this.textBoxKey2.BackColor = System.Drawing.Color.LightBlue;
            this.textBoxKey2.Location = new System.Drawing.Point(77, 64);
            this.textBoxKey2.MaxLength = 4;
            this.textBoxKey2.Name = "textBoxKey2";
            this.textBoxKey2.ReadOnly = true;
            this.textBoxKey2.Size = new System.Drawing.Size(47, 20);
            this.textBoxKey2.TabIndex = 3;
            this.textBoxKey2.TabStop = false;
            this.textBoxKey2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxKey2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxKey2_KeyUp);
            // 
            // textBoxKey3
            // 
            this.textBoxKey3.BackColor = System.Drawing.Color.LightBlue;
            this.textBoxKey3.Location = new System.Drawing.Point(130, 64);
            this.textBoxKey3.MaxLength = 4;
            this.textBoxKey3.Name = "textBoxKey3";
            this.textBoxKey3.ReadOnly = true;
            this.textBoxKey3.Size = new System.Drawing.Size(47, 20);
            this.textBoxKey3.TabIndex = 4;
            this.textBoxKey3.TabStop = false;
            this.textBoxKey3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxKey3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxKey3_KeyUp);
            // 
            // textBoxKey4
            // 
            this.textBoxKey4.BackColor = System.Drawing.Color.LightBlue;
            this.textBoxKey4.Location = new System.Drawing.Point(183, 64);
            this.textBoxKey4.MaxLength = 4;
            this.textBoxKey4.Name = "textBoxKey4";
            this.textBoxKey4.ReadOnly = true;
            this.textBoxKey4.Size = new System.Drawing.Size(47, 20);
            this.textBoxKey4.TabIndex = 5;
            this.textBoxKey4.TabStop = false;
            this.textBoxKey4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxKey4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxKey4_KeyUp);
            // 
            // buttonTry
            // 
            this.buttonTry.Location = new System.Drawing.Point(155, 171);
            this.buttonTry.Name = "buttonTry";
            this.buttonTry.Size = new System.Drawing.Size(75, 23);
            this.buttonTry.TabIndex = 8;
            this.buttonTry.Text = "Continue";
            this.buttonTry.UseVisualStyleBackColor = true;
            this.buttonTry.Click += new System.EventHandler(this.buttonTry_Click);
            // 
            // buttonPurchase
            // 
            this.buttonPurchase.Location = new System.Drawing.Point(24, 124);
            this.buttonPurchase.Name = "buttonPurchase";
            this.buttonPurchase.Size = new System.Drawing.Size(206, 23);
            this.buttonPurchase.TabIndex = 7;
            this.buttonPurchase.Text = "Price and Ordering Options";
            this.buttonPurchase.UseVisualStyleBackColor = true;
            this.buttonPurchase.Click += new System.EventHandler(this.buttonPurchase_Click);
            // 
            // textBoxKey
            // 
            this.textBoxKey.Location = new System.Drawing.Point(24, 38);
            this.textBoxKey.Name = "textBoxKey";
            this.textBoxKey.Size = new System.Drawing.Size(206, 20);
            this.textBoxKey.TabIndex = 0;
            this.textBoxKey.TextChanged += new System.EventHandler(this.textBoxKey_TextChanged);
            // 
            // FormLicenseKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(257, 230);
            this.Controls.Add(this.textBoxKey);
            this.Controls.Add(this.buttonPurchase);
            this.Controls.Add(this.buttonTry);
            this.Controls.Add(this.textBoxKey4);
            this.Controls.Add(this.textBoxKey3);
            this.Controls.Add(this.textBoxKey2);
            this.Controls.Add(this.textBoxKey1);
            this.Controls.Add(this.labelLicenseKey);
            this.Controls.Add(this.buttonRequestTrialKey);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLicenseKey";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "User Registration";
            this.Load += new System.EventHandler(this.FormReg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Main

        /// <summary>
        /// Last key loaded from the profile, in the constructor or when the entry box is emptied;
        /// the saved key is built from the four boxes, not from this field.
        /// </summary>
        public string sKey = string.Empty;
        private YProfile profile;

        public FormLicenseKey(YProfile profile)
        {
            
            InitializeComponent();

            this.profile = profile;
            // All zeros is the default when no key is stored and the "no key" marker in
            // buttonTryAction; a stored value that does not split into exactly four parts, e.g.
            // "ABCD-EFGH", empties and hides the boxes.
            sKey = profile.GetStringGlobal("sKey", "0000-0000-0000-0000");
            string[] parts = sKey.Split('-');
            if (parts.Length == 4)
            {
                textBoxKey1.Text = parts[0];
                textBoxKey2.Text = parts[1];
                textBoxKey3.Text = parts[2];
                textBoxKey4.Text = parts[3];
                textBoxKey1.Visible = true;
                textBoxKey2.Visible = true;
                textBoxKey3.Visible = true;
                textBoxKey4.Visible = true;
            }
            else
            {
                textBoxKey1.Text = "";
                textBoxKey2.Text = "";
                textBoxKey3.Text = "";
                textBoxKey4.Text = "";
                textBoxKey1.Visible = false;
                textBoxKey2.Visible = false;
                textBoxKey3.Visible = false;
                textBoxKey4.Visible = false;
            }

            // The four boxes are display only; all key input comes through textBoxKey.
            textBoxKey1.Enabled = false;
            textBoxKey2.Enabled = false;
            textBoxKey3.Enabled = false;
            textBoxKey4.Enabled = false;

        }

        private void buttonRequestTrialKey_Click(object sender, EventArgs e)
        {
            RequestTrialKey();
        }

        /// <summary>
        /// The submit button keeps its default text, so FormEmailName takes its trial-request path;
        /// this method ignores the dialog's result.
        /// </summary>
        private void RequestTrialKey()
        {
            DialogResult result = DialogResult.None;
            FormEmailName formEmailName = new FormEmailName(profile);
            formEmailName.StartPosition = FormStartPosition.CenterScreen;
            formEmailName.TopMost = true;
            formEmailName.Text = "Request Trial Key";
            formEmailName.ShowInTaskbar = false;
            formEmailName.Icon = (Icon)profile.GetObjectGlobal("$this.Icon");
            formEmailName.ShowIcon = true;
            result = formEmailName.ShowDialog();
        }

        /// <summary>
        /// Moves focus forward once a box holds four non-blank characters; the fourth box passes
        /// focus to the trial key button.
        /// </summary>
        private void textBoxKey1_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBoxKey1.Text.Trim().Length == 4)
                textBoxKey2.Focus();
        }

        private void textBoxKey2_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBoxKey2.Text.Trim().Length == 4)
                textBoxKey3.Focus();
        }

        private void textBoxKey3_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBoxKey3.Text.Trim().Length == 4)
                textBoxKey4.Focus();
        }

        private void textBoxKey4_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBoxKey4.Text.Trim().Length == 4)
                buttonRequestTrialKey.Focus();
        }

        private void FormReg_Load(object sender, EventArgs e)
        {
            textBoxKey1.Focus();
        }

        private void buttonTry_Click(object sender, EventArgs e)
        {
            buttonTryAction();
        }

        /// <summary>
        /// The 16 check uses untrimmed lengths, but the key is built from trimmed text. If the
        /// total is not 16, for example "ABCD","EFGH","IJ","" giving 10, the stored key is reset to
        /// all zeros.
        /// </summary>
        private void buttonTryAction()
        {
            if ((textBoxKey1.Text.Length + textBoxKey2.Text.Length + textBoxKey3.Text.Length + textBoxKey4.Text.Length) == 16)
            {
                string partialKey = string.Format("{0}-{1}-{2}-{3}", textBoxKey1.Text.Trim(), textBoxKey2.Text.Trim(), textBoxKey3.Text.Trim(), textBoxKey4.Text.Trim());
                // All zeros means no key was entered, so a trial request is offered and sKey is
                // not written.
                if (partialKey.Equals("0000-0000-0000-0000"))
                {
                    RequestTrialKey();
                }
                else
                {
                    // Written before validating because FormEmailName's worker reads sKey from the
                    // profile; the key stays stored even if validation fails.
                    profile.WriteStringGlobal("sKey", partialKey);
                    if (ValidateLicenseKey())
                    {
                        // Setting DialogResult on a modal form closes it and returns OK to whoever
                        // opened it.
                        DialogResult = DialogResult.OK;
                    }
                }
            }
            else
                profile.WriteStringGlobal("sKey", "0000-0000-0000-0000");
       }

        private void buttonPurchase_Click(object sender, EventArgs e)
        {
            // Clearing TopMost lets the window started by Process.Start come in front of this
            // form.
            TopMost = false;
            Process.Start(profile.GetStringGlobal("sPurchaseLink"));
        }

        /// <summary>
        /// Returns true only when FormEmailName closes with OK, which its OnUI_Event sets for a
        /// validated license or trial key; closing that dialog any other way gives false.
        /// </summary>
        bool ValidateLicenseKey()
        {
            DialogResult result = DialogResult.None;
            FormEmailName formEmailName = new FormEmailName(profile);
            formEmailName.StartPosition = FormStartPosition.CenterScreen;
            formEmailName.TopMost = true;
            formEmailName.Text = "Email validation is required.";
            formEmailName.ShowInTaskbar = false;
            formEmailName.Icon = (Icon)profile.GetObjectGlobal("$this.Icon");
            formEmailName.ShowIcon = true;
            // This text becomes FormEmailName's requestedAction and switches it to the validate
            // path.
            formEmailName.buttonSubmitRequest.Text = "validate";
            result = formEmailName.ShowDialog();
            if (DialogResult.OK != result)
            {
                return false;
            }

            return true;
        }

        private void textBoxKey_TextChanged(object sender, EventArgs e)
        {
            // Trims and removes dashes, e.g. " ABCD-EFGH-IJ " becomes "ABCDEFGHIJ", 10 characters.
            string licenceKey = textBoxKey.Text;
            licenceKey = licenceKey.Trim();
            licenceKey = licenceKey.Replace("-", "");

            // An empty entry restores the boxes from the profile. This branch also runs when the
            // handler itself sets textBoxKey.Text to "" below, because that raises TextChanged
            // again.
            if (0 == licenceKey.Length)
            {
                textBoxKey.Text = "";
                sKey = profile.GetStringGlobal("sKey");
                string[] parts = sKey.Split('-');
                if (parts.Length == 4)
                {
                    textBoxKey1.Text = parts[0];
                    textBoxKey2.Text = parts[1];
                    textBoxKey3.Text = parts[2];
                    textBoxKey4.Text = parts[3];
                    textBoxKey1.Visible = true;
                    textBoxKey2.Visible = true;
                    textBoxKey3.Visible = true;
                    textBoxKey4.Visible = true;
                }
                else
                {
                    textBoxKey1.Text = "";
                    textBoxKey2.Text = "";
                    textBoxKey3.Text = "";
                    textBoxKey4.Text = "";
                    textBoxKey1.Visible = false;
                    textBoxKey2.Visible = false;
                    textBoxKey3.Visible = false;
                    textBoxKey4.Visible = false;
                }
            }
            else
            {
                textBoxKey1.Visible = true;
                textBoxKey2.Visible = true;
                textBoxKey3.Visible = true;
                textBoxKey4.Visible = true;
            }

            try
            {
                // Rebuilds the boxes from scratch on each change: characters 1–4, 5–8, 9–12 and
                // 13–16 go to boxes 1–4, and characters past 16 are ignored. "ABCDEFGHIJ" gives
                // "ABCD", "EFGH", "IJ" and "".
                for (int i = 1; i <= licenceKey.Length; ++i)
                {
                    if (i == 1)
                    {
                        textBoxKey1.Text = "";
                        textBoxKey2.Text = "";
                        textBoxKey3.Text = "";
                        textBoxKey4.Text = "";
                    }
                    if (i <= 4)
                        textBoxKey1.Text = licenceKey.Substring(0, i);
                    if (i == 4)
                    {
                        textBoxKey2.Text = "";
                        textBoxKey3.Text = "";
                        textBoxKey4.Text = "";
                    }

                    if (i > 4 && i <= 8)
                        textBoxKey2.Text = licenceKey.Substring(4, i - 4);
                    if (i == 8)
                    {
                        textBoxKey3.Text = "";
                        textBoxKey4.Text = "";
                    }

                    if (i > 8 && i <= 12)
                        textBoxKey3.Text = licenceKey.Substring(8, i - 8);
                    if (i == 13)
                    {
                        textBoxKey4.Text = "";
                    }

                    if (i > 12 && i <= 16)
                        textBoxKey4.Text = licenceKey.Substring(12, i - 12);

                }
            }
            catch (System.ArgumentOutOfRangeException ex)
            {
                // Exceptions are only written to debug output; the save prompt below still runs
                // afterwards.
                Debug.WriteLine("Start ArgumentOutOfRangeException in FormLiecenseKey");
                Debug.WriteLine(ex.Message);
                Debug.WriteLine("Stop ArgumentOutOfRangeException in FormLiecenseKey");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception in FormLiecenseKey");
                Debug.WriteLine(ex.Message);
            }

            // At 16 or more characters the prompt offers the key built from the boxes, which holds
            // only the first 16 characters.
            if (licenceKey.Length >= 16)
            {
                string partialKey = string.Format("{0}-{1}-{2}-{3}", textBoxKey1.Text.Trim(), textBoxKey2.Text.Trim(), textBoxKey3.Text.Trim(), textBoxKey4.Text.Trim());
                string message = string.Format("Would you like to save this key?\n{0}", partialKey);
                if (DialogResult.Yes == MessageBox.Show(message, "License Key Modified", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    partialKey = string.Format("{0}-{1}-{2}-{3}", textBoxKey1.Text.Trim(), textBoxKey2.Text.Trim(), textBoxKey3.Text.Trim(), textBoxKey4.Text.Trim());
                    // Clearing the entry box re-enters this handler with empty text, which reloads
                    // the boxes from the key just saved before buttonTryAction checks them.
                    profile.WriteStringGlobal("sKey", partialKey);
                    textBoxKey.Text = "";
                    buttonTryAction();
                }
                else
                {
                    // On No, the boxes are restored to the stored key, both by the re-entered
                    // handler and by the split below.
                    textBoxKey.Text = "";
                    partialKey = profile.GetStringGlobal("sKey");
                    string[] parts = partialKey.Split('-');
                    if (parts.Length == 4)
                    {
                        textBoxKey1.Text = parts[0];
                        textBoxKey2.Text = parts[1];
                        textBoxKey3.Text = parts[2];
                        textBoxKey4.Text = parts[3];
                        textBoxKey1.Visible = true;
                        textBoxKey2.Visible = true;
                        textBoxKey3.Visible = true;
                        textBoxKey4.Visible = true;
                    }
                }
            }
        }


        #endregion
    }
}
