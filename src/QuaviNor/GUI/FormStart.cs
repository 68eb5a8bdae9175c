/*
 * Shows a fixed-size, top-most "Trial Version" dialog with four choices: enter a license, open
 * price and ordering information, open the website link, or continue with the trial. The caller
 * must set message before the form loads, because Load copies it into the text box. The profile
 * supplies the purchase link when the form is constructed, and the license flag after
 * registration.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaviNor.GUI.Properties;

namespace QuaviNor.GUI {
    public class FormStart : Form
    {
        private System.ComponentModel.IContainer components;
        private Button buttonEnterLicense;
        private Button buttonTryFirst;
        private RichTextBox richTextBoxMessage;
        private LinkLabel linkLabelQuaviNor;
        private Button buttonShowLicensePurchase;

        private YProfile profile;
        public string message;
        private string purchaseLink;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStart));
            this.buttonEnterLicense = new Button();
            this.buttonTryFirst = new Button();
            this.richTextBoxMessage = new RichTextBox();
            this.linkLabelQuaviNor = new LinkLabel();
            this.buttonShowLicensePurchase = new Button();
            SuspendLayout();
            // 
            // buttonEnterLicense
            // 
            this.buttonEnterLicense.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.buttonEnterLicense.BackgroundImage = ((Image)(resources.GetObject("buttonEnterLicense.BackgroundImage")));
            this.buttonEnterLicense.Location = new Point(15, 159);
            this.buttonEnterLicense.Name = "buttonEnterLicense";
            this.buttonEnterLicense.Size = new Size(327, 23);
            this.buttonEnterLicense.TabIndex = 0;
            this.buttonEnterLicense.Text = "Enter Your License Key";
            this.buttonEnterLicense.UseVisualStyleBackColor = true;
            this.buttonEnterLicense.Click += new EventHandler(this.buttonEnterLicense_Click);
            // 
            // buttonTryFirst
            // 
            this.buttonTryFirst.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonTryFirst.BackgroundImage = ((Image)(resources.GetObject("buttonTryFirst.BackgroundImage")));
            this.buttonTryFirst.Location = new Point(255, 200);
            this.buttonTryFirst.Name = "buttonTryFirst";
            this.buttonTryFirst.Size = new Size(87, 27);
            this.buttonTryFirst.TabIndex = 1;
            this.buttonTryFirst.Text = "Try First";
            this.buttonTryFirst.UseVisualStyleBackColor = true;
            this.buttonTryFirst.Click += new EventHandler(this.buttonTryFirst_Click);
            // 
            // richTextBoxMessage
            // 
            this.richTextBoxMessage.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.richTextBoxMessage.BackColor = Color.Azure;
            this.richTextBoxMessage.BorderStyle = BorderStyle.None;
            this.richTextBoxMessage.Cursor = Cursors.Arrow;
            this.richTextBoxMessage.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxMessage.ForeColor = Color.Black;
            this.richTextBoxMessage.Location = new Point(15, 17);
            this.richTextBoxMessage.Margin = new Padding(8);
            this.richTextBoxMessage.Name = "richTextBoxMessage";
            this.richTextBoxMessage.Size = new Size(327, 102);
            this.richTextBoxMessage.TabIndex = 4;
            this.richTextBoxMessage.Text = "";
            // 
            // linkLabelQuaviNor
            // 
            this.linkLabelQuaviNor.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.linkLabelQuaviNor.AutoSize = true;
            this.linkLabelQuaviNor.BackColor = Color.Transparent;
            this.linkLabelQuaviNor.Font = new Font("Tahoma", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelQuaviNor.Location = new Point(12, 203);
            this.linkLabelQuaviNor.Name = "linkLabelQuaviNor";
            this.linkLabelQuaviNor.Size = new Size(132, 18);
            this.linkLabelQuaviNor.TabIndex = 6;
            this.linkLabelQuaviNor.TabStop = true;
            this.linkLabelQuaviNor.Text = "www.vendor.example";
            this.linkLabelQuaviNor.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelQuaviNor_LinkClicked);
            // 
            // buttonShowLicensePurchase
            // 
            this.buttonShowLicensePurchase.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.buttonShowLicensePurchase.BackgroundImage = ((Image)(resources.GetObject("buttonShowLicensePurchase.BackgroundImage")));
            this.buttonShowLicensePurchase.Location = new Point(15, 130);
            this.buttonShowLicensePurchase.Name = "buttonShowLicensePurchase";
            this.buttonShowLicensePurchase.Size = new Size(327, 23);
            this.buttonShowLicensePurchase.TabIndex = 7;
            this.buttonShowLicensePurchase.Text = "Price and Ordering Options";
            this.buttonShowLicensePurchase.UseVisualStyleBackColor = true;
            this.buttonShowLicensePurchase.Click += new EventHandler(this.buttonPurchaseInfo_Click);
            // 
            // FormStart
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.BackgroundImage = global::QuaviNor.GUI.Properties.Resources.BlueSkinBG;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(354, 242);
            this.Controls.Add(this.buttonShowLicensePurchase);
            this.Controls.Add(this.linkLabelQuaviNor);
            this.Controls.Add(this.richTextBoxMessage);
            this.Controls.Add(this.buttonTryFirst);
            this.Controls.Add(this.buttonEnterLicense);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormStart";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Trial Version";
            this.TopMost = true;
            this.Load += new EventHandler(this.FormStart_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FormStart(YProfile profile)
        {
            this.profile = profile;
            // Read once from the profile's global strings, so a later change to the profile's link
            // does not reach an open form.
            purchaseLink = profile.GetStringGlobal("sPurchaseLink");

            InitializeComponent();
        }

        private void buttonEnterLicense_Click(object sender, EventArgs e)
        {
            ClassShowFormReg fa = new ClassShowFormReg();
            fa.Show(profile, this.TopMost);

            // The registration dialog runs first, and the global license flag is checked only
            // after it returns. If registration did not set the flag, DialogResult stays unset and
            // the start dialog remains open.
            if (profile.GetBoolGlobal("bLicense"))
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void buttonTryFirst_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void linkLabelQuaviNor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Cleared so the browser window being launched is not held behind this top-most
            // dialog.
            TopMost = false;
            System.Diagnostics.Process.Start("http://" + linkLabelQuaviNor.Text);
        }

        private void buttonPurchaseInfo_Click(object sender, EventArgs e)
        {
            TopMost = false;
            System.Diagnostics.Process.Start(purchaseLink);
        }

        private void FormStart_Load(object sender, EventArgs e)
        {
            richTextBoxMessage.Text = message;
        }
    }
}
