/*
 * Shows the emergency-light state of the gateway's currently selected output as a grid, one row
 * per emergency-capable ballast, with columns for name, emergency level, auto-test support, test
 * state and test result. UpdateTab rebuilds the headers and rows from cTORRILOR.m_gateway. Init
 * hooks UpdateTab to the application hub's gateway-update and connection-change callbacks, and
 * hooks UpdateLanguage to its language callback. Interactive cells carry an object[] Tag whose
 * element 1 is a dVoidMethodObject; the grid's click and end-edit handlers call it with the cell,
 * which routes to level editing, test start or the result dialog. Handlers that change gateway
 * state then fire the gateway-update callback, which runs UpdateTab again. m_mode switches between
 * STATUS (read-only text) and CONFIG (editable level, test buttons) rendering.
 */
using Config_Tool.Controls;
using Config_Tool.Dialogs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORRILOR;
using SupportLibrary.Delegates;
using SupportLibrary.LanguageHandler;
using TORRILOR.Gateway;


namespace Config_Tool.Tabs
{
    /// <summary>
    /// Interactive cell Tags use a fixed layout: [0] language key or null, [1] handler, [2] the
    /// cBallastSlot, and for the level cell only, [3] the text shown before editing.
    /// </summary>
    public class cEmergencyLightTab : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set by the named constructor and SelectMode; the parameterless constructor leaves it at
        /// the enum's default value.
        /// </summary>
        private cApplicationHub.eMode m_mode;
        private IContainer components;
        private cDataGridView GroupsGrid;
        /// <summary>
        /// Both dialogs are created once and reused for every row; they are outside this control's
        /// tree, so UpdateLanguage translates them explicitly.
        /// </summary>
        private cEmergencyTestSelectDialog m_emergency_test_select_dialog = new cEmergencyTestSelectDialog();
        private cEmergencyTestResultDialog m_emergency_test_result_dialog = new cEmergencyTestResultDialog();

     /// <summary>
     /// Parameterless form: the tab's Tag key comes from InitializeComponent and m_mode keeps its
     /// default.
     /// </summary>
     public cEmergencyLightTab()
        {
            // Must run before Init, because Init and UpdateTab use GroupsGrid, which is created
            // here.
            this.InitializeComponent();

            // Buffered, user-painted drawing with redraw on resize, plus support for a transparent
            // back colour.
            this.DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);

