/*
 * Shows one message in a fixed, screen-centred dialog whose OK button, also the accept button,
 * closes it with DialogResult.OK. The constructor sizes the label to the wrapped text and grows
 * the form by the same amount.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuaviNor.GUI
{
    /// <summary>
    /// Message dialog of YMessageBox: the message, the title as caption and an OK button that
    /// closes it.
    /// </summary>
    public class FormMsgBox : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelMsg;
        private Button buttonOK;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// MaximumSize caps the label at 334 pixels wide with no height limit, so GetPreferredSize
        /// in the constructor wraps the text to that width.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMsg = new Label();
            this.buttonOK = new Button();
            SuspendLayout();
            // 
            // labelMsg
            // 
            this.labelMsg.AutoSize = false;
            this.labelMsg.Location = new Point(12, 20);
            this.labelMsg.MaximumSize = new Size(334, 0);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new Size(49, 13);
            this.labelMsg.TabIndex = 0;
            this.labelMsg.Text = "labelMsg";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(271, 72);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // FormMsgBox
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(358, 107);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelMsg);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMsgBox";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FormMsgBox(string msg, string title)
        {
            InitializeComponent();
            labelMsg.Text = msg;
            // The label takes the size of its wrapped text and the form grows by as much, so the
            // OK button, anchored to the bottom, stays below the whole message.
            int height = labelMsg.Height;
            labelMsg.Size = labelMsg.GetPreferredSize(labelMsg.MaximumSize);
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + labelMsg.Height - height);
            Text = title;
        }
    }
}
