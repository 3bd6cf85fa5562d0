/*
 * Toggles the gateway's configuration mode. When the mode is off, ShowDialog asks for a password
 * and enables the mode only after a correct entry. When the mode is on, it is turned off at once
 * without showing the form. Either change invokes cApplicationHub's callback if one is set.
 */
using System;
using System.Windows.Forms;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Dialogs
{
    public class cConfigurationModeDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox CommunicationSelectGroup;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button AbortButton;
        private System.Windows.Forms.TextBox PasswordText;

        /// <summary>
        /// Comparison value taken from cApplicationHub.PasswordHash each time the dialog opens, so
        /// a later change there applies on the next opening.
        /// </summary>
        private string m_password_hash = "";

        public cConfigurationModeDialog() : base()
        {
            InitializeComponent();
        }

        public new DialogResult ShowDialog()
        {
            if (!TORRILOR.cTORRILOR.m_gateway.ConfigModeEnabled)
            {
                m_password_hash = cApplicationHub.PasswordHash;
                PasswordText.Text = "";
                DialogResult result = base.ShowDialog();
                if (result == DialogResult.OK)
                {
                    TORRILOR.cTORRILOR.m_gateway.ConfigModeEnabled = true;
                    if (cApplicationHub.m_config_mode_changed_callback != null)
                        cApplicationHub.m_config_mode_changed_callback();
                }
                return result;
            }
            else
            {
                // Before leaving configuration mode, all outputs are unselected at
                // cApplicationHub.UnselectedBrightness. OK is returned even though no form was
                // shown.
                TORRILOR.cTORRILOR.m_gateway.UnselectAllOutputs(cApplicationHub.UnselectedBrightness, null);
                TORRILOR.cTORRILOR.m_gateway.ConfigModeEnabled = false;
                if (cApplicationHub.m_config_mode_changed_callback != null)
                    cApplicationHub.m_config_mode_changed_callback();
                return DialogResult.OK;
            }
        }

        /// <summary>
        /// OKButton has no DialogResult, so the form closes only here, after ComparePassword
        /// accepts the entry. A wrong entry shows a warning and selects the text for retyping.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            if (cApplicationHub.ComparePassword(PasswordText.Text, m_password_hash))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show(cLanguageHandler.GetLanguageItem("CONFIG_TXT_4"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                PasswordText.Focus();
                PasswordText.SelectAll();
            }
        }

        private void PasswordText_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Pressing Return in the password box runs the same check as clicking OK, with null
            // sender and arguments.
            if (e.KeyCode == Keys.Return)
                OKButton_Click(null, null);
        }

        private void cConfigurationModeDialog_Shown(object sender, EventArgs e)
        {
            PasswordText.Focus();
        }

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
            this.CommunicationSelectGroup = new System.Windows.Forms.GroupBox();
            this.PasswordText = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.AbortButton = new System.Windows.Forms.Button();
            this.CommunicationSelectGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // CommunicationSelectGroup
            // 
            this.CommunicationSelectGroup.Controls.Add(this.PasswordText);
            this.CommunicationSelectGroup.Location = new System.Drawing.Point(12, 9);
            this.CommunicationSelectGroup.Name = "CommunicationSelectGroup";
            this.CommunicationSelectGroup.Size = new System.Drawing.Size(370, 56);
            this.CommunicationSelectGroup.TabIndex = 0;
            this.CommunicationSelectGroup.TabStop = false;
            this.CommunicationSelectGroup.Tag = "CONFIG_TXT_1";
            this.CommunicationSelectGroup.Text = "Passwort eingeben:";
            // 
            // PasswordText
            // 
            this.PasswordText.Font = new System.Drawing.Font("Arial", 14.25F);
            this.PasswordText.Location = new System.Drawing.Point(6, 19);
            this.PasswordText.Name = "PasswordText";
            this.PasswordText.PasswordChar = '*';
            this.PasswordText.Size = new System.Drawing.Size(358, 29);
            this.PasswordText.TabIndex = 0;
            this.PasswordText.Tag = "";
            this.PasswordText.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PasswordText_PreviewKeyDown);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.OKButton.Location = new System.Drawing.Point(12, 73);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(182, 23);
            this.OKButton.TabIndex = 1;
            this.OKButton.Tag = "CONFIG_TXT_2";
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // AbortButton
            // 
            this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AbortButton.Location = new System.Drawing.Point(200, 73);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(182, 23);
            this.AbortButton.TabIndex = 2;
            this.AbortButton.Tag = "CONFIG_TXT_3";
            this.AbortButton.Text = "Abbrechen";
            this.AbortButton.UseVisualStyleBackColor = true;
            // 
            // cConfigurationModeDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 108);
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CommunicationSelectGroup);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "cConfigurationModeDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "CONFIG_TXT_0";
            this.Text = "Konfigurationsmodus aktivieren";
            this.Shown += new System.EventHandler(this.cConfigurationModeDialog_Shown);
            this.CommunicationSelectGroup.ResumeLayout(false);
            this.CommunicationSelectGroup.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
