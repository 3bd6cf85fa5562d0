/*
 * Modal prompt that asks the user to press the programming button of a KNX device and then
 * confirm. OKButton_Click closes it with DialogResult.OK. ShowDialog puts the system information
 * icon in place just before display, and the Shown handler focuses OK so that Enter confirms.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SupportLibrary.Numbers;

namespace Config_Tool.Dialogs
{
    public class cScanKNXBusDialog : System.Windows.Forms.Form
    {
        #region Windows Designer Variables

        private System.ComponentModel.IContainer components;
        private Label CommunicationLabel1;
        private Button OKButton;
        private Label PressProgramButtonLabel;
        private System.Windows.Forms.Label InfoIconLabel;

        #endregion

        #region Public Methods

        public cScanKNXBusDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns OK from OKButton_Click, or Cancel if the window is closed in another way.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowDialog()
        {
            // Set up icon

            InfoIconLabel.Image = System.Drawing.SystemIcons.Information.ToBitmap();

            // Wait for dialog to close

            return base.ShowDialog();
        }
        #endregion

        #region Private Methods

        private void OKButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        private void cScanKNXBusDialog_Shown(object sender, EventArgs e)
        {
            OKButton.Focus();
        }

        #endregion

        #region Windows Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CommunicationLabel1 = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.PressProgramButtonLabel = new System.Windows.Forms.Label();
            this.InfoIconLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // CommunicationLabel1
            // 
            this.CommunicationLabel1.AutoSize = true;
            this.CommunicationLabel1.Location = new System.Drawing.Point(12, 9);
            this.CommunicationLabel1.Name = "CommunicationLabel1";
            this.CommunicationLabel1.Size = new System.Drawing.Size(0, 13);
            this.CommunicationLabel1.TabIndex = 0;
            this.CommunicationLabel1.Tag = "";
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.OKButton.Location = new System.Drawing.Point(12, 87);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(370, 23);
            this.OKButton.TabIndex = 2;
            this.OKButton.Tag = "SCAN_KNX_TXT_2";
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // PressProgramButtonLabel
            // 
            this.PressProgramButtonLabel.Location = new System.Drawing.Point(59, 9);
            this.PressProgramButtonLabel.Name = "PressProgramButtonLabel";
            this.PressProgramButtonLabel.Size = new System.Drawing.Size(323, 54);
            this.PressProgramButtonLabel.TabIndex = 1;
            this.PressProgramButtonLabel.Tag = "SCAN_KNX_TXT_1";
            this.PressProgramButtonLabel.Text = "Bitte drücken Sie den Programmiertaster des zu indentifizierenden KNX Gerätes.\r\n\r\n" +
        "Klicken Sie dann OK.";
            // 
            // InfoIconLabel
            // 
            this.InfoIconLabel.Location = new System.Drawing.Point(12, 9);
            this.InfoIconLabel.Name = "InfoIconLabel";
            this.InfoIconLabel.Size = new System.Drawing.Size(35, 54);
            this.InfoIconLabel.TabIndex = 0;
            // 
            // cScanKNXBusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 122);
            this.Controls.Add(this.InfoIconLabel);
            this.Controls.Add(this.PressProgramButtonLabel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CommunicationLabel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "cScanKNXBusDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "SCAN_KNX_TXT_0";
            this.Text = "Suche KNX Bus";
            this.Shown += new System.EventHandler(this.cScanKNXBusDialog_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
