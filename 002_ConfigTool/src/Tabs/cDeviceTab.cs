/*
 * Shows the connected gateway's outputs and device settings in a tab and lets the user run gateway
 * maintenance operations. Init hooks the tab into cApplicationHub callbacks, so gateway updates,
 * connection changes, config mode changes and language changes re-run UpdateTab,
 * UpdateDeviceInformation and ConfigModeUpdate. UpdateTab rebuilds the status label and the grid
 * of ballast counts per output. ConfigModeUpdate enables the buttons from gateway state, and
 * UpdateDeviceInformation puts one of four static property views into the PropertyGrid. Each
 * button handler pauses periodic polling, queues its gateway operation and an update request under
 * a shared token, waits with a progress bar, then resumes polling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Config_Tool.Controls;
using TORRILOR;
using TORRILOR.Gateway;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Tabs
{
    /// <summary>
    /// Both constructors end in Init, so every instance registers its own handlers on the shared
    /// cApplicationHub callbacks and fills the grid and property view at once.
    /// </summary>
    public class cDeviceTab : UserControl
    {
        private IContainer components;
        private GroupBox ChannelGroup;
        private Button DetectBallastsBtn;
        /// <summary>
        /// Filled by UpdateTab with one row per non-null gateway output and three count columns.
        /// </summary>
        private cDataGridView BallastOverviewGrid;
        private GroupBox DevicePropertyGroup;
        private Button UseGatewayValuesBtn;
        private Button UseBallastValuesBtn;
        private Button StartNewAddressingBtn;
        /// <summary>
        /// Shows whichever property view UpdateDeviceInformation selects, and stays empty while
        /// disconnected or while the gateway is not valid.
        /// </summary>
        private PropertyGrid DeviceInformationPropertyGrid;

        /// <summary>
        /// Double buffering, with all painting done in WM_PAINT, reduces flicker when the tab
        /// redraws on each callback. Init must follow InitializeComponent because it uses the grid
        /// and the property grid that InitializeComponent creates.
        /// </summary>
        public cDeviceTab()
        {
            InitializeComponent();
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Init();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, but it sets Text before Init runs.
        /// </summary>
        public cDeviceTab(String name)
        {
            InitializeComponent();
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Text = name;
                        Init();
        }

        public override String Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
            }
        }

        #region Update Functions
        /// <summary>
        /// Refreshes the tab from current gateway state: first the button enable states, then the
        /// shared status label, then the ballast grid. The grid's column and row lists are built
        /// anew on every call.
        /// </summary>
        public void UpdateTab()
        {
            ConfigModeUpdate();

            // The status label belongs to cApplicationHub and may not exist yet, so status text is
            // set only when it does. For example, connected, valid and with conflicts gives the
            // conflict text on HIGH_WARNING_COLOR. Every other connected state, and a disconnect,
            // uses NO_WARNING_COLOR.
            if (cApplicationHub.m_status_label != null)
            {
                if (cTORRILOR.IsConnected() && cTORRILOR.m_gateway.Valid)
                {
                    if (cTORRILOR.m_gateway.AnyBallastConflicts)
                    {
                        cApplicationHub.m_status_label.Text = cLanguageHandler.GetLanguageItem("DEVICE_STATUS_CONFLICT_TXT");
                        cApplicationHub.m_status_label.BackColor = cApplicationHub.HIGH_WARNING_COLOR;
                    }
                    else
                    {
                        cApplicationHub.m_status_label.Text = cLanguageHandler.GetLanguageItem("DEVICE_STATUS_NO_CONFLICT_TXT");
                        cApplicationHub.m_status_label.BackColor = cApplicationHub.NO_WARNING_COLOR;
                    }
                }
                else
                {
                    cApplicationHub.m_status_label.Text = cLanguageHandler.GetLanguageItem("DEVICE_STATUS_DEFAULT_TXT");
                    cApplicationHub.m_status_label.BackColor = cApplicationHub.NO_WARNING_COLOR;
                }
            }
            //Table Of Ballasts Conflicts
            BallastOverviewGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            // Together with the line above, this overrides the designer settings (FullRowSelect,
            // hidden row headers) so the row headers that carry output names are shown.
            BallastOverviewGrid.RowHeadersVisible = true;
            // There are three columns: existent, monitored and conflicting ballast counts. Each
            // has a default caption, a language key and top-center alignment.
            List<cDataGridHeader> list_headers = new List<cDataGridHeader>();
            list_headers.Add(new cDataGridHeader("Gesamt", "DEVICE_DATA_HEADER_TXT_1", DataGridViewContentAlignment.TopCenter, 50, 0));
            list_headers.Add(new cDataGridHeader("Überwacht", "DEVICE_DATA_HEADER_TXT_2", DataGridViewContentAlignment.TopCenter, 50, 0));
            list_headers.Add(new cDataGridHeader("Konflikt", "DEVICE_DATA_HEADER_TXT_4", DataGridViewContentAlignment.TopCenter, 100, 0));
            BallastOverviewGrid.SetHeadersColumn(list_headers);

            List<cDataGridRow> list_rows = new List<cDataGridRow>();
            // Null entries in the output list are skipped, so the grid can have fewer rows than
            // the list has entries. Each row's cells come straight from the output's
            // NumBallastsExistent, NumBallastsMonitored and NumBallastsConflict.
            List<cOutput> list_outputs = cTORRILOR.m_gateway.GetOutputList();
            foreach (cOutput x in list_outputs)
            {
                if (x != null)
                {
                    List<cDataGridCell> list_cells = new List<cDataGridCell>();
                    list_cells.Add(new cDataGridCell(x.NumBallastsExistent, null, DataGridViewContentAlignment.TopCenter));
                    list_cells.Add(new cDataGridCell(x.NumBallastsMonitored, null, DataGridViewContentAlignment.TopCenter));
                    list_cells.Add(new cDataGridCell(x.NumBallastsConflict, null, DataGridViewContentAlignment.TopCenter));
                    // The row header gets a default label, a language key ending in _StringReplace
                    // and a pattern made of %s followed by the output name. For example, output
                    // name 2 gives the pattern "%s 2".
                    list_rows.Add(new cDataGridRow("Ausgang " + x.Name, "DEVICE_DATA_HEADER_TXT_0_StringReplace", "%s " + x.Name, list_cells));
                }
            }

            BallastOverviewGrid.SetRows(list_rows);
            // Runs after SetRows so the freshly created headers and rows are localized too.
            cLanguageHandler.ReplaceRecursive(BallastOverviewGrid);
        }

        /// <summary>
        /// Localizes from the parent when the tab is hosted, so the container around it is
        /// translated as well. It then reselects the property view and rebuilds the grid, whose
        /// texts are regenerated.
        /// </summary>
        public void UpdateLanguage()
        {
            if (Parent != null)
            {
                cLanguageHandler.ReplaceRecursive(Parent);
            }
            else
            {
                cLanguageHandler.ReplaceRecursive(this);
            }
            UpdateDeviceInformation();
            UpdateTab();
        }

        /// <summary>
        /// Registers this instance on cApplicationHub's callbacks and draws the initial state. A
        /// connection change fires both UpdateTab and UpdateDeviceInformation, but a gateway update
        /// only fires UpdateTab. The property view is therefore reselected only on connection,
        /// config mode or language events.
        /// </summary>
        public void Init()
        {
            //Callbacks
            cApplicationHub.m_gateway_update_callback += UpdateTab;
            cApplicationHub.m_connection_state_changed_callback += UpdateTab;
            cApplicationHub.m_connection_state_changed_callback += UpdateDeviceInformation;
            cApplicationHub.m_config_mode_changed_callback += ConfigModeChangedCallback;
            cApplicationHub.m_update_language_callback += UpdateLanguage;

            BallastOverviewGrid.ClearRows();
            BallastOverviewGrid.ClearColumns();
            UpdateDeviceInformation();
            UpdateTab();
        }

        /// <summary>
        /// Picks the property view. It shows nothing unless connected with a valid gateway, and the
        /// read-only status view outside config mode. In config mode it shows the basic editable
        /// view if the gateway lacks AdvancedDimmingBehaviourCapable; otherwise the capable view,
        /// or the dimming view when cApplicationHub.Behaviour is DIMMING. For example, config mode
        /// on, capable and DIMMING gives the view whose DimmingSpeed is editable too.
        /// </summary>
        private void UpdateDeviceInformation()
        {
            DeviceInformationPropertyGrid.ToolbarVisible = false;
            DeviceInformationPropertyGrid.PropertySort = PropertySort.NoSort;
            DeviceInformationPropertyGrid.HelpVisible = false;
            // Cleared first so a disconnect leaves the grid empty instead of showing the previous
            // view.
            DeviceInformationPropertyGrid.SelectedObject = null;
            if (cTORRILOR.IsConnected() && cTORRILOR.m_gateway.Valid)
            {
                if (cTORRILOR.m_gateway.ConfigModeEnabled)
                {
                    if (cTORRILOR.m_gateway.AdvancedDimmingBehaviourCapable)
                    {
                        if (cApplicationHub.Behaviour == cApplicationHub.eBehaviour.DIMMING)
                        {
                            DeviceInformationPropertyGrid.SelectedObject = m_device_information_behaviour_capable_dimming;
                        }
                        else
                        {
                            DeviceInformationPropertyGrid.SelectedObject = m_device_information_behaviour_capable;
                        }
                    }
                    else
                    {
                        DeviceInformationPropertyGrid.SelectedObject = m_device_information;
                    }
                }
                else
                {
                    DeviceInformationPropertyGrid.SelectedObject = m_device_information_status;
                }
            }
            // Makes the grid re-read the getters, which pull live values through the status view,
            // even when the same object was selected again.
            DeviceInformationPropertyGrid.Refresh();
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Recomputes the dimming mode only while config mode is on with a valid connection, then
        /// updates the buttons and reselects the property view. The Behaviour setters in the
        /// capable views invoke this callback to swap between the capable and dimming views.
        /// </summary>
        private void ConfigModeChangedCallback()
        {
            if (cTORRILOR.IsConnected() && cTORRILOR.m_gateway.Valid && cTORRILOR.m_gateway.ConfigModeEnabled)
            {
                cApplicationHub.UpdateDimmingMode();
            }
            ConfigModeUpdate();
            UpdateDeviceInformation();
        }

        /// <summary>
        /// Buttons are enabled only while connected, valid and in config mode. The two conflict
        /// buttons also need AnyBallastConflicts, and new addressing needs AutoAddressingCapable
        /// with AutoAddressingEnabled false. For example, config mode on, no conflicts, capable and
        /// addressing off enables Detect and Start and disables both conflict buttons.
        /// </summary>
        private void ConfigModeUpdate()
        {
            if (cTORRILOR.IsConnected() && cTORRILOR.m_gateway.Valid)
            {
                DetectBallastsBtn.Enabled = cTORRILOR.m_gateway.ConfigModeEnabled;
                UseGatewayValuesBtn.Enabled = cTORRILOR.m_gateway.AnyBallastConflicts && cTORRILOR.m_gateway.ConfigModeEnabled;
                UseBallastValuesBtn.Enabled = cTORRILOR.m_gateway.AnyBallastConflicts && cTORRILOR.m_gateway.ConfigModeEnabled;
                StartNewAddressingBtn.Enabled = cTORRILOR.m_gateway.AutoAddressingCapable && !cTORRILOR.m_gateway.AutoAddressingEnabled && cTORRILOR.m_gateway.ConfigModeEnabled;
            }
            else
            {
                DetectBallastsBtn.Enabled = false;
                UseGatewayValuesBtn.Enabled = false;
                UseBallastValuesBtn.Enabled = false;
                StartNewAddressingBtn.Enabled = false;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs ballast detection only after Yes in the confirmation dialog. Polling stops and
        /// low-priority queued requests are dropped before the operation is queued, so pending
        /// periodic requests are not left in the queue beside it. Polling restarts with
        /// UpdateStatusInterval after the wait returns.
        /// </summary>
        private void DetectBallastsBtn_Click(object sender, EventArgs e)
        {
            DialogResult dlg_result = MessageBox.Show(cLanguageHandler.GetLanguageItem("DEVICE_TXT_3A"), DetectBallastsBtn.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dlg_result == DialogResult.Yes)
            {
                // A new object serves as an identity shared by the operation, the update request
                // and the wait, tying these three calls together.
                object token = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.DetectBallasts(token);
                // Detection passes false as the second RequestUpdates argument, while the other
                // three handlers pass true.
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, false, token);
                cApplicationHub.WaitForQueueWithProgressBar(token, false);
                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }
        }

        /// <summary>
        /// Resolves conflicts with SolveConflicts(false), using the same pause, queue, wait and
        /// resume sequence as detection.
        /// </summary>
        private void UseGatewayValuesBtn_Click(object sender, EventArgs e)
        {
            DialogResult dlg_result = MessageBox.Show(cLanguageHandler.GetLanguageItem("DEVICE_TXT_4A"), UseGatewayValuesBtn.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dlg_result == DialogResult.Yes)
            {
                object token = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.SolveConflicts(false, token);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, token);
                cApplicationHub.WaitForQueueWithProgressBar(token, false);
                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }
        }

        /// <summary>
        /// Mirrors the gateway-values handler and differs only in SolveConflicts(true) and the
        /// prompt key.
        /// </summary>
        private void UseBallastValuesBtn_Click(object sender, EventArgs e)
        {
            DialogResult dlg_result = MessageBox.Show(cLanguageHandler.GetLanguageItem("DEVICE_TXT_5A"), UseBallastValuesBtn.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dlg_result == DialogResult.Yes)
            {
                object token = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.SolveConflicts(true, token);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, token);
                cApplicationHub.WaitForQueueWithProgressBar(token, false);
                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }
        }

        /// <summary>
        /// Queues StartNewAddressing with the same sequence. ConfigModeUpdate keeps this button
        /// disabled while AutoAddressingEnabled is already true.
        /// </summary>
        private void StartNewAddressingBtn_Click(object sender, EventArgs e)
        {
            DialogResult dlg_result = MessageBox.Show(cLanguageHandler.GetLanguageItem("DEVICE_TXT_6A"), StartNewAddressingBtn.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dlg_result == DialogResult.Yes)
            {
                object token = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.StartNewAddressing(token);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, token);
                cApplicationHub.WaitForQueueWithProgressBar(token, false);
                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Disposes the components container when disposing; base.Dispose releases the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates two group boxes: the overview group holds the ballast grid and three buttons,
        /// and the property group holds the property grid and the addressing button. Each group and
        /// button Tag holds a language key of the same form as those passed to GetLanguageItem, and
        /// the German Text values are the initial captions.
        /// </summary>
        private void InitializeComponent()
        {
            this.ChannelGroup = new GroupBox();
            this.BallastOverviewGrid = new cDataGridView();
            this.DetectBallastsBtn = new Button();
            this.UseBallastValuesBtn = new Button();
            this.UseGatewayValuesBtn = new Button();
            this.DevicePropertyGroup = new GroupBox();
            this.StartNewAddressingBtn = new Button();
            this.DeviceInformationPropertyGrid = new PropertyGrid();
            this.ChannelGroup.SuspendLayout();
            ((ISupportInitialize)(this.BallastOverviewGrid)).BeginInit();
            this.DevicePropertyGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // ChannelGroup
            // 
            this.ChannelGroup.Controls.Add(this.BallastOverviewGrid);
            this.ChannelGroup.Controls.Add(this.DetectBallastsBtn);
            this.ChannelGroup.Controls.Add(this.UseBallastValuesBtn);
            this.ChannelGroup.Controls.Add(this.UseGatewayValuesBtn);
            this.ChannelGroup.Location = new Point(3, 13);
            this.ChannelGroup.Margin = new Padding(3, 13, 3, 13);
            this.ChannelGroup.Name = "ChannelGroup";
            this.ChannelGroup.Padding = new Padding(13);
            this.ChannelGroup.Size = new Size(610, 168);
            this.ChannelGroup.TabIndex = 0;
            this.ChannelGroup.TabStop = false;
            this.ChannelGroup.Tag = "DEVICE_TXT_1";
            this.ChannelGroup.Text = "Teilnehmerübersicht";
            // 
            // BallastOverviewGrid
            // 
            this.BallastOverviewGrid.AllowUserToAddRows = false;
            this.BallastOverviewGrid.AllowUserToDeleteRows = false;
            this.BallastOverviewGrid.AllowUserToResizeRows = false;
            this.BallastOverviewGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.BallastOverviewGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.BallastOverviewGrid.BackgroundColor = SystemColors.Window;
            this.BallastOverviewGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.BallastOverviewGrid.Location = new Point(16, 29);
            this.BallastOverviewGrid.MultiSelect = false;
            this.BallastOverviewGrid.Name = "BallastOverviewGrid";
            this.BallastOverviewGrid.ReadOnly = true;
            this.BallastOverviewGrid.RowHeadersVisible = false;
            this.BallastOverviewGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.BallastOverviewGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.BallastOverviewGrid.ShowCellToolTips = false;
            this.BallastOverviewGrid.ShowEditingIcon = false;
            this.BallastOverviewGrid.Size = new Size(578, 96);
            this.BallastOverviewGrid.TabIndex = 0;
            // 
            // DetectBallastsBtn
            // 
            this.DetectBallastsBtn.AccessibleDescription = "";
            this.DetectBallastsBtn.AutoEllipsis = true;
            this.DetectBallastsBtn.Location = new Point(16, 131);
            this.DetectBallastsBtn.Name = "DetectBallastsBtn";
            this.DetectBallastsBtn.Size = new Size(186, 21);
            this.DetectBallastsBtn.TabIndex = 1;
            this.DetectBallastsBtn.Tag = "DEVICE_TXT_2";
            this.DetectBallastsBtn.Text = "Teilnehmer aufspüren";
            this.DetectBallastsBtn.UseVisualStyleBackColor = true;
            this.DetectBallastsBtn.Click += new EventHandler(this.DetectBallastsBtn_Click);
            // 
            // UseBallastValuesBtn
            // 
            this.UseBallastValuesBtn.AutoEllipsis = true;
            this.UseBallastValuesBtn.Location = new Point(408, 131);
            this.UseBallastValuesBtn.Name = "UseBallastValuesBtn";
            this.UseBallastValuesBtn.Size = new Size(186, 21);
            this.UseBallastValuesBtn.TabIndex = 3;
            this.UseBallastValuesBtn.Tag = "DEVICE_TXT_5";
            this.UseBallastValuesBtn.Text = "Teilnehmer Werte übernehmen";
            this.UseBallastValuesBtn.UseVisualStyleBackColor = true;
            this.UseBallastValuesBtn.Click += new EventHandler(this.UseBallastValuesBtn_Click);
            // 
            // UseGatewayValuesBtn
            // 
            this.UseGatewayValuesBtn.AutoEllipsis = true;
            this.UseGatewayValuesBtn.Location = new Point(212, 131);
            this.UseGatewayValuesBtn.Name = "UseGatewayValuesBtn";
            this.UseGatewayValuesBtn.Size = new Size(186, 21);
            this.UseGatewayValuesBtn.TabIndex = 2;
            this.UseGatewayValuesBtn.Tag = "DEVICE_TXT_4";
            this.UseGatewayValuesBtn.Text = "Gateway Werte übernehmen";
            this.UseGatewayValuesBtn.UseVisualStyleBackColor = true;
            this.UseGatewayValuesBtn.Click += new EventHandler(this.UseGatewayValuesBtn_Click);
            // 
            // DevicePropertyGroup
            // 
            this.DevicePropertyGroup.Controls.Add(this.StartNewAddressingBtn);
            this.DevicePropertyGroup.Controls.Add(this.DeviceInformationPropertyGrid);
            this.DevicePropertyGroup.Location = new Point(3, 207);
            this.DevicePropertyGroup.Margin = new Padding(3, 13, 3, 13);
            this.DevicePropertyGroup.Name = "DevicePropertyGroup";
            this.DevicePropertyGroup.Padding = new Padding(13);
            this.DevicePropertyGroup.Size = new Size(610, 217);
            this.DevicePropertyGroup.TabIndex = 1;
            this.DevicePropertyGroup.TabStop = false;
            this.DevicePropertyGroup.Tag = "DEVICE_TXT_3";
            this.DevicePropertyGroup.Text = "Geräteeigenschaften";
            // 
            // StartNewAddressingBtn
            // 
            this.StartNewAddressingBtn.AutoEllipsis = true;
            this.StartNewAddressingBtn.Location = new Point(408, 180);
            this.StartNewAddressingBtn.Name = "StartNewAddressingBtn";
            this.StartNewAddressingBtn.Size = new Size(186, 21);
            this.StartNewAddressingBtn.TabIndex = 1;
            this.StartNewAddressingBtn.Tag = "DEVICE_TXT_6";
            this.StartNewAddressingBtn.Text = "Starte neue Adressvergabe";
            this.StartNewAddressingBtn.UseVisualStyleBackColor = true;
            this.StartNewAddressingBtn.Click += new EventHandler(this.StartNewAddressingBtn_Click);
            // 
            // DeviceInformationPropertyGrid
            // 
            this.DeviceInformationPropertyGrid.HelpVisible = false;
            this.DeviceInformationPropertyGrid.Location = new Point(16, 29);
            this.DeviceInformationPropertyGrid.Name = "DeviceInformationPropertyGrid";
            this.DeviceInformationPropertyGrid.PropertySort = PropertySort.NoSort;
            this.DeviceInformationPropertyGrid.Size = new Size(578, 145);
            this.DeviceInformationPropertyGrid.TabIndex = 0;
            this.DeviceInformationPropertyGrid.ToolbarVisible = false;
            // 
            // cDeviceTab
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.DevicePropertyGroup);
            this.Controls.Add(this.ChannelGroup);
            this.DoubleBuffered = true;
            this.Name = "cDeviceTab";
            this.Size = new Size(616, 550);
            this.Tag = "DEVICE_TXT_0";
            this.ChannelGroup.ResumeLayout(false);
            ((ISupportInitialize)(this.BallastOverviewGrid)).EndInit();
            this.DevicePropertyGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Device Propertygrid
        /// <summary>
        /// Editable view for config mode on gateways without advanced dimming behaviour, where only
        /// the two brightness values can be set. All getters read through the status view, so every
        /// view shows the same values.
        /// </summary>
        class cDeviceProperties
        {
            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_0")]
            public string BrightnessSelected
            {
                get { return m_device_information_status.BrightnessSelected; }
                // Ignores unchanged input. Otherwise cApplicationHub.BrightnessChange maps the old
                // and new text to a value, and only a result of 0 or more is stored and applied
                // through UpdateDimmingMode. Any exception is swallowed, so the grid receives no
                // error.
                set
                {
                    try
                    {
                        string old_value = BrightnessSelected;
                        string new_value = value;
                        if (old_value != new_value)
                        {
                            int change = cApplicationHub.BrightnessChange(old_value, new_value);
                            if (change > -1)
                            {
                                cApplicationHub.SelectedBrightness = change;
                                cApplicationHub.UpdateDimmingMode();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_1")]
            public string BrightnessUnselected
            {
                get { return m_device_information_status.BrightnessUnselected; }
                // Same check as BrightnessSelected, but the result is stored in
                // UnselectedBrightness.
                set
                {
                    try
                    {
                        string old_value = BrightnessUnselected;
                        string new_value = value;
                        if (old_value != new_value)
                        {
                            int change = cApplicationHub.BrightnessChange(old_value, new_value);
                            if (change > -1)
                            {
                                cApplicationHub.UnselectedBrightness = change;
                                cApplicationHub.UpdateDimmingMode();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_2")]
            [TypeConverter(typeof(cApplicationHub.cBehaviourConverter))]
            public string Behaviour
            {
                // Read-only here; without a setter the PropertyGrid shows the entry as not
                // editable.
                get { return m_device_information_status.Behaviour; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_3")]
            [TypeConverter(typeof(cApplicationHub.cDimmingSpeedConverter))]
            public string DimmingSpeed
            {
                get { return m_device_information_status.DimmingSpeed; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_4")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AutoAddressing
            {
                get { return m_device_information_status.AutoAddressing; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_5")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AddToLastGroup
            {
                get { return m_device_information_status.AddToLastGroup; }
            }
        }

        /// <summary>
        /// Config mode view for behaviour-capable gateways while Behaviour is not DIMMING;
        /// Behaviour is editable here in addition to brightness.
        /// </summary>
        class cDevicePropertiesBehaviourCapable
        {
            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_0")]
            public string BrightnessSelected
            {
                get { return m_device_information_status.BrightnessSelected; }
                set
                {
                    try
                    {
                        string old_value = BrightnessSelected;
                        string new_value = value;
                        if (old_value != new_value)
                        {
                            int change = cApplicationHub.BrightnessChange(old_value, new_value);
                            if (change > -1)
                            {
                                cApplicationHub.SelectedBrightness = change;
                                cApplicationHub.UpdateDimmingMode();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_1")]
            public string BrightnessUnselected
            {
                get { return m_device_information_status.BrightnessUnselected; }
                set
                {
                    try
                    {
                        string old_value = BrightnessUnselected;
                        string new_value = value;
                        if (old_value != new_value)
                        {
                            int change = cApplicationHub.BrightnessChange(old_value, new_value);
                            if (change > -1)
                            {
                                cApplicationHub.UnselectedBrightness = change;
                                cApplicationHub.UpdateDimmingMode();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_2")]
            [TypeConverter(typeof(cApplicationHub.cBehaviourConverter))]
            public string Behaviour
            {
                get { return m_device_information_status.Behaviour; }
                // After storing the choice and updating the dimming mode, switching to DIMMING
                // fires the config mode callback. That makes UpdateDeviceInformation swap in the
                // dimming view with its editable DimmingSpeed.
                set
                {
                    cApplicationHub.Behaviour = cApplicationHub.cBehaviourConverter.GetItem(value);
                    cApplicationHub.UpdateDimmingMode();
                    if (cApplicationHub.Behaviour == cApplicationHub.eBehaviour.DIMMING)
                    {
                        cApplicationHub.m_config_mode_changed_callback();
                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_3")]
            [TypeConverter(typeof(cApplicationHub.cDimmingSpeedConverter))]
            public string DimmingSpeed
            {
                get { return m_device_information_status.DimmingSpeed; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_4")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AutoAddressing
            {
                get { return m_device_information_status.AutoAddressing; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_5")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AddToLastGroup
            {
                get { return m_device_information_status.AddToLastGroup; }
            }
        }

        /// <summary>
        /// View used when Behaviour is DIMMING on a capable gateway; it adds a DimmingSpeed setter.
        /// </summary>
        class cDevicePropertiesBehaviourCapableDimming
        {
            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_0")]
            public string BrightnessSelected
            {
                get { return m_device_information_status.BrightnessSelected; }
                set
                {
                    try
                    {
                        string old_value = BrightnessSelected;
                        string new_value = value;
                        if (old_value != new_value)
                        {
                            int change = cApplicationHub.BrightnessChange(old_value, new_value);
                            if (change > -1)
                            {
                                cApplicationHub.SelectedBrightness = change;
                                cApplicationHub.UpdateDimmingMode();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_1")]
            public string BrightnessUnselected
            {
                get { return m_device_information_status.BrightnessUnselected; }
                set
                {
                    try
                    {
                        string old_value = BrightnessUnselected;
                        string new_value = value;
                        if (old_value != new_value)
                        {
                            int change = cApplicationHub.BrightnessChange(old_value, new_value);
                            if (change > -1)
                            {
                                cApplicationHub.UnselectedBrightness = change;
                                cApplicationHub.UpdateDimmingMode();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_2")]
            [TypeConverter(typeof(cApplicationHub.cBehaviourConverter))]
            public string Behaviour
            {
                get { return m_device_information_status.Behaviour; }
                // Leaving DIMMING fires the config mode callback, so UpdateDeviceInformation swaps
                // back to the capable view, where DimmingSpeed is read-only.
                set
                {
                    cApplicationHub.Behaviour = cApplicationHub.cBehaviourConverter.GetItem(value);
                    cApplicationHub.UpdateDimmingMode();
                    if (cApplicationHub.Behaviour != cApplicationHub.eBehaviour.DIMMING)
                    {
                        cApplicationHub.m_config_mode_changed_callback();
                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_3")]
            [TypeConverter(typeof(cApplicationHub.cDimmingSpeedConverter))]
            public string DimmingSpeed
            {
                get { return m_device_information_status.DimmingSpeed; }
                // Converts the chosen text back to a speed value through
                // cDimmingSpeedConverter.GetItem and applies it through UpdateDimmingMode.
                set
                {
                    cApplicationHub.DimmingSpeed = cApplicationHub.cDimmingSpeedConverter.GetItem(value);
                    cApplicationHub.UpdateDimmingMode();
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_4")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AutoAddressing
            {
                get { return m_device_information_status.AutoAddressing; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_5")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AddToLastGroup
            {
                get { return m_device_information_status.AddToLastGroup; }
            }
        }

        /// <summary>
        /// Read-only view used outside config mode and as the value source for the other three
        /// views. Each getter formats live state from cApplicationHub and cTORRILOR.m_gateway.
        /// </summary>
        class cDevicePropertiesStatus
        {
            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_0")]
            public string BrightnessSelected
            {
                get { return cApplicationHub.SelectedBrightnessText; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_1")]
            public string BrightnessUnselected
            {
                get { return cApplicationHub.UnselectedBrightnessText; }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_2")]
            [TypeConverter(typeof(cApplicationHub.cBehaviourConverter))]
            public string Behaviour
            {
                // A gateway without advanced dimming behaviour always shows SWITCHING, whatever
                // cApplicationHub.Behaviour holds.
                get
                {
                    if (cTORRILOR.m_gateway.AdvancedDimmingBehaviourCapable)
                    {
                        return cApplicationHub.cBehaviourConverter.GetItem(cApplicationHub.Behaviour);
                    }
                    else
                    {
                        return cApplicationHub.cBehaviourConverter.GetItem(cApplicationHub.eBehaviour.SWITCHING);
                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_3")]
            [TypeConverter(typeof(cApplicationHub.cDimmingSpeedConverter))]
            public string DimmingSpeed
            {
                // Capable and DIMMING shows the stored speed, and capable but not dimming shows a
                // fixed language item. A gateway that is not capable passes -1 to the converter.
                get
                {
                    if (cTORRILOR.m_gateway.AdvancedDimmingBehaviourCapable)
                    {
                        if (cApplicationHub.Behaviour == cApplicationHub.eBehaviour.DIMMING)
                        {
                            return cApplicationHub.cDimmingSpeedConverter.GetItem(cApplicationHub.DimmingSpeed);
                        }
                        else
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                        }
                    }
                    else
                    {
                        return cApplicationHub.cDimmingSpeedConverter.GetItem(-1);
                    }
                }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_4")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AutoAddressing
            {
                // cYesNoShowNotCapable combines the enabled flag with the capability flag into one
                // display text.
                get { return cApplicationHub.cYesNoShowNotCapable.GetItem(cTORRILOR.m_gateway.AutoAddressingEnabled, cTORRILOR.m_gateway.AutoAddressingCapable); }
            }

            [cApplicationHub.cDisplayName("DEVICE_PROPERTY_HEADER_TXT_5")]
            [TypeConverter(typeof(cApplicationHub.cYesNoShowNotCapable))]
            public string AddToLastGroup
            {
                get { return cApplicationHub.cYesNoShowNotCapable.GetItem(cTORRILOR.m_gateway.AddToLastGroupModeEnabled, cTORRILOR.m_gateway.AddToLastGroupCapable); }
            }
        }

        /// <summary>
        /// These four views are static and stateless; they pass through to cApplicationHub and
        /// cTORRILOR. UpdateDeviceInformation picks one of them and sets it as SelectedObject.
        /// </summary>
        static private cDeviceProperties m_device_information = new cDeviceProperties();
        static private cDevicePropertiesBehaviourCapable m_device_information_behaviour_capable = new cDevicePropertiesBehaviourCapable();
        static private cDevicePropertiesBehaviourCapableDimming m_device_information_behaviour_capable_dimming = new cDevicePropertiesBehaviourCapableDimming();
        /// <summary>
        /// These are static so the nested view classes can reach the status view without an
        /// instance of the tab, and all tab instances share these objects.
        /// </summary>
        static private cDevicePropertiesStatus m_device_information_status = new cDevicePropertiesStatus();
        #endregion
    }
}
