/*
 * Builds and drives the main window: InitTool loads pictures, settings and languages, registers
 * form methods as cApplicationHub callbacks, wraps each tab control in a cTabPage, initialises
 * cTORRILOR with two gateway callbacks and starts a status timer. Gateway notifications arrive
 * through those callbacks and are marshalled onto the UI thread with Invoke. Connection and
 * configuration mode changes rebuild the tab set, the output menu and the title through UpdateGUI.
 * Switching tabs swaps the tool strip items and refreshes the tab content, and the output split
 * button selects a gateway output and refreshes the dependent tabs. Closing the form disconnects
 * and uninitialises cTORRILOR.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using TORRILOR;
using SupportLibrary.Delegates;
using SupportLibrary.LogConsole;
using SupportLibrary.LanguageHandler;

using Config_Tool.Controls;
using Config_Tool.Tabs;
using Config_Tool.Dialogs;

namespace Config_Tool
{
	public partial class cGUI : Form
	{
	
		/// <summary>
		/// Timer interval in milliseconds for PeriodicUpdateTick, so the busy indicator, the
		/// connection label and the title are refreshed twice a second.
		/// </summary>
		private const Int32 STATUS_UPDATE_TIMEOUT = 500;

		/// <summary>
		/// InitTool replaces these six pages with pages that wrap the real tab controls. Code in
		/// this class reaches that content through Controls[0] and casts it to the expected tab
		/// type.
		/// </summary>
		private Config_Tool.Controls.cTabPage m_connect_tab = new Config_Tool.Controls.cTabPage("Verbinden", cApplicationHub.DEFAULT_COLOR);
		private Config_Tool.Controls.cTabPage m_device_tab = new Config_Tool.Controls.cTabPage("Gerät", cApplicationHub.NO_WARNING_COLOR);
		private Config_Tool.Controls.cTabPage m_address_tab = new Config_Tool.Controls.cTabPage("Status (Adressen)", cApplicationHub.NO_WARNING_COLOR);
		private Config_Tool.Controls.cTabPage m_groups_tab = new Config_Tool.Controls.cTabPage("Status (Gruppen)", cApplicationHub.NO_WARNING_COLOR);
		private Config_Tool.Controls.cTabPage m_lightcontrol_tab = new Config_Tool.Controls.cTabPage("Status (Lichtregler)", cApplicationHub.NO_WARNING_COLOR);
		private Config_Tool.Controls.cTabPage m_emergency_light_tab = new Config_Tool.Controls.cTabPage("Status (Notlicht)", cApplicationHub.NO_WARNING_COLOR);

		/// <summary>
		/// Each dialog is created once and reused for every ShowDialog call. UpdateGUILanguage
		/// translates both dialogs as well, so they match the current language even while hidden.
		/// </summary>
		private cConfigurationModeDialog m_config_mode_dialog = new cConfigurationModeDialog();
		private cChangePasswordDialog m_change_password_dialog = new cChangePasswordDialog();
		
		/// <summary>
		/// Null before InitTool and again after UninitTool. PeriodicUpdateTick checks for null, so
		/// a tick that arrives after shutdown does nothing.
		/// </summary>
		private System.Windows.Forms.Timer m_status_update_timer = null;
				
		/// <summary>
		/// InitializeComponent must run before InitTool, because InitTool hands designer controls
		/// such as StatusLabelDevice, ToolStrip and MenuItem_Language to the hub and fills them.
		/// </summary>
		public cGUI()
		{
			InitializeComponent();
            InitTool();
		}
        #region initialisation
        /// <summary>
        /// Runs when the window has closed, so shutdown happens exactly once per form, whether it
        /// was closed from the menu or the window frame.
        /// </summary>
        private void cGUI_FormClosed(object sender, FormClosedEventArgs e)
        {
            UninitTool();
        }

        /// <summary>
        /// The order matters. Settings and languages are loaded before the tabs are built, the hub
        /// callbacks are registered before cTORRILOR.Init, and the timer starts only after Init.
        /// The texts are translated before UpdateGUI composes the title and the status from them.
        /// </summary>
        private void InitTool()
        {
            // load pictures and settings
            cApplicationHub.LoadPictures();
            // Loads the persisted settings, including the language choice that LoadLanguages reads
            // a few lines below.
            cApplicationHub.LoadSettings();

            // set GUI hub
            cApplicationHub.m_connection_state_changed_callback += new dVoidMethod(ConnectionStateChangedCallback);
            // After this, connection or configuration mode changes signalled by the hub re-run the
            // full GUI update on this form.
            cApplicationHub.m_config_mode_changed_callback += new dVoidMethod(ConfigModeChangedCallback);

            // The hub keeps references to these two strip controls, so other classes can write
            // device status text and tool items into this window.
            cApplicationHub.m_status_label = StatusLabelDevice;
            cApplicationHub.m_tool_strip = ToolStrip;

            // load default language and available languages
            cApplicationHub.LoadDefaultLanguage();
            // LoadLanguages gets the stored selection and returns the language actually in use,
            // and that value is written back into the hub.
            cApplicationHub.SelectedLanguage = cLanguageHandler.LoadLanguages(cApplicationHub.LANGUAGE_PATH, cApplicationHub.SelectedLanguage);

            // fill language drop down menu
            MenuItem_Language.DropDownItems.Clear();
            // A null or empty list leaves the menu with no entries. The menu is cleared first, so
            // filling it again does not duplicate items.
            List<String> language_list = cLanguageHandler.GetLanguageList();
            if ((language_list != null) && (language_list.Count > 0))
            {
                foreach (String s in language_list)
                {
                    ToolStripMenuItem x = new ToolStripMenuItem(s);
                    // Every language item shares one handler, which tells the items apart by their
                    // text.
                    x.Click += new EventHandler(MenuItem_LanguageItem_Click);
                    MenuItem_Language.DropDownItems.Add(x);
                }
            }
            
            // create tabs
            m_connect_tab = new cTabPage(new cConnectTab("Verbinden"), DockStyle.Fill, true, cApplicationHub.DEFAULT_COLOR);
            m_device_tab = new cTabPage(new cDeviceTab("Gerät"), DockStyle.Fill, true, cApplicationHub.NO_WARNING_COLOR);
            m_address_tab = new cTabPage(new cFieldGraphicTab("Status", cApplicationHub.eMode.STATUS), DockStyle.None, true, cApplicationHub.NO_WARNING_COLOR); 
            m_groups_tab = new cTabPage(new cGroupsTab("Status (Gruppen)", cApplicationHub.eMode.STATUS), DockStyle.Fill, true, cApplicationHub.NO_WARNING_COLOR);
            m_lightcontrol_tab = new cTabPage(new cLightcontrolTab("Lichtregler", cApplicationHub.eMode.STATUS), DockStyle.Fill, true, cApplicationHub.NO_WARNING_COLOR);
            m_emergency_light_tab = new cTabPage(new cEmergencyLightTab("Notlicht", cApplicationHub.eMode.STATUS), DockStyle.Fill, true, cApplicationHub.NO_WARNING_COLOR);

            ((cConnectTab)m_connect_tab.Controls[0]).CreateTools();
            ((cFieldGraphicTab)m_address_tab.Controls[0]).CreateTools();

            // don't want any logging during start up
            cLogConsole.m_ignore_logging = !cApplicationHub.LogFalconAccess;
            
            // try to init falcon assembly
            String error = "";
            // A failed assembly load is only reported. Start-up continues and cTORRILOR.Init is still
            // called.
            if (!cTORRILOR.LoadFalconAssembly(ref error))
            {
                // failed
                MessageBox.Show(cLanguageHandler.GetLanguageItem("GUI_ERROR_FALCON_ASSEMBLY") + "\r\n" + error,
                                cLanguageHandler.GetLanguageItem("GUI_TXT_0_ProductVersion"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            // init torrilor and hook on falcon callbacks
            cTORRILOR.Init(cApplicationHub.CONFIG_PATH + "\\torrilor.cfg", cApplicationHub.DEVICE_PATH, null, GatewayNotifyCallback, GatewayConnectionLostNotifyCallback);
            // Init receives the configuration file path, the device path and the two notification
            // methods of this form. The cTORRILOR settings are loaded only after Init.
            cTORRILOR.LoadSettings();

            // Starte Timer
            m_status_update_timer = new Timer();
            // A Windows Forms timer raises Tick on the UI thread, so PeriodicUpdateTick can write
            // to controls without Invoke.
            m_status_update_timer.Interval = STATUS_UPDATE_TIMEOUT;
            m_status_update_timer.Tick += new EventHandler(PeriodicUpdateTick);
            // Once started, the timer keeps ticking until UninitTool stops it.
            m_status_update_timer.Start();

            // update export menu item on gateway updates
            cApplicationHub.m_gateway_update_callback += new dVoidMethod(UpdateExportMenuItem);
            
            // init GUI
            UpdateGUILanguage();
            // UpdateGUI fills the output menu without selecting. The call with true below then
            // pushes the selected output into the gateway and refreshes the dependent tabs.
            UpdateGUI();
            UpdateOutputSelection(true);
        }

        /// <summary>
        /// Called from FormClosed.
        /// </summary>
        private void UninitTool()
        {
            // Disconnect is attempted before stopping the timer and calling cTORRILOR.Uninit, so the
            // gateway is released while the TORRILOR layer is still initialised. Failures are ignored
            // so that close always finishes.
            try 
            {
                ((cConnectTab)m_connect_tab.Controls[0]).Disconnect(false);
            }
            catch
            {
            }

            if (m_status_update_timer != null)
            {
                m_status_update_timer.Stop();
            }
            // Clearing the field makes PeriodicUpdateTick skip any tick that is still queued.
            m_status_update_timer = null;

            // deinit
            cTORRILOR.Uninit();
        }
        #endregion
        #region callbacks
        /// <summary>
        /// Called by cTORRILOR, which may be on another thread. The object array is not used.
        /// Invoke runs the hub's gateway update delegate on the UI thread and waits for it.
        /// Exceptions from Invoke or from the handlers are swallowed, so the gateway side never
        /// sees them.
        /// </summary>
        private void GatewayNotifyCallback(object[] o)
        {
            try
            {
                if (cApplicationHub.m_gateway_update_callback != null)
                {
                    this.Invoke(cApplicationHub.m_gateway_update_callback);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marshals the connection-lost notification onto the UI thread in the same way, and also
        /// swallows any exception.
        /// </summary>
        private void GatewayConnectionLostNotifyCallback(object[] o)
        {
            try
            {
                this.Invoke(new dVoidMethod(ConnectionLostCallback));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the state again on the UI thread, because the notification may be stale by the
        /// time Invoke runs it. Disconnect(true) runs only while both IsConnected and the gateway's
        /// ConnectionLost flag are true.
        /// </summary>
        private void ConnectionLostCallback()
        {
            if (cTORRILOR.IsConnected() && cTORRILOR.m_gateway.ConnectionLost)
            {
                try
                {
                    ((cConnectTab)m_connect_tab.Controls[0]).Disconnect(true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// UpdateGUI already rebuilds the output menu without selecting. The second call with true
        /// also applies the selection to the gateway and the tabs.
        /// </summary>
        private void ConnectionStateChangedCallback()
        {
            UpdateGUI();
            UpdateOutputSelection(true);
        }

        /// <summary>
        /// Same steps as for a connection change, because configuration mode decides which tabs are
        /// shown, their mode and their header colours.
        /// </summary>
        private void ConfigModeChangedCallback()
        {
            UpdateGUI();
            UpdateOutputSelection(true);
        }

        /// <summary>
        /// Each tick refreshes the queue indicator, and through it the connection label and the
        /// window title.
        /// </summary>
        private void PeriodicUpdateTick(Object sender, EventArgs e)
        {
            if (m_status_update_timer != null)
            {
                UpdateBusyStatus();
            }
        }
        #endregion
        #region GUI-update
        /// <summary>
        /// The hub's language callback runs first. Then all controls of this form and of both
        /// dialogs are translated recursively.
        /// </summary>
        private void UpdateGUILanguage()
        {
            if (cApplicationHub.m_update_language_callback != null)
            {
                cApplicationHub.m_update_language_callback();
            }
            cLanguageHandler.ReplaceRecursive(this);
            cLanguageHandler.ReplaceRecursive(m_config_mode_dialog);
            cLanguageHandler.ReplaceRecursive(m_change_password_dialog);
        }

		/// <summary>
		/// The configuration menu text is chosen by passing the string form of ConfigModeEnabled
		/// ("True" or "False") to SetAndGetLanguageItem. This reads cTORRILOR.m_gateway even when
		/// no connection exists.
		/// </summary>
		private void UpdateGUI()
		{
			// upate config button text
			MenuItem_ActivateConfigMode.Text = cLanguageHandler.SetAndGetLanguageItem(MenuItem_ActivateConfigMode, cTORRILOR.m_gateway.ConfigModeEnabled.ToString());
            foreach (ToolStripMenuItem i in MenuItem_Language.DropDownItems)
            {
                // Exactly the item whose text equals the current language is checked, and all
                // others are unchecked.
                i.Checked = (i.Text == cLanguageHandler.GetCurrentLanguage());
            }
            // Runs before UpdateConnectionStatus, because that method copies the split button text
            // into the window title.
            UpdateOutputSelection(false);

			// update connection status
			UpdateConnectionStatus();

			// update tabs
			UpdateTabVisibility();

            // update export menu item
            UpdateExportMenuItem();
		}

        /// <summary>
        /// Chooses the tab set from three states. Disconnected shows only the connect tab.
        /// Connected shows the device and address tabs, plus the groups, light control and
        /// emergency light tabs when the gateway is capable, all in STATUS mode with NO_WARNING
        /// colours. Configuration mode shows the same tabs in CONFIG mode with HIGH_WARNING
        /// colours, except groups, which use LOW_WARNING. Pages are added only when missing, so tab
        /// order follows first insertion, and while connected the pages leave the control only on
        /// disconnect.
        /// </summary>
        private void UpdateTabVisibility()
        {
            // Every exit path below reaches EndUpdate, both the early return and the end of the
            // method.
            MainframeTabControl.BeginUpdate();
            // remember old selected tab
            Int32 selected_tab = MainframeTabControl.SelectedIndex;
            TabPage selected_page = null;
            if (selected_tab >= 0 && selected_tab < MainframeTabControl.TabCount)
            {
                selected_page = MainframeTabControl.TabPages[selected_tab];
            }


            // gateway and connection available ?
            if (cTORRILOR.IsConnected())
            {
                // configuration mode active ?
                if (cTORRILOR.m_gateway.ConfigModeEnabled)
                {
                    // connect tab
                    if (!MainframeTabControl.TabPages.Contains(m_connect_tab))
                    {
                        MainframeTabControl.TabPages.Add(m_connect_tab);
                    }

                    // device tab
                    m_device_tab.HeaderColor = cApplicationHub.HIGH_WARNING_COLOR;
                    if (!MainframeTabControl.TabPages.Contains(m_device_tab))
                    {
                        MainframeTabControl.TabPages.Add(m_device_tab);
                    }

                    // ballast/address view tab
                    m_address_tab.HeaderColor = cApplicationHub.HIGH_WARNING_COLOR;
                    if (!MainframeTabControl.TabPages.Contains(m_address_tab))
                    {
                        MainframeTabControl.TabPages.Add(m_address_tab);
                    }
                    ((cFieldGraphicTab)m_address_tab.Controls[0]).SelectMode(cApplicationHub.eMode.CONFIG);

                    // group tab
                    if (cTORRILOR.m_gateway.GroupTestCapable)
                    {
                        m_groups_tab.HeaderColor = cApplicationHub.LOW_WARNING_COLOR;
                        if (!MainframeTabControl.TabPages.Contains(m_groups_tab))
                        {
                            MainframeTabControl.TabPages.Add(m_groups_tab);
                        }
                        ((cGroupsTab)m_groups_tab.Controls[0]).SelectMode(cApplicationHub.eMode.CONFIG);
                    }

                    // light controller tab
                    if (cTORRILOR.m_gateway.LightcontrolCapable)
                    {
                        m_lightcontrol_tab.HeaderColor = cApplicationHub.HIGH_WARNING_COLOR;
                        if (!MainframeTabControl.TabPages.Contains(m_lightcontrol_tab))
                        {
                            MainframeTabControl.TabPages.Add(m_lightcontrol_tab);
                        }
                        ((cLightcontrolTab)m_lightcontrol_tab.Controls[0]).SelectMode(cApplicationHub.eMode.CONFIG);
                    }

                    // emergency light tab
                    if (cTORRILOR.m_gateway.EmergencyLightCapable)
                    {
                        m_emergency_light_tab.HeaderColor = cApplicationHub.HIGH_WARNING_COLOR;
                        if (!MainframeTabControl.TabPages.Contains(m_emergency_light_tab))
                        {
                            MainframeTabControl.TabPages.Add(m_emergency_light_tab);
                        }
                        ((cEmergencyLightTab)m_emergency_light_tab.Controls[0]).SelectMode(cApplicationHub.eMode.CONFIG);
                    }
                }
                else
                {
                    // connect tab
                    if (!MainframeTabControl.TabPages.Contains(m_connect_tab))
                    {
                        MainframeTabControl.TabPages.Add(m_connect_tab);
                    }

                    // device tab
                    m_device_tab.HeaderColor = cApplicationHub.NO_WARNING_COLOR;
                    if (!MainframeTabControl.TabPages.Contains(m_device_tab))
                    {
                        MainframeTabControl.TabPages.Add(m_device_tab);
                    }

                    // ballast/address view tab
                    m_address_tab.HeaderColor = cApplicationHub.NO_WARNING_COLOR; ;
                    if (!MainframeTabControl.TabPages.Contains(m_address_tab))
                    {
                        MainframeTabControl.TabPages.Add(m_address_tab);
                    }
                    ((cFieldGraphicTab)m_address_tab.Controls[0]).SelectMode(cApplicationHub.eMode.STATUS);

                    // groups tab
                    if (cTORRILOR.m_gateway.GroupTestCapable)
                    {
                        m_groups_tab.HeaderColor = cApplicationHub.NO_WARNING_COLOR; ;
                        if (!MainframeTabControl.TabPages.Contains(m_groups_tab))
                        {
                            MainframeTabControl.TabPages.Add(m_groups_tab);
                        }
                        ((cGroupsTab)m_groups_tab.Controls[0]).SelectMode(cApplicationHub.eMode.STATUS);
                    }

                    // lightcontroller tab
                    if (cTORRILOR.m_gateway.LightcontrolCapable)
                    {
                        m_lightcontrol_tab.HeaderColor = cApplicationHub.NO_WARNING_COLOR; ;
                        if (!MainframeTabControl.TabPages.Contains(m_lightcontrol_tab))
                        {
                            MainframeTabControl.TabPages.Add(m_lightcontrol_tab);
                        }
                        ((cLightcontrolTab)m_lightcontrol_tab.Controls[0]).SelectMode(cApplicationHub.eMode.STATUS);
                    }

                    // emergency light tab
                    if (cTORRILOR.m_gateway.EmergencyLightCapable)
                    {
                        m_emergency_light_tab.HeaderColor = cApplicationHub.NO_WARNING_COLOR; ;
                        if (!MainframeTabControl.TabPages.Contains(m_emergency_light_tab))
                        {
                            MainframeTabControl.TabPages.Add(m_emergency_light_tab);
                        }
                        ((cEmergencyLightTab)m_emergency_light_tab.Controls[0]).SelectMode(cApplicationHub.eMode.STATUS);
                    }
                }
            }
            else
            {
                // connect tab
                if (!MainframeTabControl.TabPages.Contains(m_connect_tab))
                {
                    MainframeTabControl.TabPages.Add(m_connect_tab);
                }
                MainframeTabControl.TabPages.Remove(m_device_tab);
                MainframeTabControl.TabPages.Remove(m_address_tab);
                MainframeTabControl.TabPages.Remove(m_groups_tab);
                MainframeTabControl.TabPages.Remove(m_lightcontrol_tab);
                MainframeTabControl.TabPages.Remove(m_emergency_light_tab);
            }
            // Repaints the headers after the HeaderColor changes above.
            MainframeTabControl.UpdateTabHeaders();

            // try to select old tab
            for (Int32 i = 0; i < MainframeTabControl.TabCount; i++)
            {
                if (MainframeTabControl.TabPages[i] == selected_page)
                {
                    MainframeTabControl.SelectedIndex = i;
                    MainframeTabControl.EndUpdate();
                    return;
                }
            }

            // there was no correct page, then select smth.
            if ((selected_tab < 0) && (MainframeTabControl.TabCount > 0))
            {
                MainframeTabControl.SelectedIndex = 0;
            }
            else if ((selected_tab < MainframeTabControl.TabCount) && (MainframeTabControl.TabCount > 0))
            {
                MainframeTabControl.SelectedIndex = selected_tab;
            }
            else if(MainframeTabControl.TabCount > 0)
            {
                MainframeTabControl.SelectedIndex = MainframeTabControl.TabCount - 1;
            }
            // update tab
            MainframeTabControl.EndUpdate();

            UpdateToolStrip(null);
        }

        /// <summary>
        /// Adds the tools of the page's tab control without clearing the strip first. Clearing is
        /// done by MainframeTabControl_Deselected. Tab types other than cFieldGraphicTab and
        /// cConnectTab add nothing. An exception, such as a page with no child control, empties the
        /// strip instead.
        /// </summary>
        private void UpdateToolStrip(TabPage p)
        {
            if (p == null)
            {
                p = MainframeTabControl.SelectedTab;
            }

            if (p != null)
            {
                try
                {
                    if (p.Controls[0].GetType() == typeof(cFieldGraphicTab))
                    {
                        ToolStrip.Items.AddRange((p.Controls[0] as cFieldGraphicTab).Tools.ToArray());
                        // Translates the newly added tool items into the current language.
                        cLanguageHandler.ReplaceRecursive(ToolStrip);
                    }
                    if (p.Controls[0].GetType() == typeof(cConnectTab))
                    {
                        ToolStrip.Items.AddRange((p.Controls[0] as cConnectTab).Tools.ToArray());
                        cLanguageHandler.ReplaceRecursive(ToolStrip);
                    }
                } 
                catch
                {
                    ToolStrip.Items.Clear();
                }
            }
            else
            {
                ToolStrip.Items.Clear();
            }
        }

        /// <summary>
        /// Refreshes the page's tab control, chosen by exact runtime type, so a derived class would
        /// match none of the branches. For the address tab the output selection is also re-applied.
        /// Exceptions are swallowed.
        /// </summary>
        private void UpdateTab(TabPage p)
        {
            if (p == null)
            {
                p = MainframeTabControl.SelectedTab;
            }

            if (p != null)
            {
                try
                {
                    if (p.Controls[0].GetType() == typeof(cFieldGraphicTab))
                    {
                        (p.Controls[0] as cFieldGraphicTab).UpdateTab();
                        UpdateOutputSelection(true);
                    }
                    if (p.Controls[0].GetType() == typeof(cConnectTab))
                    {
                        (p.Controls[0] as cConnectTab).UpdateTab();
                    }
                    if (p.Controls[0].GetType() == typeof(cDeviceTab))
                    {
                        (p.Controls[0] as cDeviceTab).UpdateTab();
                    }
                    if (p.Controls[0].GetType() == typeof(cGroupsTab))
                    {
                        (p.Controls[0] as cGroupsTab).UpdateTab();
                    }
                    if (p.Controls[0].GetType() == typeof(cLightcontrolTab))
                    {
                        (p.Controls[0] as cLightcontrolTab).UpdateTab();
                    }
                    if (p.Controls[0].GetType() == typeof(cEmergencyLightTab))
                    {
                        (p.Controls[0] as cEmergencyLightTab).UpdateTab();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Rebuilds the output drop-down from the gateway's output list. The selected output is
        /// found by reference equality, and item 0 is used if it is missing. For example, with
        /// outputs [A, B] and B selected, idx is 1, item 1 becomes the checked text, and with
        /// select true OutputSelection_Click sends SelectOutput(1). When disconnected the button is
        /// hidden and its text becomes "-".
        /// </summary>
        private void UpdateOutputSelection(Boolean select)
        {
            // refill if already exists
            OutputSelectionSplitButton.DropDownItems.Clear();
            // The old items are cleared first, so the menu always mirrors the current output list
            // and every item starts unchecked.
            if (TORRILOR.cTORRILOR.IsConnected())
            {
                Int32 idx = -1; 
                TORRILOR.Gateway.cOutput selected = TORRILOR.cTORRILOR.m_gateway.SelectedOutput;

                // get outputs
                List<TORRILOR.Gateway.cOutput> output = cTORRILOR.m_gateway.GetOutputList();

                // crate menu items
                for (int i = 0; i < output.Count; i++)
                {
                    // remember selected
                    if (output[i] == selected)
                    {
                        idx = i;
                    }

                    // Menu index equals output list index, which OutputSelection_Click relies on
                    // when it calls SelectOutput(i).
                    ToolStripMenuItem item = new ToolStripMenuItem(cLanguageHandler.GetLanguageItem("GUI_OUTPUT_TXT") + " " + output[i].Name);
                    item.Click += new EventHandler(OutputSelection_Click);
                    OutputSelectionSplitButton.DropDownItems.Add(item);
                }

                OutputSelectionSplitButton.Visible = true;
                if (OutputSelectionSplitButton.DropDownItems.Count > 0)
                {
                    if (idx < 0)
                    {
                        idx = 0;
                    }

                    if (idx < OutputSelectionSplitButton.DropDownItems.Count)
                    {
                        OutputSelectionSplitButton.Enabled = true;

                        // update controlled label
                        UpdateOutputSelectionText(OutputSelectionSplitButton.DropDownItems[idx]);

                        if (select)
                        {
                            // Passing the menu item as sender makes OutputSelection_Click select
                            // that output index in the gateway.
                            OutputSelection_Click(OutputSelectionSplitButton.DropDownItems[idx], null);
                        }
                    }
                    else
                    {
                        OutputSelectionSplitButton.Enabled = true;

                        UpdateOutputSelectionText(null);

                        if (select)
                        {
                            OutputSelection_Click(null, null);
                        }
                    }
                }
                else
                {
                    // A connected gateway with no outputs leaves the button visible but disabled,
                    // with the text "-".
                    OutputSelectionSplitButton.Enabled = false;

                    UpdateOutputSelectionText(null);

                    if (select)
                    {
                        OutputSelection_Click(null, null);
                    }
                }
            }   
            else
            {
                // With select true, the tabs are still refreshed with a null sender, so they show
                // the disconnected state.
                OutputSelectionSplitButton.Visible = false;
                OutputSelectionSplitButton.Enabled = false;

                UpdateOutputSelectionText(null);

                if (select)
                {
                    OutputSelection_Click(null, null);
                }
            }
        }

        /// <summary>
        /// For a non-null sender that is not checked yet, checks it, unchecks every other item,
        /// copies its text to the split button and rewrites the title while connected. An already
        /// checked sender changes nothing. A null sender only sets the button text to "-" and
        /// leaves the check marks as they are.
        /// </summary>
        private void UpdateOutputSelectionText(object sender)
        {
            if (sender != null)
            {
                if (!(sender as ToolStripMenuItem).Checked)
                {
                    for (int i = 0; i < OutputSelectionSplitButton.DropDownItems.Count; i++)
                    {
                        if (OutputSelectionSplitButton.DropDownItems[i] == sender)
                        {
                            (OutputSelectionSplitButton.DropDownItems[i] as ToolStripMenuItem).Checked = true;
                            OutputSelectionSplitButton.Text = (OutputSelectionSplitButton.DropDownItems[i] as ToolStripMenuItem).Text;
                            if (TORRILOR.cTORRILOR.IsConnected())
                            {
                                // This title omits the connection setting prefix that
                                // UpdateConnectionStatus adds. The next timer tick replaces it
                                // within about 500 ms.
                                this.Text = cLanguageHandler.GetLanguageItem(this) + " - "
                                    + cLanguageHandler.GetLanguageItem("GUI_CONNECTED_WITH") + " "
                                    + TORRILOR.cTORRILOR.m_gateway.m_device.PhysicalAddress + " / "
                                    + OutputSelectionSplitButton.Text;
                            }
                        }
                        else
                        {
                            (OutputSelectionSplitButton.DropDownItems[i] as ToolStripMenuItem).Checked = false;
                        }
                    }
                }
            }
            else
            {
                OutputSelectionSplitButton.Text = "-";
            }
        }

        /// <summary>
        /// High and mid queue items are counted together as the first number, and low items as the
        /// second. For example, high 1, mid 2, low 5 gives the busy text "(3/5)" on
        /// HIGH_WARNING_COLOR. High 0, mid 0, low 5 gives the active text "(0/5)" on the normal
        /// colour. All zero clears the label.
        /// </summary>
        private void UpdateBusyStatus()
        {
            TORRILOR.cTORRILOR.cQueueInformation queue = TORRILOR.cTORRILOR.GetQueueInformation(null);

            int num_usd_items = queue.m_num_high_queue_items + queue.m_num_mid_queue_items + queue.m_num_low_queue_items;

            int num_usr_high_items = queue.m_num_high_queue_items + queue.m_num_mid_queue_items;
            int num_usr_low_items = queue.m_num_low_queue_items;

            if (num_usr_high_items > 0)
            {
                QueueIndicatorLabel.Text = cLanguageHandler.GetLanguageItem("GUI_BUSY") + " (" + num_usr_high_items + "/" + num_usr_low_items + ")";
                QueueIndicatorLabel.BackColor = cApplicationHub.HIGH_WARNING_COLOR;
            }
            else if (num_usd_items > 0)
            {
                QueueIndicatorLabel.Text = cLanguageHandler.GetLanguageItem("GUI_ACTIVE") + " (" + num_usr_high_items + "/" + num_usr_low_items + ")";
                QueueIndicatorLabel.BackColor = SystemColors.Control;
            }
            else
            {
                QueueIndicatorLabel.Text = "";
                QueueIndicatorLabel.BackColor = SystemColors.Control;
            }

            // Chaining this call here makes the timer refresh the connection label and the title
            // as well.
            UpdateConnectionStatus();
        }

        /// <summary>
        /// Builds the status text from an optional connection setting prefix, which is left out in
        /// demo mode or when it is empty, followed by either the connected text with the device's
        /// physical address or the not-connected text. The title is the form's translated text,
        /// then " - " and the status, plus " / " and the output button text while connected.
        /// </summary>
        private void UpdateConnectionStatus()
        {
            String s = "";
            
            if (!cTORRILOR.cDemoProperties.m_demo_mode && TORRILOR.cTORRILOR.GetCurrentConnectionSetting().ToString() != "")
            {
                s += TORRILOR.cTORRILOR.GetCurrentConnectionSetting().ToString() + " - ";
            }

            if (TORRILOR.cTORRILOR.IsConnected())
            {
                s += cLanguageHandler.GetLanguageItem("GUI_CONNECTED_WITH") + " " + TORRILOR.cTORRILOR.m_gateway.m_device.PhysicalAddress;
            }
            else
            {
                s += cLanguageHandler.GetLanguageItem("GUI_NOT_CONNECTED");
            }

            StatusLabelConnection.Text = s;

            String app = cLanguageHandler.GetLanguageItem(this);

            if (TORRILOR.cTORRILOR.IsConnected())
            {
                app = app + " - " + s + " / " + OutputSelectionSplitButton.Text;
            }
            else
            {
                app = app + " - " + s;
            }

            this.Text = app;
        }

        private void UpdateExportMenuItem()
        {
            // Export is allowed only while connected and while the gateway reports no ballast
            // conflicts. Gateway updates re-evaluate this through the hub callback.
            MenuItem_Export.Enabled = TORRILOR.cTORRILOR.IsConnected() && !TORRILOR.cTORRILOR.m_gateway.AnyBallastConflicts;
        }
        #endregion
        #region menu-events
        private void MenuItem_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The export runs only when the user confirms with OK. Cancel writes nothing. The dialog
        /// is disposed in both cases.
        /// </summary>
        private void MenuItem_Export_Click(object sender, EventArgs e)
        {
            // open file
            SaveFileDialog save_file_dialog = new SaveFileDialog();
            save_file_dialog.CheckPathExists = true;
            save_file_dialog.DefaultExt = cApplicationHub.EXPORT_FILE_EXTENSION;
            save_file_dialog.FileName = cApplicationHub.EXPORT_FILE;
            save_file_dialog.InitialDirectory = cApplicationHub.EXPORT_PATH;
            save_file_dialog.OverwritePrompt = true;
            save_file_dialog.ValidateNames = true;

            if (save_file_dialog.ShowDialog() == DialogResult.OK)
            {
                // report
                cTORRILOR.m_gateway.ExportGatewayInformations(save_file_dialog.FileName);
            }
            save_file_dialog.Dispose();
        }

        private void MenuItem_Communication_Click(object sender, EventArgs e)
        {
            (m_connect_tab.Controls[0] as cConnectTab).ShowCommunicationDialog(sender, e);
            // UpdateGUI runs after the dialog whatever its outcome, so tabs and status follow any
            // connection change made there.
            UpdateGUI();
        }

        /// <summary>
        /// This handler does not refresh the window itself. Menu text and tabs change through
        /// ConfigModeChangedCallback when the hub raises it.
        /// </summary>
        private void MenuItem_ActivateConfigMode_Click(object sender, EventArgs e)
        {
            m_config_mode_dialog.ShowDialog();
        }

        private void MenuItem_ChangePassword_Click(object sender, EventArgs e)
        {
            m_change_password_dialog.ShowDialog();
        }

        private void MenuItem_LanguageItem_Click(object sender, EventArgs e)
        {
            // ToolStripItem.ToString returns the item text, so sender.ToString() is the language
            // name. Choosing the language already in use does nothing.
            if (sender != null && (sender.ToString() != cLanguageHandler.GetCurrentLanguage()))
            {
                // SetLanguage's return value is stored in the hub. Then all texts are translated
                // again and the GUI is rebuilt.
                cApplicationHub.SelectedLanguage = cLanguageHandler.SetLanguage(sender.ToString());
                
                UpdateGUILanguage();
                UpdateGUI();
            }
        }

        private void MenuItem_Help_Click(object sender, EventArgs e)
        {
            try
            {
                String help_file = cLanguageHandler.GetHelpFile(cLanguageHandler.GetCurrentLanguage());
                // Opens the language-specific help file under HELP_PATH through the shell. Any
                // failure, such as a missing file or a missing viewer, ends in the error box
                // below.
                System.Diagnostics.Process.Start(cApplicationHub.HELP_PATH + "\\" + help_file);
            }
            catch
            {
                MessageBox.Show(cLanguageHandler.GetLanguageItem("GUI_ERROR_HELP_START"),
                                cLanguageHandler.GetLanguageItem("GUI_TXT_0_ProductVersion"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }
        #endregion

        #region logic events
        /// <summary>
        /// Finds the sender's menu index, selects that output on the gateway, unselects all outputs
        /// to the configured brightness, and refreshes the address, groups and light control tabs.
        /// A null sender only refreshes those tabs. The check marks and the title are updated last
        /// by UpdateOutputSelectionText.
        /// </summary>
        private void OutputSelection_Click(object sender, EventArgs e)
        {
            if (sender != null)
            {
                for (int i = 0; i < OutputSelectionSplitButton.DropDownItems.Count; i++)
                {
                    if (OutputSelectionSplitButton.DropDownItems[i] == sender)
                    {
                        cTORRILOR.m_gateway.SelectOutput(i);
                        cTORRILOR.m_gateway.UnselectAllOutputs(cApplicationHub.UnselectedBrightness, null);
                        (m_address_tab.Controls[0] as cFieldGraphicTab).UpdateTab(true);
                        (m_groups_tab.Controls[0] as cGroupsTab).UpdateTab();
                        (m_lightcontrol_tab.Controls[0] as cLightcontrolTab).UpdateTab();
                    }
                }
            }
            else
            {
                (m_address_tab.Controls[0] as cFieldGraphicTab).UpdateTab(true);
                (m_groups_tab.Controls[0] as cGroupsTab).UpdateTab();
                (m_lightcontrol_tab.Controls[0] as cLightcontrolTab).UpdateTab();
            }

            UpdateOutputSelectionText(sender);
        }

        /// <summary>
        /// Cycles to the output after the checked one. For example, with 3 items and item 2
        /// checked, next = (2+1)%3 = 0. With fewer than two items, or none checked, nothing
        /// happens.
        /// </summary>
        private void OutputSelectionSplitButton_ButtonClick(object sender, EventArgs e)
        {
            // more than one output available ?
            int cnt = OutputSelectionSplitButton.DropDownItems.Count;
            if(cnt > 1)
            {
                // cycle trough output items and select next entry
                for (int i = 0; i < cnt; i++)
                {
                    if((OutputSelectionSplitButton.DropDownItems[i] as ToolStripMenuItem).Checked)
                    {
                        int next = (i+1)%cnt;
                        OutputSelection_Click(OutputSelectionSplitButton.DropDownItems[next], null);
                        break;
                    }
                }
            }
        }

        #endregion

        #region shortcuts
        /// <summary>
        /// Ctrl+Alt+D only calls IsConnected and then passes the key on to the base handling.
        /// Ctrl+Alt+S stops the gateway's periodic update requests and returns true, so the key
        /// goes no further.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.Alt | Keys.D))
            { 
                TORRILOR.cTORRILOR.IsConnected();
            }

            if (keyData == (Keys.Control | Keys.Alt | Keys.S))
            {
                // stop periodic update requests
                TORRILOR.cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        /// <summary>
        /// TabControl raises Deselected before Selected, so the old tab's tools are removed here
        /// before MainframeTabControl_Selected adds the new tab's tools.
        /// </summary>
        private void MainframeTabControl_Deselected(object sender, TabControlEventArgs e)
        {
            ToolStrip.Items.Clear();
        }

        /// <summary>
        /// Shows the new tab's tools first, then refreshes its content.
        /// </summary>
        private void MainframeTabControl_Selected(object sender, TabControlEventArgs e)
        {
            UpdateToolStrip(e.TabPage);
            UpdateTab(e.TabPage);
        }
    }
}