            Init();
        }

        /// <summary>
        /// name becomes the visible caption; mode decides how the first grid build renders.
        /// </summary>
        public cEmergencyLightTab(string name, cApplicationHub.eMode mode)
        {
            this.InitializeComponent();

            this.DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);

            this.Text = name;
            // The Tag holds a language key of the same form as those passed to GetLanguageItem,
            // here the STATUS caption key.
            this.Tag = "EMERGENCY_TXT_0";

            // Assigned before Init so the first UpdateTab already uses the requested mode.
            m_mode = mode;

            Init();
        }
        /// <summary>
        /// Only forwards to the base property.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Switches rendering mode: picks the caption key for the mode (TXT_0 for STATUS, TXT_1 for
        /// anything else), rebuilds the grid, re-translates the control and repaints the parent.
        /// Parent is dereferenced, so the control must already be placed in a container.
        /// </summary>
        public void SelectMode(cApplicationHub.eMode mode)
        {
            m_mode = mode;

            if(m_mode == cApplicationHub.eMode.STATUS)
            {
                Tag = "EMERGENCY_TXT_0";
            }
            else
            {
                Tag = "EMERGENCY_TXT_1";
            }

            // Rebuild before translating so the new cells' keys are included in the language pass.
            this.UpdateTab();
            
            cLanguageHandler.ReplaceRecursive(this);
            this.Parent.Invalidate();
        }

        // update all
        public void UpdateTab()
        {
            // Initialize the DataGridView.
            GroupsGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            // Overrides InitializeComponent's defaults (full-row selection, hidden row headers) on
            // every rebuild.
            GroupsGrid.RowHeadersVisible = true;

            // In CONFIG the grid is editable, so changes to the level cell reach CellEndEdit.
            GroupsGrid.ReadOnly = m_mode == cApplicationHub.eMode.STATUS;

            // Without emergency support the method returns before SetHeadersColumn and SetRows, so
            // the grid keeps whatever it had, which is empty right after Init.
            if (!cTORRILOR.m_gateway.EmergencyLightCapable)
            {
                return;
            }

            // Each header pairs fallback text with a language key; ReplaceRecursive at the end
            // runs over the grid that carries them.
            List<cDataGridHeader> headers = new List<cDataGridHeader>();
            headers.Add(new cDataGridHeader("Name", "EMERGENCY_DATA_HEADER_TXT_1", DataGridViewContentAlignment.TopCenter, 40, -1));
            headers.Add(new cDataGridHeader("Notlichtwert", "EMERGENCY_DATA_HEADER_TXT_2", DataGridViewContentAlignment.TopCenter, 30, -1));
            headers.Add(new cDataGridHeader("Auto. Test möglich?", "EMERGENCY_DATA_HEADER_TXT_3", DataGridViewContentAlignment.TopCenter, 30, -1));
            headers.Add(new cDataGridHeader("Notlichttest", "EMERGENCY_DATA_HEADER_TXT_4", DataGridViewContentAlignment.TopCenter, 180, -1));
            headers.Add(new cDataGridHeader("Testergebnis", "EMERGENCY_DATA_HEADER_TXT_5", DataGridViewContentAlignment.TopCenter, 30, -1));
            this.GroupsGrid.SetHeadersColumn(headers);

            List<cDataGridRow> rows = new List<cDataGridRow>();
            // With no selected output the rows list stays empty and SetRows leaves the grid
            // without rows.
            cOutput output = cTORRILOR.m_gateway.SelectedOutput;
            if (output != null)
            {
                foreach (cBallastSlot slot in output.m_ballast_list)
                {
                    if (slot != null)
                    {
                        // A row is produced only for a non-null slot whose ballast is present,
                        // whose Exist flag is set and whose ballast is emergency capable; every
                        // other slot is skipped.
                        if (slot.m_ballast != null && slot.Exist)
                        {
                            if (slot.m_ballast.EmergencyCapable)
                            {
                                List<cDataGridCell> cells = new List<cDataGridCell>();
                                // Name

                                cells.Add(new cDataGridCell(slot.Name));

                                // The key stays null when the ballast supplies its own text, so
                                // that text is shown as is; only the empty case gets the
                                // translatable placeholder key TXT_0.
                                object emergency_level_text_key = null;
                                string emergency_level_text = slot.m_ballast.EmergencyLevelText;
                                if (emergency_level_text == "")
                                {
                                    emergency_level_text_key = "EMERGENCY_DATA_ITEM_TXT_0";
                                    emergency_level_text = cLanguageHandler.GetLanguageItem((string)emergency_level_text_key);
                                }

                                // The level is editable only in CONFIG and only if the ballast
                                // reports it adjustable; otherwise it is plain text.
                                if (m_mode == cApplicationHub.eMode.CONFIG &&
                                    slot.m_ballast.EmergencyLevelAdjustable == true)
                                {
                                    // Element 3 keeps the text shown now, so
                                    // EmergencyLevelValue_Change can tell whether the user
                                    // actually changed it.
                                    object[] tag = { emergency_level_text_key, new dVoidMethodObject(EmergencyLevelValue_Change), slot, emergency_level_text };
                                    cells.Add(new cDataGridCell(emergency_level_text,
                                                                tag,
                                                                DataGridViewContentAlignment.TopCenter,
                                                                typeof(System.Windows.Forms.DataGridViewTextBoxCell),
                                                                false,
                                                                cApplicationHub.HIGH_WARNING_COLOR));
                                }
                                else
                                {
                                    cells.Add(new cDataGridCell(emergency_level_text,
                                                                emergency_level_text_key,
                                                                DataGridViewContentAlignment.TopCenter));
                                }


                                // Automatic tests possible
                                string supported_text_key = "EMERGENCY_DATA_ITEM_TXT_0";
                                // True gives TXT_1 and false gives TXT_2; if the flag is neither,
                                // for example null, the placeholder TXT_0 stays.
                                if (slot.m_ballast.EmergencyAutoTest == true)
                                {
                                    supported_text_key = "EMERGENCY_DATA_ITEM_TXT_1";
                                }
                                else if (slot.m_ballast.EmergencyAutoTest == false)
                                {
                                    supported_text_key = "EMERGENCY_DATA_ITEM_TXT_2";
                                }

                                cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(supported_text_key),
                                                            supported_text_key,
                                                            DataGridViewContentAlignment.TopCenter));


                                // Emergency test

                                string test_text_key = "EMERGENCY_DATA_ITEM_TXT_0";
                                // Test column key: an active test outside CONFIG maps type 1..4 to
                                // TXT_3A..3D and any other type to TXT_3; in CONFIG the same types
                                // map to TXT_4A..4D or TXT_4; no active test in CONFIG gives
                                // TXT_5; all else gives TXT_0. Example: active type 2 in STATUS
                                // yields TXT_3B.
                                if (slot.m_ballast.EmergencyTestActive == true && m_mode != cApplicationHub.eMode.CONFIG)
                                {
                                    switch (slot.m_ballast.EmergencyTestType)
                                    {
                                        case 1:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_3A";
                                            break;

                                        case 2:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_3B";
                                            break;

                                        case 3:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_3C";
                                            break;

                                        case 4:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_3D";
                                            break;

                                        default:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_3";
                                            break;
                                    }
                                }
                                else if (slot.m_ballast.EmergencyTestActive == true && m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    switch (slot.m_ballast.EmergencyTestType)
                                    {
                                        case 1:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_4A";
                                            break;

                                        case 2:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_4B";
                                            break;

                                        case 3:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_4C";
                                            break;

                                        case 4:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_4D";
                                            break;

                                        default:
                                            test_text_key = "EMERGENCY_DATA_ITEM_TXT_4";
                                            break;
                                    }
                                }
                                else if ((slot.m_ballast.EmergencyTestActive == false || slot.m_ballast.EmergencyTestActive == null) &&
                                         m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    test_text_key = "EMERGENCY_DATA_ITEM_TXT_5";
                                }
                                else
                                {
                                    test_text_key = "EMERGENCY_DATA_ITEM_TXT_0";
                                }

                                // Both CONFIG branches build the same button cell, so in CONFIG
                                // each row gets a test button wired to EmergencyTest_Click,
                                // whatever the test state; other modes get plain text.
                                if (m_mode == cApplicationHub.eMode.CONFIG &&
                                    (slot.m_ballast.EmergencyTestActive == false ||
                                     slot.m_ballast.EmergencyTestActive == null))
                                {
                                    object[] tag = { test_text_key, new dVoidMethodObject(EmergencyTest_Click), slot };
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(test_text_key),
                                                                tag,
                                                                DataGridViewContentAlignment.TopCenter,
                                                                typeof(System.Windows.Forms.DataGridViewButtonCell),
                                                                false));
                                }
                                else if (m_mode == cApplicationHub.eMode.CONFIG &&
                                         slot.m_ballast.EmergencyTestActive == true)
                                {
                                    object[] tag = { test_text_key, new dVoidMethodObject(EmergencyTest_Click), slot };
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(test_text_key),
                                                                tag,
                                                                DataGridViewContentAlignment.TopCenter,
                                                                typeof(System.Windows.Forms.DataGridViewButtonCell),
                                                                false));
                                }
                                else
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(test_text_key),
                                                                test_text_key,
                                                                DataGridViewContentAlignment.TopCenter));
                                }


                                // Test result
                                string result_text_key = "EMERGENCY_DATA_ITEM_TXT_6";
                                // The result button is added in every mode and opens the result
                                // dialog for this slot.
                                object[] param = { result_text_key, new dVoidMethodObject(ShowEmergencyTestResults_Click), slot };
                                cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(result_text_key),
                                                            param,
                                                            DataGridViewContentAlignment.TopCenter,
                                                            typeof(System.Windows.Forms.DataGridViewButtonCell),
                                                            false));

            // Row label uses the one-based slot number: Number 0 gives "Teilnehmer 1" as fallback
            // and "%s 1" as the template for the StringReplace key.
            rows.Add(new cDataGridRow( "Teilnehmer " + (slot.Number + 1), "EMERGENCY_DATA_HEADER_TXT_0_StringReplace", "%s " + (slot.Number + 1),cells));

                            }
                        }
                    }

                }
            }
            // Replaces all rows with the freshly built list, so a removed or no longer capable
            // ballast disappears.
            GroupsGrid.SetRows(rows);

            // Translates the new headers and cells, which were created with their keys and
            // fallback text.
            cLanguageHandler.ReplaceRecursive(GroupsGrid);
        }

        // update all language
        public void UpdateLanguage()
        {
            // Translating from the parent also covers sibling controls; without a parent only this
            // control is translated.
            if (this.Parent != null)
            {
                cLanguageHandler.ReplaceRecursive(this.Parent);
            }
            else
            {
                cLanguageHandler.ReplaceRecursive(this);
            }            

            // The dialogs are not children of this control, so they need their own pass.
            cLanguageHandler.ReplaceRecursive(m_emergency_test_select_dialog);
            cLanguageHandler.ReplaceRecursive(m_emergency_test_result_dialog);
        }

        // init stuff
        public void Init()
        {
            // Each call adds another handler; calling Init twice makes each callback run UpdateTab
            // twice.
            cApplicationHub.m_gateway_update_callback += new dVoidMethod(UpdateTab);
            cApplicationHub.m_connection_state_changed_callback += new dVoidMethod(UpdateTab);
            cApplicationHub.m_update_language_callback += new dVoidMethod(UpdateLanguage);

            // update all
            GroupsGrid.ClearRows();
            GroupsGrid.ClearColumns();
            UpdateTab();
        }

        /// <summary>
        /// Fires for button cells; dispatches to the handler stored in element 1 of the cell's Tag,
        /// passing the cell itself.
        /// </summary>
        private void GroupsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = this.GroupsGrid.GetCell(e.ColumnIndex, e.RowIndex);
            if (cell != null)
            {
                // Exact type check: cells whose Tag is a plain string key or null are not
                // interactive and are ignored.
                if (cell.Tag != null && cell.Tag.GetType() == typeof(object[]))
                {
                    object[] tag = (object[])cell.Tag;
                    // Exceptions from the cast or from the handler are caught and dropped here.
                    try
                    {
                        ((dVoidMethodObject)tag[1])(cell);
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Same dispatch as the click handler, used when editing of the level cell ends.
        /// </summary>
        private void GroupsGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = this.GroupsGrid.GetCell(e.ColumnIndex, e.RowIndex);
            if (cell != null)
            {
                if (cell.Tag != null && cell.Tag.GetType() == typeof(object[]))
                {
                    object[] tag = (object[])cell.Tag;
                    try
                    {
                        ((dVoidMethodObject)tag[1])(cell);
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Applies an edited emergency level. If the text differs from the original and a ballast
        /// is present, BrightnessChange converts it; results above -1 are sent to the gateway. The
        /// cell is then reset to the ballast's own level text and a refresh is triggered; otherwise
        /// the original text is restored.
        /// </summary>
        private void EmergencyLevelValue_Change(object param)
        {
            if(param != null)
            {
                DataGridViewCell cell = (DataGridViewCell)param;

                object[] tag = (object[])cell.Tag;                
                // Reads the tag layout built in UpdateTab: slot at index 2, pre-edit text at index
                // 3.
                cBallastSlot slot = (cBallastSlot)tag[2];
                string org_value_str = (string)tag[3];
                string value_str = (string)cell.Value;

                if(org_value_str != value_str && slot.m_ballast != null)
                {
         
                    int new_value = cApplicationHub.BrightnessChange(org_value_str, value_str);
                    // A result of -1 or lower sends nothing, but the cell is still reset to the
                    // ballast text below.
                    if (new_value > -1)
                    {
                        cTORRILOR.m_gateway.SetEmergencyLevel(slot.Number, (byte)new_value, null);
                    }

                    // Same placeholder rule as in UpdateTab: empty ballast text becomes the
                    // translated TXT_0.
                    object emergency_level_text_key = null;
                    string emergency_level_text = slot.m_ballast.EmergencyLevelText;
                    if (emergency_level_text == "")
                    {
                        emergency_level_text_key = "EMERGENCY_DATA_ITEM_TXT_0";
                        emergency_level_text = cLanguageHandler.GetLanguageItem((string)emergency_level_text_key);
                    }

                    // Keeps tag[0] consistent with the shown text so a later language pass
                    // translates only the placeholder.
                    tag[0] = emergency_level_text_key;
                    cell.Value = emergency_level_text;

                    // The hub callback runs UpdateTab, subscribed in Init, which rebuilds the
                    // whole grid.
                    if (cApplicationHub.m_gateway_update_callback != null)
                    {
                        cApplicationHub.m_gateway_update_callback();
                    }
                }
                else
                {
                    // No change or no ballast: undo the edit so the cell matches the tag again.
                    cell.Value = org_value_str;
                }                
            }            
        }

        /// <summary>
        /// Starts a test or acts on a running one. With no test active (false or null) the select
        /// dialog picks a type and OK starts it; with an active test a Yes/No warning is shown and
        /// Yes sends type 0. The refresh callback runs whether or not anything was sent.
        /// </summary>
        private void EmergencyTest_Click(object param)
        {
            if (param != null)
            {
                DialogResult result;
                DataGridViewCell cell = (DataGridViewCell)param;

                object[] tag = (object[])cell.Tag;
                cBallastSlot slot = (cBallastSlot)tag[2];                

                if (slot.m_ballast != null)
                {
                    if(slot.m_ballast.EmergencyTestActive == false || slot.m_ballast.EmergencyTestActive == null)
                    {
                        if (m_emergency_test_select_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // m_test_type is read from the dialog after it closes with OK.
                            cTORRILOR.m_gateway.StartEmergencyTest(slot.Number, m_emergency_test_select_dialog.m_test_type, null);
                        }
                    }
                    else
                    {
                        result = MessageBox.Show(cLanguageHandler.GetLanguageItem("EMERGENCY_TEST_TXT_8"),
                                                    this.Text,
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Warning);

                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Type 0 is sent for an active test, in contrast to the type chosen in
                            // the dialog above.
                            cTORRILOR.m_gateway.StartEmergencyTest(slot.Number, 0, null);
                        }
                    }
                    if (cApplicationHub.m_gateway_update_callback != null)
                    {
                        cApplicationHub.m_gateway_update_callback();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the result dialog for the slot stored in the button's tag; a null slot shows
        /// nothing.
        /// </summary>
        private void ShowEmergencyTestResults_Click(object param)
        {
            if (param != null)
            {
                DataGridViewCell cell = (DataGridViewCell)param;

                object[] tag = (object[])cell.Tag;
                cBallastSlot slot = (cBallastSlot)tag[2];

                if (slot != null)
                {
                    m_emergency_test_result_dialog.ShowDialog(slot);
                }
            }
        }

        /// <summary>
        /// Releases designer components before the base control's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid: read-only, full-row selection, no user-added, deleted or resized rows,
        /// filling columns, anchored on all sides. UpdateTab later overrides the selection,
        /// row-header and read-only settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupsGrid = new cDataGridView();
            ((ISupportInitialize)this.GroupsGrid).BeginInit();
            this.SuspendLayout();
            // 
            // GroupsGrid
            // 
            this.GroupsGrid.AllowUserToAddRows = false;
            this.GroupsGrid.AllowUserToDeleteRows = false;
            this.GroupsGrid.AllowUserToResizeRows = false;
            this.GroupsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.GroupsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.GroupsGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.GroupsGrid.BackgroundColor = SystemColors.Window;
            this.GroupsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GroupsGrid.Location = new Point(3, 3);
            this.GroupsGrid.MultiSelect = false;
            this.GroupsGrid.Name = "GroupsGrid";
            this.GroupsGrid.ReadOnly = true;
            this.GroupsGrid.RowHeadersVisible = false;
            this.GroupsGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.GroupsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.GroupsGrid.ShowCellToolTips = false;
            this.GroupsGrid.ShowEditingIcon = false;
            this.GroupsGrid.Size = new Size(610, 294);
            this.GroupsGrid.TabIndex = 1;
            this.GroupsGrid.CellContentClick += new DataGridViewCellEventHandler(this.GroupsGrid_CellContentClick);
            this.GroupsGrid.CellEndEdit += new DataGridViewCellEventHandler(this.GroupsGrid_CellEndEdit);
            // 
            // cEmergencyLightTab
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.GroupsGrid);
            this.DoubleBuffered = true;
            this.Name = "cLightsensorTab";
            this.Size = new Size(616, 300);
            this.Tag = "EMERGENCY_TXT_0";
            ((ISupportInitialize)this.GroupsGrid).EndInit();
            this.ResumeLayout(false);
        }
    }
}
