/*
 * One tab of the configuration tool for finding and connecting to a KNX device and showing its
 * data. The scan button fills the address combo box from cTORRILOR.ScanEIBBus. The connect button
 * toggles between connecting to the entered address, with a progress dialog and a demo-gateway
 * check, and an ordered disconnect. After each change the property grid shows
 * cKNXDeviceProperties, whose getters read live from cTORRILOR.m_gateway.m_device, or is cleared
 * when no valid device is connected. The tab also builds toolbar buttons through CreateTools and
 * Tools, and retranslates itself and its dialogs through a callback it registers on
 * cApplicationHub in Init.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SupportLibrary.LanguageHandler;
using Config_Tool.Dialogs;
using SupportLibrary.Delegates;
using TORRILOR;

namespace Config_Tool.Tabs
{
    public class cConnectTab : UserControl
    {
        // Hilfsklasse für die PropertyGrid-Anzeige der Geräteeigenschaften
        class cKNXDeviceProperties
        {
            /// <summary>
            /// Each property's setter discards the value and each getter reads the device data
            /// again, so the grid shows current values on every refresh; the getters reach into
            /// cTORRILOR.m_gateway.m_device and are only shown while UpdateKNXDeviceInformation
            /// finds a valid connection. Each display name is given as a language key.
            /// </summary>
            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_0")]
            public String Manufacturer
            {
                get { return cTORRILOR.m_gateway.m_device.ManufacturerName; }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_1")]
            public String Device
            {
                get { return cTORRILOR.m_gateway.m_device.DeviceName; }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_2")]
            public String Outputs
            {
                get { return cTORRILOR.m_gateway.m_device.NumOutputsSupported.ToString(); }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_3")]
            public String Ballasts
            {
                get { return cTORRILOR.m_gateway.m_device.NumBallastsSupported.ToString(); }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_4")]
            public String Groups
            {
                get { return cTORRILOR.m_gateway.m_device.NumGroupsSupported.ToString(); }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_5")]
            public String ApplicationProgram
            {
                get { return cTORRILOR.m_gateway.m_device.ApplicationProgram; }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_6")]
            public String ApplicationVersion
            {
                get { return cTORRILOR.m_gateway.m_device.ApplicationVersion; }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_7")]
            public String ECUVersion
            {
                get { return cTORRILOR.m_gateway.m_device.ECUVersion; }
                set { }
            }

            [cApplicationHub.cDisplayName("CON_PROPERTY_HEADER_TXT_8")]
            public String FirmwareVersion
            {
                get { return cTORRILOR.m_gateway.m_device.FWVersion; }
                set { }
            }
        }

        /// <summary>
        /// A single static instance shared by every cConnectTab; it holds no data of its own.
        /// </summary>
        private static cKNXDeviceProperties m_knx_device_information = new cKNXDeviceProperties();

        private IContainer components = null;
        private GroupBox DeviceGroup;
        private GroupBox ConnectGroup;
        private Button ConnectKNXBtn;
        private Button ScanKNXBusBtn;
        private ComboBox PhysicalAddressSelectBox;
        private PropertyGrid KNXDevicePropertyGrid;

        // Übersetzbare Standardwerte
        private cCommunicationDialog m_communication_dialog = new cCommunicationDialog();
        private cDemoGatewayConfigDialog m_demo_gateway_config_dialog = new cDemoGatewayConfigDialog();
        private cScanKNXBusDialog m_scan_knx_bus_dialog = new cScanKNXBusDialog();

        /// <summary>
        /// The German texts are defaults; CreateTools gives each button a language key in Tag and
        /// shows only its image.
        /// </summary>
        private ToolStripButton m_communication = new ToolStripButton("Kommunikation");
        private ToolStripButton m_demo_device_config = new ToolStripButton("Demo Gateway konfigurieren");
        private ToolStripButton m_demo_device_program_button = new ToolStripButton("Demo Gateway Programmiertaste");

        /// <summary>
        /// Empty until CreateTools fills it; each further call to CreateTools would add the items
        /// and attach the Click handlers again.
        /// </summary>
        private List<ToolStripItem> m_tool_strip_items = new List<ToolStripItem>();

        /// <summary>
        /// Both constructors do the same work, this one without setting Text; the combo box is
        /// prefilled with the last connected address when one is stored, and Init registers the
        /// language callback.
        /// </summary>
        public cConnectTab() : base()
        {            
            InitializeComponent();
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            if (cApplicationHub.LastPhysicalAddress != "")
            {
                PhysicalAddressSelectBox.Items.Add(cApplicationHub.LastPhysicalAddress);
                PhysicalAddressSelectBox.SelectedIndex = 0;
            }

            Init();
        }

        public cConnectTab(string name) : base()
        {
            InitializeComponent();
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Text = name;

            if (cApplicationHub.LastPhysicalAddress != "")
            {
                PhysicalAddressSelectBox.Items.Add(cApplicationHub.LastPhysicalAddress);
                PhysicalAddressSelectBox.SelectedIndex = 0;
            }

            Init();
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        private void ScanKNXBusBtn_Click(object sender, EventArgs e)
        {
            // The whole tab is disabled and redrawn before the modal dialog so no other control
            // can be used during the scan; it is re-enabled at the end whatever the dialog result.
            Enabled = false;
            Refresh();
            if (m_scan_knx_bus_dialog.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                Refresh();
                PhysicalAddressSelectBox.Items.Clear();
                PhysicalAddressSelectBox.Text = "";
                int selected_id = -1;
                // A null result and an empty array both show the same information message and
                // leave nothing selected; with three addresses, for example, all three are listed
                // and index 0 is selected.
                string[] addresses = cTORRILOR.ScanEIBBus();
                if (addresses != null)
                {
                    if (addresses.Length > 0)
                    {
                        selected_id = 0;
                    }
                    else
                    {
                        MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_8"), ScanKNXBusBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    for (int i = 0; i < addresses.Length; i++)
                    {
                        PhysicalAddressSelectBox.Items.Add(addresses[i]);
                    }
                }
                else
                {
                    MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_8"), ScanKNXBusBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Hier eventuell gecashte Adresse setzen. Mit try-catch, falls außerhalb des Arrays
                try
                {
                    if (selected_id >= 0 && selected_id < PhysicalAddressSelectBox.Items.Count)
                    {
                        PhysicalAddressSelectBox.SelectedIndex = selected_id;
                    }
                    else
                    {
                        PhysicalAddressSelectBox.SelectedIndex = -1;
                    }
                }
                catch
                {
                }
            }
            Cursor.Current = Cursors.Arrow;
            Enabled = true;
            Refresh();
            ScanKNXBusBtn.Focus();
        }

        private void ConnectKNXBtn_Click(object sender, EventArgs e)
        {
            // Gerät (nicht) verbinden
            if (!cTORRILOR.IsConnected())
            {
                // Demo parameters are reloaded on each connect attempt; if the entered address is
                // the demo gateway's, the demo configuration dialog must end with OK or the
                // connect is abandoned.
                cTORRILOR.cDemoProperties.LoadDemoParameters(cApplicationHub.CONFIG_PATH + "\\demo.cfg");
                if (cTORRILOR.cDemoProperties.m_demo_gateway.IsAddress(PhysicalAddressSelectBox.Text))
                {
                    if (m_demo_gateway_config_dialog.ShowDialog() != DialogResult.OK)
                    {
                        ConnectKNXBtn.Focus();
                        return;
                    }
                }

                // The tab and the shared tool strip stay disabled until the attempt ends, and both
                // are re-enabled on every path through this branch.
                Enabled = false;
                if (cApplicationHub.m_tool_strip != null)
                {
                    cApplicationHub.m_tool_strip.Enabled = false;
                }
                Refresh();
                Cursor.Current = Cursors.WaitCursor;

                Dialogs.cProgressDialog waiting_dlg = new Dialogs.cProgressDialog(true, false, true, cLanguageHandler.GetLanguageItem("CON_TXT_10"), ConnectKNXBtn.Text);
                // ConnectToDevice returning false means the attempt did not start, and no progress
                // dialog is shown; otherwise the dialog runs until the connect reports back
                // through m_callback.
                if (cTORRILOR.ConnectToDevice(PhysicalAddressSelectBox.Text, waiting_dlg.m_callback))
                {
                    DialogResult show_result = waiting_dlg.ShowDialog();
                    int abort_type = waiting_dlg.m_abort_type;
                    Cursor.Current = Cursors.Arrow;

                    if (show_result == DialogResult.OK)
                    {
                        // The connection state is passed as the string "True" or "False"; the
                        // designer starts the button with AccessibleDescription "False" and a Tag
                        // ending in _AccessDesc.
                        ConnectKNXBtn.Text = cLanguageHandler.SetAndGetLanguageItem(ConnectKNXBtn, true.ToString());
                        UpdateKNXDeviceInformation();
                        // While connected, scanning, changing the address and the two demo buttons
                        // are disabled; the disconnect branch enables them again.
                        ScanKNXBusBtn.Enabled = false;
                        PhysicalAddressSelectBox.Enabled = false;
                        m_demo_device_config.Enabled = false;
                        m_demo_device_program_button.Enabled = false;
                        cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);

                        if (cApplicationHub.m_connection_state_changed_callback != null)
                        {
                            cApplicationHub.m_connection_state_changed_callback();
                        }
                        cApplicationHub.LastPhysicalAddress = PhysicalAddressSelectBox.Text;
                        
                        cApplicationHub.UpdateDimmingMode();
                    }
                    else
                    {
                        // Any result other than OK closes the connection again; abort types 1 to 4
                        // each show their own warning, and any other value shows none.
                        cTORRILOR.DisconnectFromDevice();
                        if (abort_type == 1)
                        {
                            MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_5"), ConnectKNXBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (abort_type == 2)
                        {
                            MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_9"), ConnectKNXBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (abort_type == 3)
                        {
                            MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_13"), ConnectKNXBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (abort_type == 4)
                        {
                            MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_12"), ConnectKNXBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                else
                {
                    Cursor.Current = Cursors.Arrow;
                    MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_5"), ConnectKNXBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Cursor.Current = Cursors.Arrow;
                Enabled = true;
                if (cApplicationHub.m_tool_strip != null)
                {
                    cApplicationHub.m_tool_strip.Enabled = true;
                }
            }
            else
            {
                // Order matters here: periodic updates stop first, the outputs are unselected, the
                // request queue is waited on with a progress bar, and only then is the device
                // disconnected.
                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.m_gateway.UnselectAllOutputs(cApplicationHub.UnselectedBrightness, null);
                cApplicationHub.WaitForQueueWithProgressBar(null, true, cLanguageHandler.GetLanguageItem("CON_TXT_7"), ConnectKNXBtn.Text);
                cTORRILOR.DisconnectFromDevice();

                ConnectKNXBtn.Text = cLanguageHandler.SetAndGetLanguageItem(ConnectKNXBtn, false.ToString());
                UpdateKNXDeviceInformation();
                ScanKNXBusBtn.Enabled = true;
                PhysicalAddressSelectBox.Enabled = true;
                m_demo_device_config.Enabled = true;
                m_demo_device_program_button.Enabled = true;

                if (cApplicationHub.m_connection_state_changed_callback != null)
                {
                    cApplicationHub.m_connection_state_changed_callback();
                }
            }
            ConnectKNXBtn.Focus();
        }

        private void PhysicalAddressSelectBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the address box runs the connect handler directly; sender and e are not
            // used by it, so null is passed.
            if (e.KeyCode == Keys.Return)
            {
                ConnectKNXBtn.Focus();
                ConnectKNXBtn_Click(sender, null);
            }
        }

        public void UpdateTab()
        {
        }

        public void UpdateLanguage()
        {
            // Translation starts at the parent, so the page holding this tab is updated too; the
            // grid is then reloaded so its display names are read again.
            if (Parent != null)
            {
                cLanguageHandler.ReplaceRecursive(Parent);
            }
            else
            {
                cLanguageHandler.ReplaceRecursive(this);
            }
            cLanguageHandler.ReplaceRecursive(m_communication_dialog);
            cLanguageHandler.ReplaceRecursive(m_demo_gateway_config_dialog);
            cLanguageHandler.ReplaceRecursive(m_scan_knx_bus_dialog);
            UpdateKNXDeviceInformation();
        }

        public void Init()
        {
            // Uses +=, so every Init call, from either constructor, adds one more subscription to
            // the shared callback; nothing in this class removes it.
            cApplicationHub.m_update_language_callback += UpdateLanguage;
            UpdateKNXDeviceInformation();
            UpdateTab();
        }

        public void Disconnect(bool connection_lost)
        {
            // Does nothing when no device is connected; otherwise the connect handler is called
            // while still connected and so takes its disconnect branch.
            if (cTORRILOR.IsConnected())
            {
                // After a lost connection the periodic updates are stopped and all four priority
                // queues are emptied before the disconnect branch queues its own requests, and a
                // warning follows it.
                if (connection_lost)
                {
                    cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                    cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                    cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.MID);
                    cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.HIGH);
                    cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.HIGH_UPDATE);
                }
                ConnectKNXBtn_Click(null, null);
                if (connection_lost)
                {
                    MessageBox.Show(cLanguageHandler.GetLanguageItem("CON_TXT_6"), ConnectKNXBtn.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void UpdateKNXDeviceInformation()
        {
            KNXDevicePropertyGrid.ToolbarVisible = false;
            KNXDevicePropertyGrid.PropertySort = PropertySort.NoSort;
            KNXDevicePropertyGrid.HelpVisible = false;
            // SelectedObject is set to null first so the grid is emptied when not connected and
            // rebuilt from fresh getter values when connected.
            KNXDevicePropertyGrid.SelectedObject = null;
            if (cTORRILOR.IsConnected() && cTORRILOR.m_gateway.Valid)
            {
                KNXDevicePropertyGrid.SelectedObject = m_knx_device_information;
            }
            KNXDevicePropertyGrid.Refresh();
        }

        private void propertyGrid1_Enter(object sender, EventArgs e)
        {
            // Entering the grid moves focus straight to the group box, so the read-only grid never
            // keeps focus.
            DeviceGroup.Focus();
        }

        public List<ToolStripItem> Tools
        {
            // Returns the live list, which CreateTools fills; the host reads it after that call.
            get { return m_tool_strip_items; }
        }

        public void CreateTools()
        {
            m_communication.Click += new EventHandler(this.ShowCommunicationDialog);
            m_communication.Tag = "GUI_TXT_2";
            m_communication.TextImageRelation = TextImageRelation.TextBeforeImage;
            m_communication.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_communication.ImageScaling = ToolStripItemImageScaling.None;
            // All three buttons start enabled only when disconnected; the connect handler toggles
            // just the two demo buttons afterwards.
            m_communication.Enabled = !cTORRILOR.IsConnected();
            m_communication.Image = cApplicationHub.m_communication_dialog;

            m_demo_device_config.Click += new EventHandler(this.ShowDemoConfiguration);
            m_demo_device_config.Tag = "CON_TXT_11";
            m_demo_device_config.TextImageRelation = TextImageRelation.TextBeforeImage;
            m_demo_device_config.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_demo_device_config.ImageScaling = ToolStripItemImageScaling.None;
            m_demo_device_config.Enabled = !cTORRILOR.IsConnected();
            m_demo_device_config.Image = cApplicationHub.m_demo_device_config;

            m_demo_device_program_button.Click += new EventHandler(this.ToggleDemoProgramButton);
            m_demo_device_program_button.Tag = "CON_TXT_14";
            m_demo_device_program_button.TextImageRelation = TextImageRelation.TextBeforeImage;
            m_demo_device_program_button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_demo_device_program_button.ImageScaling = ToolStripItemImageScaling.None;
            m_demo_device_program_button.Enabled = !cTORRILOR.IsConnected();
            m_demo_device_program_button.Image = cApplicationHub.m_demo_device_program_button;

            m_tool_strip_items.Add(m_communication);
            // A label holding one space separates the communication button from the two demo
            // buttons.
            m_tool_strip_items.Add(new ToolStripLabel(" "));
            m_tool_strip_items.Add(m_demo_device_config);
            m_tool_strip_items.Add(m_demo_device_program_button);
        }

        private void ToggleDemoProgramButton(object sender, EventArgs e)
        {
            // Flips the shared demo flag and swaps the button image, so the image always shows the
            // flag's current state.
            cTORRILOR.cDemoProperties.m_demo_program_button_pressed = !cTORRILOR.cDemoProperties.m_demo_program_button_pressed;
            if (cTORRILOR.cDemoProperties.m_demo_program_button_pressed)
            {
                m_demo_device_program_button.Image = cApplicationHub.m_demo_device_program_button_checked;
            }
            else
            {
                m_demo_device_program_button.Image = cApplicationHub.m_demo_device_program_button;
            }
        }

        public void ShowCommunicationDialog(object sender, EventArgs e)
        {
            m_communication_dialog.ShowDialog();
        }

        private void ShowDemoConfiguration(object sender, EventArgs e)
        {
            m_demo_gateway_config_dialog.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout of two group boxes: the upper one with scan button, address box and
        /// connect button side by side, the lower one with the device grid; Tag values hold
        /// language keys and Text the German defaults.
        /// </summary>
        private void InitializeComponent()
        {
            DeviceGroup = new GroupBox();
            KNXDevicePropertyGrid = new PropertyGrid();
            ConnectGroup = new GroupBox();
            ConnectKNXBtn = new Button();
            ScanKNXBusBtn = new Button();
            PhysicalAddressSelectBox = new ComboBox();
            DeviceGroup.SuspendLayout();
            ConnectGroup.SuspendLayout();
            SuspendLayout();
            // 
            // DeviceGroup
            // 
            DeviceGroup.Controls.Add(KNXDevicePropertyGrid);
            DeviceGroup.Location = new Point(3, 107);
            DeviceGroup.Margin = new Padding(3, 13, 3, 13);
            DeviceGroup.Name = "DeviceGroup";
            DeviceGroup.Padding = new Padding(13);
            DeviceGroup.Size = new Size(610, 220);
            DeviceGroup.TabIndex = 1;
            DeviceGroup.TabStop = false;
            DeviceGroup.Tag = "CON_TXT_4";
            DeviceGroup.Text = "Gerät";
            // 
            // KNXDevicePropertyGrid
            // 
            KNXDevicePropertyGrid.CommandsBackColor = SystemColors.Control;
            KNXDevicePropertyGrid.CommandsDisabledLinkColor = Color.FromArgb(96, 96, 96);
            KNXDevicePropertyGrid.HelpVisible = false;
            KNXDevicePropertyGrid.Location = new Point(16, 29);
            KNXDevicePropertyGrid.Name = "KNXDevicePropertyGrid";
            KNXDevicePropertyGrid.PropertySort = PropertySort.NoSort;
            KNXDevicePropertyGrid.Size = new Size(578, 175);
            KNXDevicePropertyGrid.TabIndex = 0;
            KNXDevicePropertyGrid.TabStop = false;
            KNXDevicePropertyGrid.ToolbarVisible = false;
            KNXDevicePropertyGrid.Enter += new EventHandler(propertyGrid1_Enter);
            // 
            // ConnectGroup
            // 
            ConnectGroup.Controls.Add(ConnectKNXBtn);
            ConnectGroup.Controls.Add(ScanKNXBusBtn);
            ConnectGroup.Controls.Add(PhysicalAddressSelectBox);
            ConnectGroup.Location = new Point(3, 13);
            ConnectGroup.Margin = new Padding(3, 13, 3, 13);
            ConnectGroup.Name = "ConnectGroup";
            ConnectGroup.Padding = new Padding(13);
            ConnectGroup.Size = new Size(610, 68);
            ConnectGroup.TabIndex = 0;
            ConnectGroup.TabStop = false;
            ConnectGroup.Tag = "CON_TXT_1";
            ConnectGroup.Text = "Verbinden mit physikalischer Adresse";
            // 
            // ConnectKNXBtn
            // 
            ConnectKNXBtn.AccessibleDescription = "False";
            ConnectKNXBtn.AutoEllipsis = true;
            ConnectKNXBtn.Location = new Point(408, 29);
            ConnectKNXBtn.Name = "ConnectKNXBtn";
            ConnectKNXBtn.Size = new Size(186, 21);
            ConnectKNXBtn.TabIndex = 2;
            ConnectKNXBtn.Tag = "CON_TXT_3_AccessDesc";
            ConnectKNXBtn.Text = "Verbinden";
            ConnectKNXBtn.UseVisualStyleBackColor = true;
            ConnectKNXBtn.Click += new EventHandler(ConnectKNXBtn_Click);
            // 
            // ScanKNXBusBtn
            // 
            ScanKNXBusBtn.AutoEllipsis = true;
            ScanKNXBusBtn.Location = new Point(16, 29);
            ScanKNXBusBtn.Name = "ScanKNXBusBtn";
            ScanKNXBusBtn.Size = new Size(186, 21);
            ScanKNXBusBtn.TabIndex = 0;
            ScanKNXBusBtn.Tag = "CON_TXT_2";
            ScanKNXBusBtn.Text = "Scan KNX Bus";
            ScanKNXBusBtn.UseVisualStyleBackColor = true;
            ScanKNXBusBtn.Click += new EventHandler(ScanKNXBusBtn_Click);
            // 
            // PhysicalAddressSelectBox
            // 
            PhysicalAddressSelectBox.FormattingEnabled = true;
            PhysicalAddressSelectBox.Location = new Point(212, 29);
            PhysicalAddressSelectBox.Name = "PhysicalAddressSelectBox";
            PhysicalAddressSelectBox.Size = new Size(186, 21);
            PhysicalAddressSelectBox.TabIndex = 1;
            PhysicalAddressSelectBox.Tag = "";
            PhysicalAddressSelectBox.KeyDown += new KeyEventHandler(PhysicalAddressSelectBox_KeyDown);
            // 
            // cConnectTab
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(DeviceGroup);
            Controls.Add(ConnectGroup);
            DoubleBuffered = true;
            Name = "cConnectTab";
            Size = new Size(616, 550);
            Tag = "CON_TXT_0";
            DeviceGroup.ResumeLayout(false);
            ConnectGroup.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
