/*
 * A modal dialog for choosing a KNX interface from TORRILOR.cTORRILOR and editing the low-priority
 * wait time. ShowDialog loads the current setting and wait times, fills the combo box and shows
 * the form. Only on OK does it write the chosen setting back and store the settings. The combo box
 * holds the setting objects themselves, so handlers cast items back to cConnectionSettingTORRILOR.
 * TestResultButton acts as a status lamp: list rebuilds and selection changes reset it, and only
 * the test button sets it to pass or fail.
 */
using System;
using System.Windows.Forms;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Dialogs
{
    public class cCommunicationDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button InterfaceConfigButton;
        private System.Windows.Forms.ComboBox InterfaceSelectBox;
        private System.Windows.Forms.GroupBox CommunicationSelectGroup;
        private System.Windows.Forms.Button InterfaceTestButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button AbortButton;
        private System.Windows.Forms.Button TestResultButton;
        private System.Windows.Forms.GroupBox CommunicationSettingsGroup;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox LowPriorityWaitTimeText;

        /// <summary>
        /// Hides Form.ShowDialog, so only calls made through a cCommunicationDialog reference run
        /// this load-and-save logic.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            int low_priority_wait_time = 0;
            int high_priority_wait_time = 0;
            int high_prio_preperation_time = 0;
            // The three wait times are filled by reference. The two high-priority values are not
            // shown in the form and are passed back unchanged on OK.
            TORRILOR.cConnectionSettingTORRILOR setting = TORRILOR.cTORRILOR.GetCurrentConnectionSetting(ref low_priority_wait_time, ref high_priority_wait_time, ref high_prio_preperation_time);

            UpdateConnectionList(setting);

            LowPriorityWaitTimeText.Text = low_priority_wait_time.ToString();

            DialogResult result = base.ShowDialog();

            if (result == DialogResult.OK)
            {
                // No selection yields a null setting, which is still handed to
                // SetCurrentConnectionSetting.
                setting = null;
                if (InterfaceSelectBox.SelectedIndex > -1)
                    setting = (TORRILOR.cConnectionSettingTORRILOR)InterfaceSelectBox.Items[InterfaceSelectBox.SelectedIndex];

                // Text that is not a valid integer throws and is ignored, so the loaded value is
                // kept. Negative numbers are clamped, so "-5" becomes 0.
                try
                {
                    int value = Convert.ToInt32(LowPriorityWaitTimeText.Text);
                    if (value < 0)
                        value = 0;
                    low_priority_wait_time = value;
                }
                catch
                {
                }

                // A refused setting only shows a localized warning; StoreSettings is still called
                // afterwards.
                if (!TORRILOR.cTORRILOR.SetCurrentConnectionSetting(setting, low_priority_wait_time, high_priority_wait_time, high_prio_preperation_time))
                    MessageBox.Show(cLanguageHandler.GetLanguageItem("COM_TXT_8"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                TORRILOR.cTORRILOR.StoreSettings();
            }

            return result;
        }

        private void InterfaceConfigButton_Click(object sender, EventArgs e)
        {
            // Remembered so that when interface selection returns null, the rebuilt list restores
            // the previous choice.
            TORRILOR.cConnectionSettingTORRILOR old_setting = null;
            if (InterfaceSelectBox.SelectedIndex > -1)
                old_setting = (TORRILOR.cConnectionSettingTORRILOR)InterfaceSelectBox.Items[InterfaceSelectBox.SelectedIndex];
            TORRILOR.cConnectionSettingTORRILOR setting = TORRILOR.cTORRILOR.SelectKNXInterface();
            if (setting != null)
                UpdateConnectionList(setting);
            else
                UpdateConnectionList(old_setting);
        }

        private void InterfaceTestButton_Click(object sender, EventArgs e)
        {
            TestResultButton.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            TestResultButton.Text = cLanguageHandler.SetAndGetLanguageItem(TestResultButton, "NONE");

            // Disabling the form and calling Refresh paints the reset lamp and the disabled state
            // before the test call below, whose result is used inline on the UI thread.
            this.Enabled = false;
            this.Refresh();

            TORRILOR.cConnectionSettingTORRILOR setting = null;
            if (InterfaceSelectBox.SelectedIndex > -1)
                setting = (TORRILOR.cConnectionSettingTORRILOR)InterfaceSelectBox.Items[InterfaceSelectBox.SelectedIndex];

            if (TORRILOR.cTORRILOR.TestKNXInterface(setting))
            {
                TestResultButton.BackColor = System.Drawing.Color.LimeGreen;
                TestResultButton.Text = cLanguageHandler.SetAndGetLanguageItem(TestResultButton, "OK");
            }
            else
            {
                TestResultButton.BackColor = System.Drawing.Color.Red;
                TestResultButton.Text = cLanguageHandler.SetAndGetLanguageItem(TestResultButton, "FAIL");
            }

            this.Enabled = true;
        }

        /// <summary>
        /// Rebuilds the list from GetKNXInterfaces and selects the entry equal to selected_setting,
        /// else the first entry, else none. For example, three interfaces with a match at index 2
        /// select index 2, no match selects 0, and a null or empty array leaves the index at -1.
        /// </summary>
        private void UpdateConnectionList(TORRILOR.cConnectionSettingTORRILOR selected_setting)
        {
            InterfaceSelectBox.Items.Clear();
            InterfaceSelectBox.Text = "";

            int default_selected_index = -1;

            TORRILOR.cConnectionSettingTORRILOR[] connections = TORRILOR.cTORRILOR.GetKNXInterfaces();
            if (connections != null)
            {
                if (connections.Length > 0)
                    default_selected_index = 0;

                for (int i = 0; i < connections.Length; i++)
                {
                    // If several entries equal selected_setting, the last one wins.
                    if (connections[i].Equals(selected_setting))
                        default_selected_index = i;
                    InterfaceSelectBox.Items.Add(connections[i]);
                }
            }

            try
            {
                // Setting SelectedIndex raises SelectedIndexChanged when the index changes; any
                // exception from it is swallowed so the rebuild carries on.
                if ((default_selected_index >= 0) && (default_selected_index < InterfaceSelectBox.Items.Count))
                    InterfaceSelectBox.SelectedIndex = default_selected_index;
                else
                    InterfaceSelectBox.SelectedIndex = -1;
            }
            catch
            { }

            // Reset here as well, because setting the index to -1 after the clear raises no change
            // event.
            TestResultButton.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            TestResultButton.Text = cLanguageHandler.SetAndGetLanguageItem(TestResultButton, "NONE");
        }

        private void InterfaceSelectBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A test result belongs to the previously selected interface, so any change of
            // selection clears it.
            TestResultButton.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            TestResultButton.Text = cLanguageHandler.SetAndGetLanguageItem(TestResultButton, "NONE");
        }

        public cCommunicationDialog() : base()
        {
            InitializeComponent();
        }

        private void cCommunicationDialog_Shown(object sender, EventArgs e)
        {
            InterfaceSelectBox.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OKButton and AbortButton carry DialogResult values, so clicking either closes the modal
        /// form with OK or Cancel without a click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.InterfaceConfigButton = new System.Windows.Forms.Button();
            this.InterfaceSelectBox = new System.Windows.Forms.ComboBox();
            this.CommunicationSelectGroup = new System.Windows.Forms.GroupBox();
            this.TestResultButton = new System.Windows.Forms.Button();
            this.InterfaceTestButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.AbortButton = new System.Windows.Forms.Button();
            this.CommunicationSettingsGroup = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LowPriorityWaitTimeText = new System.Windows.Forms.TextBox();
            this.CommunicationSelectGroup.SuspendLayout();
            this.CommunicationSettingsGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // InterfaceConfigButton
            // 
            this.InterfaceConfigButton.AutoEllipsis = true;
            this.InterfaceConfigButton.Location = new System.Drawing.Point(322, 19);
            this.InterfaceConfigButton.Name = "InterfaceConfigButton";
            this.InterfaceConfigButton.Size = new System.Drawing.Size(42, 21);
            this.InterfaceConfigButton.TabIndex = 1;
            this.InterfaceConfigButton.Tag = "";
            this.InterfaceConfigButton.Text = "...";
            this.InterfaceConfigButton.UseVisualStyleBackColor = true;
            this.InterfaceConfigButton.Click += new System.EventHandler(this.InterfaceConfigButton_Click);
            // 
            // InterfaceSelectBox
            // 
            this.InterfaceSelectBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.InterfaceSelectBox.FormattingEnabled = true;
            this.InterfaceSelectBox.Location = new System.Drawing.Point(6, 19);
            this.InterfaceSelectBox.Name = "InterfaceSelectBox";
            this.InterfaceSelectBox.Size = new System.Drawing.Size(310, 21);
            this.InterfaceSelectBox.TabIndex = 0;
            this.InterfaceSelectBox.SelectedIndexChanged += new System.EventHandler(this.InterfaceSelectBox_SelectedIndexChanged);
            // 
            // CommunicationSelectGroup
            // 
            this.CommunicationSelectGroup.Controls.Add(this.TestResultButton);
            this.CommunicationSelectGroup.Controls.Add(this.InterfaceSelectBox);
            this.CommunicationSelectGroup.Controls.Add(this.InterfaceTestButton);
            this.CommunicationSelectGroup.Controls.Add(this.InterfaceConfigButton);
            this.CommunicationSelectGroup.Location = new System.Drawing.Point(12, 9);
            this.CommunicationSelectGroup.Name = "CommunicationSelectGroup";
            this.CommunicationSelectGroup.Size = new System.Drawing.Size(370, 76);
            this.CommunicationSelectGroup.TabIndex = 0;
            this.CommunicationSelectGroup.TabStop = false;
            this.CommunicationSelectGroup.Tag = "COM_TXT_1";
            this.CommunicationSelectGroup.Text = "Kommunikationsschnittstelle wählen:";
            // 
            // TestResultButton
            // 
            this.TestResultButton.AccessibleDescription = "NONE";
            this.TestResultButton.Enabled = false;
            this.TestResultButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.TestResultButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F);
            this.TestResultButton.Location = new System.Drawing.Point(322, 46);
            this.TestResultButton.Name = "TestResultButton";
            this.TestResultButton.Size = new System.Drawing.Size(42, 21);
            this.TestResultButton.TabIndex = 3;
            this.TestResultButton.Tag = "COM_TXT_3_AccessDesc";
            this.TestResultButton.Text = "OK";
            this.TestResultButton.UseVisualStyleBackColor = true;
            // 
            // InterfaceTestButton
            // 
            this.InterfaceTestButton.AutoEllipsis = true;
            this.InterfaceTestButton.Location = new System.Drawing.Point(6, 46);
            this.InterfaceTestButton.Name = "InterfaceTestButton";
            this.InterfaceTestButton.Size = new System.Drawing.Size(310, 21);
            this.InterfaceTestButton.TabIndex = 2;
            this.InterfaceTestButton.Tag = "COM_TXT_2";
            this.InterfaceTestButton.Text = "Schnittstelle testen";
            this.InterfaceTestButton.UseVisualStyleBackColor = true;
            this.InterfaceTestButton.Click += new System.EventHandler(this.InterfaceTestButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(12, 147);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(182, 23);
            this.OKButton.TabIndex = 2;
            this.OKButton.Tag = "COM_TXT_6";
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // AbortButton
            // 
            this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AbortButton.Location = new System.Drawing.Point(200, 147);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(182, 23);
            this.AbortButton.TabIndex = 3;
            this.AbortButton.Tag = "COM_TXT_7";
            this.AbortButton.Text = "Abbrechen";
            this.AbortButton.UseVisualStyleBackColor = true;
            // 
            // CommunicationSettingsGroup
            // 
            this.CommunicationSettingsGroup.Controls.Add(this.label1);
            this.CommunicationSettingsGroup.Controls.Add(this.LowPriorityWaitTimeText);
            this.CommunicationSettingsGroup.Location = new System.Drawing.Point(12, 91);
            this.CommunicationSettingsGroup.Name = "CommunicationSettingsGroup";
            this.CommunicationSettingsGroup.Size = new System.Drawing.Size(370, 47);
            this.CommunicationSettingsGroup.TabIndex = 1;
            this.CommunicationSettingsGroup.TabStop = false;
            this.CommunicationSettingsGroup.Tag = "COM_TXT_4";
            this.CommunicationSettingsGroup.Text = "Kommunikationseinstellungen wählen:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 13);
            this.label1.TabIndex = 0;
            this.label1.Tag = "COM_TXT_5";
            this.label1.Text = "Wartezeit bei niedrigprioren Kommandos (in ms):";
            // 
            // LowPriorityWaitTimeText
            // 
            this.LowPriorityWaitTimeText.Location = new System.Drawing.Point(322, 19);
            this.LowPriorityWaitTimeText.Name = "LowPriorityWaitTimeText";
            this.LowPriorityWaitTimeText.Size = new System.Drawing.Size(42, 20);
            this.LowPriorityWaitTimeText.TabIndex = 1;
            // 
            // cCommunicationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 182);
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CommunicationSettingsGroup);
            this.Controls.Add(this.CommunicationSelectGroup);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "cCommunicationDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "COM_TXT_0";
            this.Text = "Kommunikation";
            this.Shown += new System.EventHandler(this.cCommunicationDialog_Shown);
            this.CommunicationSelectGroup.ResumeLayout(false);
            this.CommunicationSettingsGroup.ResumeLayout(false);
            this.CommunicationSettingsGroup.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
