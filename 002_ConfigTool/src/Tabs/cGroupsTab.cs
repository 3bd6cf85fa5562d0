/*
 * Shows one grid row for each non-null group of the gateway's selected output that has ballast
 * members, and in CONFIG mode lets the user change a group's level, switch it, step its function
 * states and pick a slave offset. UpdateTab builds the columns from the gateway's capability
 * flags, then builds rows whose cells follow the same conditions in the same order, so headers and
 * cells stay aligned. Each interactive cell carries an object array tag holding a text key, a
 * handler delegate, the group and the text shown. The grid's click and end-edit events call that
 * delegate. Handlers send commands to the shared gateway and then raise the application's
 * gateway-update callback, which Init wired back to UpdateTab, so the grid is rebuilt from the
 * gateway's new state.
 */
using System;
using Config_Tool.Controls;
using System.Collections.Generic;
using System.Windows.Forms;
using TORRILOR;
using TORRILOR.Gateway;
using SupportLibrary.LanguageHandler;
using SupportLibrary.Enum;
using System.ComponentModel;
using SupportLibrary.Delegates;
using System.Runtime.CompilerServices;

namespace Config_Tool.Tabs
{
    /// <summary>
    /// A user control used as a tab. It keeps no group state of its own and reads every value it
    /// shows from the shared gateway object on each rebuild.
    /// </summary>
    public class cGroupsTab : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Current display mode. STATUS makes the grid read-only and shows every editable cell and
        /// button as plain text; CONFIG enables them. The parameterless constructor keeps the
        /// CONFIG default.
        /// </summary>
        cApplicationHub.eMode m_mode = cApplicationHub.eMode.CONFIG;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Grid created in InitializeComponent. UpdateTab replaces its columns and rows on every
        /// refresh.
        /// </summary>
        private cDataGridView GroupsGrid;

        /// <summary>
        /// Parameterless constructor: keeps the default CONFIG mode and the Tag set in
        /// InitializeComponent.
        /// </summary>
        public cGroupsTab() : base()
        {
            //This call is required by the designer.
            InitializeComponent();

            // Double buffering with these paint styles draws the control off-screen first, which
            // limits flicker when UpdateTab rebuilds the whole grid on each gateway update.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

            //add any initialization after the InitializeComponent() call.
            Init();
        }

        /// <summary>
        /// Run-time constructor: takes the tab caption and the starting mode. Tag is set to the
        /// ..._0 key here whatever the mode; only SelectMode picks the ..._1 key.
        /// </summary>
        public cGroupsTab(string name, cApplicationHub.eMode mode) : base()
        {
            //This call is required by the designer.
            InitializeComponent();

            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            
            //set the tab name
            this.Text = name;
            this.Tag = "GROUPS_TXT_0";
            // The mode must be stored before Init runs, because Init calls UpdateTab, which reads
            // m_mode to choose the read-only state and the columns.
            m_mode = mode;
            
            //add any initialization after the InitializeComponent() call.
            Init();
        }

        /// <summary>
        /// Only forwards to the base property. The caption given to the constructor is stored
        /// through this setter.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                //call the base function. used to set the tabpage text.
                base.Text = value;
            }
        }

        /// <summary>
        /// Switches the mode at run time, rebuilds the grid for it, reapplies language replacement
        /// and repaints the parent. Parent must already be set, since it is dereferenced without a
        /// check.
        /// </summary>
        public void SelectMode(cApplicationHub.eMode mode)
        {
            m_mode = mode;

            // Every mode other than STATUS takes the ..._1 key, so the Tag has only two states.
            if (m_mode == cApplicationHub.eMode.STATUS)
            {
                this.Tag = "GROUPS_TXT_0";
            }
            else
            {
                this.Tag = "GROUPS_TXT_1";
            }

            // Rebuild first so the new cells exist before ReplaceRecursive runs over the whole
            // control.
            UpdateTab();

            //first update the language the controls in this tab page.
            SupportLibrary.LanguageHandler.cLanguageHandler.ReplaceRecursive(this);

            this.Parent.Invalidate();
        }

        /// <summary>
        /// Rebuilds the grid from the gateway's current state. Columns come from capability flags.
        /// Rows come one per group of the selected output that is not null and has at least one
        /// ballast member. Each row's cells are added under the same conditions and in the same
        /// order as the headers, so column i of every row belongs to header i. Adding a column
        /// therefore means adding a header and a cell under matching tests. If NumGroupsSupported
        /// is zero or less, nothing changes and the previous grid content stays.
        /// </summary>
        public void UpdateTab()
        {
            // These override the designer's FullRowSelect, hidden row headers and read-only
            // settings on every rebuild. Editing is allowed in every mode except STATUS.
            GroupsGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            GroupsGrid.RowHeadersVisible = true;
            GroupsGrid.ReadOnly = (m_mode == cApplicationHub.eMode.STATUS);            

            if (cTORRILOR.m_gateway.NumGroupsSupported > 0)
            {
                List<cDataGridHeader> headers = new List<cDataGridHeader>();
                // The name column is the only one always present. Every other header depends on a
                // gateway flag, and some also depend on the mode.
                headers.Add(new cDataGridHeader("Name", "GROUPS_DATA_HEADER_TXT_1", DataGridViewContentAlignment.TopCenter, 50, -1));

                // The level column appears in both modes; only its cell type changes with the
                // mode.
                if (cTORRILOR.m_gateway.KNXGroupCapable)
                    headers.Add(new cDataGridHeader("Level", "GROUPS_DATA_HEADER_TXT_2", DataGridViewContentAlignment.TopCenter, 50, -1));

                // The switch column exists only in CONFIG mode, so a STATUS grid has one column
                // fewer. The matching cell below uses the same test.
                if (cTORRILOR.m_gateway.KNXGroupCapable && m_mode == cApplicationHub.eMode.CONFIG)
                    headers.Add(new cDataGridHeader("Schalten", "GROUPS_DATA_HEADER_TXT_3", DataGridViewContentAlignment.TopCenter, 50, -1));

                if (cTORRILOR.m_gateway.ForceFunctionCapable)
                    headers.Add(new cDataGridHeader("Zwang", "GROUPS_DATA_HEADER_TXT_4", DataGridViewContentAlignment.TopCenter, 50, -1));

                if (cTORRILOR.m_gateway.BlockingFunctionCapable)
                    headers.Add(new cDataGridHeader("Sperren", "GROUPS_DATA_HEADER_TXT_5", DataGridViewContentAlignment.TopCenter, 50, -1));
                
                if (cTORRILOR.m_gateway.StaircaseFunctionCapable)
                    headers.Add(new cDataGridHeader("Treppenlicht", "GROUPS_DATA_HEADER_TXT_6", DataGridViewContentAlignment.TopCenter, 50, -1));

                if (cTORRILOR.m_gateway.SlaveFunctionCapable)
                    headers.Add(new cDataGridHeader("Slave", "GROUPS_DATA_HEADER_TXT_7", DataGridViewContentAlignment.TopCenter, 50, -1));

                if (cTORRILOR.m_gateway.SequenceFunctionCapable)
                    headers.Add(new cDataGridHeader("Sequenz", "GROUPS_DATA_HEADER_TXT_8", DataGridViewContentAlignment.TopCenter, 50, -1));
                
                // Light control adds three columns at once. Three separate LightcontrolCapable
                // blocks further down add the three matching cells in the same order.
                if (cTORRILOR.m_gateway.LightcontrolCapable)
                {
                    headers.Add(new cDataGridHeader("Lichtregler", "GROUPS_DATA_HEADER_TXT_9", DataGridViewContentAlignment.TopCenter, 50, -1));
                    headers.Add(new cDataGridHeader("Slave Offset Status", "GROUPS_DATA_HEADER_TXT_10", DataGridViewContentAlignment.TopCenter, 50, -1));
                    headers.Add(new cDataGridHeader("Slave Offset", "GROUPS_DATA_HEADER_TXT_11", DataGridViewContentAlignment.TopCenter, 50, -1));
                }

                GroupsGrid.SetHeadersColumn(headers);

                // create the data rows, one row per group
                List<cDataGridRow> rows = new List<cDataGridRow>();

                // With no selected output the grid gets its headers but zero rows.
                cOutput output = cTORRILOR.m_gateway.SelectedOutput;
                if (output != null)
                {
                    // Groups are visited in m_group_list order, which becomes the grid's row
                    // order.
                    foreach (cGroupSlot group in output.m_group_list)
                    {
                        // Groups without ballast members are skipped, so row positions need not
                        // match group numbers; the row header carries the number instead.
                        if (group != null && group.m_ballast_members.Count > 0)
                        {
                            // create the cells of the group's row
                            List<cDataGridCell> cells = new List<cDataGridCell>();

                            // The name cell passes null as its second argument, so it carries no
                            // handler array and the click and end-edit handlers ignore it.
                            cells.Add(new cDataGridCell(group.Name, null, DataGridViewContentAlignment.TopLeft));
                        
                            if (cTORRILOR.m_gateway.KNXGroupCapable)
                            {
                                // textKey stays null while the gateway supplies non-empty level
                                // text. Only an empty BrightnessText is replaced by the TXT_0
                                // language item, and in that case the key is kept with the cell.
                                var textKey = null as string;
                                var brightnessText = group.BrightnessText;
                                if (brightnessText == "")
                                {
                                    textKey = "GROUPS_DATA_ITEM_TXT_0";
                                    brightnessText = cLanguageHandler.GetLanguageItem(textKey);
                                }

                                // In CONFIG the level cell is an editable text box with the tag
                                // {key, Brightness_Change, group, shown text}. Index 3 is the old
                                // value that Brightness_Change compares against. In STATUS the
                                // same text is shown without a handler.
                                if (m_mode == cApplicationHub.eMode.CONFIG)
                                    cells.Add(new cDataGridCell(brightnessText, new object[] { textKey, (dVoidMethodObject)Brightness_Change, group, brightnessText }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewTextBoxCell), false, cApplicationHub.LOW_WARNING_COLOR));
                                else
                                    cells.Add(new cDataGridCell(brightnessText, textKey, DataGridViewContentAlignment.TopCenter));
                            }

                            // Button label from Brightness, traced: null gives TXT_5, 0 gives
                            // TXT_5, any other value such as 128 gives TXT_6.
                            // SwitchOnOffGroup_Click uses the same branches to send 255 for null
                            // or 0, and 0 for any other level.
                            if (cTORRILOR.m_gateway.KNXGroupCapable && m_mode == cApplicationHub.eMode.CONFIG)
                            {
                                var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                if (group.Brightness != 0 || group.Brightness == null)
                                {
                                    var brightness = group.Brightness == null ? null : (int?)group.Brightness;
                                    if (brightness != null)
                                        textKey = "GROUPS_DATA_ITEM_TXT_6";
                                    else
                                        textKey = "GROUPS_DATA_ITEM_TXT_5";
                                }
                                else
                                    textKey = "GROUPS_DATA_ITEM_TXT_5";

                                cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), new object[] { textKey, (dVoidMethodObject)SwitchOnOffGroup_Click, group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                            }

                            // Force status: null gives TXT_0, INACTIVE gives TXT_1, ACTIVE gives
                            // TXT_3. Any other enum value keeps the initial TXT_0. It is plain
                            // text in every mode, so it has no handler.
                            if (cTORRILOR.m_gateway.ForceFunctionCapable)
                            {
                                var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                if (group.ZwangsfuehrungStatus != null)
                                {
                                    switch ((cGroupSlot.eStatus)group.ZwangsfuehrungStatus)
                                    {
                                        case cGroupSlot.eStatus.INACTIVE:
                                            textKey = "GROUPS_DATA_ITEM_TXT_1";
                                            break;
                                        case cGroupSlot.eStatus.ACTIVE:
                                            textKey = "GROUPS_DATA_ITEM_TXT_3";
                                            break;
                                    }
                                }
                                else
                                    textKey = "GROUPS_DATA_ITEM_TXT_0";

                                cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), textKey, DataGridViewContentAlignment.TopCenter));
                            }

                            // Blocking status uses the same mapping as the force column and is
                            // also never editable.
                            if (cTORRILOR.m_gateway.BlockingFunctionCapable)
                            {
                                var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                if (group.SperrenStatus != null)
                                {
                                    switch ((cGroupSlot.eStatus)group.SperrenStatus)
                                    {
                                        case cGroupSlot.eStatus.INACTIVE:
                                            textKey = "GROUPS_DATA_ITEM_TXT_1";
                                            break;
                                        case cGroupSlot.eStatus.ACTIVE:
                                            textKey = "GROUPS_DATA_ITEM_TXT_3";
                                            break;
                                    }
                                }
                                else
                                    textKey = "GROUPS_DATA_ITEM_TXT_0";

                                cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), textKey, DataGridViewContentAlignment.TopCenter));                                
                            }

                            // Staircase status is read only when Treppenlicht is true; null or
                            // false leave TXT_0. The four eTreppenlichtStatus cases map to TXT_1
                            // through TXT_4 in order, and any other value keeps TXT_0.
                            if (cTORRILOR.m_gateway.StaircaseFunctionCapable)
                            {
                                var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                if (group.Treppenlicht != null && group.Treppenlicht == true)
                                {
                                    if (group.TreppenlichtStatus != null)
                                    {
                                        switch ((cGroupSlot.eTreppenlichtStatus)group.TreppenlichtStatus)
                                        {
                                            case cGroupSlot.eTreppenlichtStatus.INACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_1";
                                                break;
                                            case cGroupSlot.eTreppenlichtStatus.STANDBY:
                                                textKey = "GROUPS_DATA_ITEM_TXT_2";
                                                break;
                                            case cGroupSlot.eTreppenlichtStatus.ACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_3";
                                                break;
                                            case cGroupSlot.eTreppenlichtStatus.BASIC_BRIGHTNESS:
                                                textKey = "GROUPS_DATA_ITEM_TXT_4";
                                                break;
                                        }
                                    }
                                    else
                                        textKey = "GROUPS_DATA_ITEM_TXT_0";
                                }

                                // A button wired to StaircaseFunction_Click appears only when
                                // Treppenlicht is true and the mode is CONFIG. Otherwise the same
                                // label is shown as plain text without a handler.
                                if (group.Treppenlicht != null && group.Treppenlicht == true && m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), new object[] { textKey, (dVoidMethodObject)StaircaseFunction_Click, group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                }
                                else
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), textKey, DataGridViewContentAlignment.TopCenter));
                                }
                            }

                            // The slave, sequence and light-control status columns all read
                            // ZusatzfunktionStatus, chosen by the group's eZusatzfunktion value. A
                            // SLAVE group shows its status here and TXT_0 in the sequence and
                            // light-control status columns.
                            if (cTORRILOR.m_gateway.SlaveFunctionCapable)
                            {
                                var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.SLAVE)
                                {
                                    if (group.ZusatzfunktionStatus != null)
                                    {
                                        // INACTIVE, STANDBY and ACTIVE map to TXT_1, TXT_2 and
                                        // TXT_3. A null status or an unlisted value keeps TXT_0.
                                        switch ((cGroupSlot.eZusatzfunktionStatus)group.ZusatzfunktionStatus)
                                        {
                                            case cGroupSlot.eZusatzfunktionStatus.INACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_1";
                                                break;
                                            case cGroupSlot.eZusatzfunktionStatus.STANDBY:
                                                textKey = "GROUPS_DATA_ITEM_TXT_2";
                                                break;
                                            case cGroupSlot.eZusatzfunktionStatus.ACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_3";
                                                break;
                                        }
                                    }
                                    else
                                        textKey = "GROUPS_DATA_ITEM_TXT_0";
                                }

                                // Button with SlaveFunction_Click only for SLAVE groups in CONFIG
                                // mode.
                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.SLAVE && m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), new object[] { textKey, (dVoidMethodObject)SlaveFunction_Click, group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                }
                                else
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), textKey, DataGridViewContentAlignment.TopCenter));
                                }
                            }

                            // Same pattern as the slave column, keyed on SEQUENCE and wired to
                            // SequenceFunction_Click.
                            if (cTORRILOR.m_gateway.SequenceFunctionCapable)
                            {
                                var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.SEQUENCE)
                                {
                                    if (group.ZusatzfunktionStatus != null)
                                    {
                                        switch ((cGroupSlot.eZusatzfunktionStatus)group.ZusatzfunktionStatus)
                                        {
                                            case cGroupSlot.eZusatzfunktionStatus.INACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_1";
                                                break;
                                            case cGroupSlot.eZusatzfunktionStatus.STANDBY:
                                                textKey = "GROUPS_DATA_ITEM_TXT_2";
                                                break;
                                            case cGroupSlot.eZusatzfunktionStatus.ACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_3";
                                                break;
                                        }
                                    }
                                    else
                                        textKey = "GROUPS_DATA_ITEM_TXT_0";
                                }

                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.SEQUENCE && m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), new object[] { textKey, (dVoidMethodObject)SequenceFunction_Click, group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                }
                                else
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), textKey, DataGridViewContentAlignment.TopCenter));
                                }
                            }

                            // Light-control status column, keyed on LICHTREGLER and wired to
                            // LightsensorFunction_Click.
                            if (cTORRILOR.m_gateway.LightcontrolCapable)
                            {
                                var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                                {
                                    if (group.ZusatzfunktionStatus != null)
                                    {
                                        switch ((cGroupSlot.eZusatzfunktionStatus)group.ZusatzfunktionStatus)
                                        {
                                            case cGroupSlot.eZusatzfunktionStatus.INACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_1";
                                                break;
                                            case cGroupSlot.eZusatzfunktionStatus.STANDBY:
                                                textKey = "GROUPS_DATA_ITEM_TXT_2";
                                                break;
                                            case cGroupSlot.eZusatzfunktionStatus.ACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_3";
                                                break;
                                        }
                                    }
                                    else
                                        textKey = "GROUPS_DATA_ITEM_TXT_0";
                                }

                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER && m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), new object[] { textKey, (dVoidMethodObject)LightsensorFunction_Click, group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                }
                                else
                                {
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), textKey, DataGridViewContentAlignment.TopCenter));
                                }
                            }

                            // Offset status needs both LICHTREGLER and a non-null Regler.
                            // Otherwise a plain TXT_0 cell is still added so the column count
                            // stays aligned with the headers.
                            if (cTORRILOR.m_gateway.LightcontrolCapable)
                            {
                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER && group.Regler != null)
                                {
                                    var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                    if (group.Regler.SlaveOffsetStatus != null)
                                    {
                                        // cRegler.eStatus has two mapped cases: INACTIVE gives
                                        // TXT_1 and ACTIVE gives TXT_3. Null or any other value
                                        // gives TXT_0.
                                        switch ((cRegler.eStatus)group.Regler.SlaveOffsetStatus)
                                        {
                                            case cRegler.eStatus.INACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_1";
                                                break;
                                            case cRegler.eStatus.ACTIVE:
                                                textKey = "GROUPS_DATA_ITEM_TXT_3";
                                                break;
                                        }
                                    }
                                    else
                                        textKey = "GROUPS_DATA_ITEM_TXT_0";

                                    // In CONFIG this is a button wired to
                                    // SlaveOffsetStatusFunction_Click. That handler addresses the
                                    // Regler by its own Number, not the group's.
                                    if (m_mode == cApplicationHub.eMode.CONFIG)
                                        cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), new object[] { textKey, (dVoidMethodObject)SlaveOffsetStatusFunction_Click, group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                    else
                                        cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(textKey), textKey, DataGridViewContentAlignment.TopCenter));
                                }
                                else
                                {
                                    var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                    var text = cLanguageHandler.GetLanguageItem(textKey);
                                    cells.Add(new cDataGridCell(text, textKey, DataGridViewContentAlignment.TopCenter));
                                }
                            }

                            // Slave offset value column, again guarded by LICHTREGLER and a
                            // non-null Regler, with a TXT_0 filler cell otherwise.
                            if(cTORRILOR.m_gateway.LightcontrolCapable)
                            {
                                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER && group.Regler != null)
                                {
                                    // Items for the combo-box cell: first LOW_WARNING_COLOR, then
                                    // every entry of SlaveOffsetTextArray in order.
                                    // SlaveOffset_Change later maps the chosen text back to an
                                    // enum by its position in that same array.
                                    List<object> elments = new List<object>();

                                    elments.Add(cApplicationHub.LOW_WARNING_COLOR);
                                    elments.AddRange(group.Regler.SlaveOffsetTextArray);

                                    // As with the level cell, the key stays null while
                                    // SlaveOffsetText is non-empty. The displayed text goes to tag
                                    // index 3 for the later change comparison.
                                    var textKey = null as string;
                                    var offsetText = group.Regler.SlaveOffsetText;
                                    if (offsetText == "")
                                    {
                                        textKey = "GROUPS_DATA_ITEM_TXT_0";
                                        offsetText = cLanguageHandler.GetLanguageItem(textKey);
                                    }

                                    if (m_mode == cApplicationHub.eMode.CONFIG)
                                        cells.Add(new cDataGridCell(offsetText, new object[] { textKey, (dVoidMethodObject)SlaveOffset_Change, group, offsetText }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewComboBoxCell), false, elments));
                                    else
                                        cells.Add(new cDataGridCell(offsetText, textKey, DataGridViewContentAlignment.TopCenter));
                                }
                                else
                                {
                                    var textKey = "GROUPS_DATA_ITEM_TXT_0";
                                    var text = cLanguageHandler.GetLanguageItem(textKey);
                                    cells.Add(new cDataGridCell(text, textKey, DataGridViewContentAlignment.TopCenter));
                                }
                            }

                            // The row header is 1-based: group Number 0 gives "Gruppe 1" and the
                            // replace text "%s 1", passed with the ..._StringReplace key.
                            rows.Add(new cDataGridRow("Gruppe " + (group.Number + 1), "GROUPS_DATA_HEADER_TXT_0_StringReplace", "%s " + (group.Number + 1), cells));
                        }
                    }
                }

                // Rows are set after the headers. ReplaceRecursive then runs over just the grid,
                // which now holds the new cells.
                GroupsGrid.SetRows(rows);
                SupportLibrary.LanguageHandler.cLanguageHandler.ReplaceRecursive(GroupsGrid);
            }
        }

        /// <summary>
        /// Runs through m_update_language_callback. Uses the parent when attached, so the
        /// surrounding container is processed too; otherwise only this control is processed.
        /// </summary>
        public void UpdateLanguage()
        {
            if (Parent != null)
                SupportLibrary.LanguageHandler.cLanguageHandler.ReplaceRecursive(Parent);
            else
                SupportLibrary.LanguageHandler.cLanguageHandler.ReplaceRecursive(this);
        }        

        /// <summary>
        /// Called by both constructors after InitializeComponent, so GroupsGrid already exists.
        /// Each instance adds UpdateTab to the gateway-update and connection-state callbacks and
        /// UpdateLanguage to the language callback. Every handler here that raises the
        /// gateway-update callback therefore leads to a rebuild of this grid. Rows and columns are
        /// cleared before the first UpdateTab.
        /// </summary>
        public void Init()
        {
            cApplicationHub.m_gateway_update_callback += UpdateTab;
            cApplicationHub.m_connection_state_changed_callback += UpdateTab;
            cApplicationHub.m_update_language_callback += UpdateLanguage;

            GroupsGrid.ClearRows();
            GroupsGrid.ClearColumns();

            UpdateTab();
        }        

        /// <summary>
        /// Button presses arrive here. Only cells whose Tag is exactly an object array are handled.
        /// Index 1 must be a dVoidMethodObject; it is called with the cell itself, so the handler
        /// can read the group and the old text from the same tag. Exceptions from the handler are
        /// caught and go no further.
        /// </summary>
        private void GroupsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell activeCell = GroupsGrid.GetCell(e.ColumnIndex, e.RowIndex);
            if (activeCell != null && activeCell.Tag != null && activeCell.Tag.GetType() == typeof(Object[]))
            {
                Object[] tag = (Object[])activeCell.Tag;

                try
                {
                    ((dVoidMethodObject)tag[1])(activeCell);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Text-box and combo-box edits arrive here through the same tag dispatch. A click on a
        /// text cell's content can also reach its handler through CellContentClick. The change
        /// handlers compare with the stored old text, so such a call with an unchanged value only
        /// writes it back.
        /// </summary>
        private void GroupsGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell activeCell = GroupsGrid.GetCell(e.ColumnIndex, e.RowIndex);
            if (activeCell != null && activeCell.Tag != null && activeCell.Tag.GetType() == typeof(Object[]))
            {
                Object[] tag = (Object[])activeCell.Tag;

                try
                {
                    ((dVoidMethodObject)tag[1])(activeCell);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Handles an edited level cell. tag[2] is the group and tag[3] the text shown when the
        /// grid was built. An unchanged text is simply written back. Otherwise
        /// cApplicationHub.BrightnessChange turns old and new text into a level, and a result of -1
        /// or less sends nothing. The cell then shows the group's current BrightnessText rather
        /// than the typed text.
        /// </summary>
        private void Brightness_Change(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;               
                cGroupSlot group = (cGroupSlot)tag[2];
                string oldBrightness = (string)tag[3];
                string value = (string)activeCell.Value;

                if (oldBrightness != value)
                {
                    int brightness = cApplicationHub.BrightnessChange(oldBrightness, value);
                    if (brightness > -1)
                        cTORRILOR.m_gateway.SetKNXGroupLevel(group.Number, (byte)brightness, false, null);

                    string textKey = null;
                    var brightnessText = group.BrightnessText;
                    if (brightnessText == "")
                    {
                        textKey = "GROUPS_DATA_ITEM_TXT_0";
                        brightnessText = cLanguageHandler.GetLanguageItem(textKey);
                    }

                    // tag[0] becomes null when the gateway text is non-empty, so the cell's key
                    // matches whichever text it now shows.
                    tag[0] = textKey;
                    activeCell.Value = brightnessText;

                    // The callback delegate may have no subscribers, hence the null check.
                    // Invoking it rebuilds this tab through UpdateTab.
                    if (cApplicationHub.m_gateway_update_callback != null)
                        cApplicationHub.m_gateway_update_callback();
                }
                else
                {
                    activeCell.Value = oldBrightness;
                }
            }
        }

        /// <summary>
        /// Switch button: sends level 0 when Brightness is a non-zero value, and 255 when it is 0
        /// or null. For example, Brightness 40 sends 0 and Brightness 0 sends 255.
        /// </summary>
        private void SwitchOnOffGroup_Click(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;
                cGroupSlot group = (cGroupSlot)tag[2];

                if (group.Brightness != 0 || group.Brightness == null)
                {
                    var brightness = group.Brightness == null ? null : (int?)group.Brightness;
                    if (brightness != null)
                        cTORRILOR.m_gateway.SetKNXGroupLevel(group.Number, 0, true, null);
                    else
                        cTORRILOR.m_gateway.SetKNXGroupLevel(group.Number, 255, true, null);
                }
                else
                    cTORRILOR.m_gateway.SetKNXGroupLevel(group.Number, 255, true, null);

                if (cApplicationHub.m_gateway_update_callback != null)
                    cApplicationHub.m_gateway_update_callback();
            }
        }

        /// <summary>
        /// Staircase button: steps the group's Treppenlicht status on the gateway, but only while
        /// Treppenlicht is still true, then raises the update callback. The label changes only
        /// through that rebuild, never directly here.
        /// </summary>
        private void StaircaseFunction_Click(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;
                cGroupSlot group = (cGroupSlot)tag[2];

                if (group.Treppenlicht != null && group.Treppenlicht == true)
                {
                    cTORRILOR.m_gateway.CycleThroughTreppenlichtStatus(group.Number, null);

                    if (cApplicationHub.m_gateway_update_callback != null)
                        cApplicationHub.m_gateway_update_callback();
                }
            }
        }

        /// <summary>
        /// Sequence button: cycles ZusatzfunktionStatus by group number, only while the group's
        /// Zusatzfunktion is SEQUENCE.
        /// </summary>
        private void SequenceFunction_Click(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;
                cGroupSlot group = (cGroupSlot)tag[2];

                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.SEQUENCE)
                {
                    cTORRILOR.m_gateway.CycleThroughZusatzfunktionStatus(group.Number, null);

                    if (cApplicationHub.m_gateway_update_callback != null)
                        cApplicationHub.m_gateway_update_callback();
                }
            }
        }

        /// <summary>
        /// Slave button: makes the same gateway call as the sequence and light-control handlers.
        /// The SLAVE check only decides whether the call is made.
        /// </summary>
        private void SlaveFunction_Click(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;
                cGroupSlot group = (cGroupSlot)tag[2];

                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.SLAVE)
                {
                    cTORRILOR.m_gateway.CycleThroughZusatzfunktionStatus(group.Number, null);

                    if (cApplicationHub.m_gateway_update_callback != null)
                        cApplicationHub.m_gateway_update_callback();
                }
            }
        }

        /// <summary>
        /// Light-control button: cycles the same ZusatzfunktionStatus for LICHTREGLER groups.
        /// </summary>
        private void LightsensorFunction_Click(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;
                cGroupSlot group = (cGroupSlot)tag[2];

                if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                {
                    cTORRILOR.m_gateway.CycleThroughZusatzfunktionStatus(group.Number, null);

                    if (cApplicationHub.m_gateway_update_callback != null)
                        cApplicationHub.m_gateway_update_callback();
                }
            }
        }

        /// <summary>
        /// Offset-status button: requires a non-null Regler and LICHTREGLER, and addresses the
        /// gateway by Regler.Number rather than the group number.
        /// </summary>
        private void SlaveOffsetStatusFunction_Click(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;
                cGroupSlot group = (cGroupSlot)tag[2];

                if (group.Regler != null)
                {
                    if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                    {
                        cTORRILOR.m_gateway.CycleThroughSlaveOffsetStatus(group.Regler.Number, null);

                        if (cApplicationHub.m_gateway_update_callback != null)
                            cApplicationHub.m_gateway_update_callback();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a combo-box choice. The chosen text is looked up in SlaveOffsetTextArray and its
        /// index converted with cEnum.GetEnum; a match at index 2 gives
        /// GetEnum&lt;eSlaveOffsets&gt;(2). No match, or an exception in the lookup, leaves offset
        /// null, so nothing is sent. When the text changed and the group has a LICHTREGLER Regler,
        /// the cell shows the gateway's SlaveOffsetText and the update callback runs. In every
        /// other case the old text is restored.
        /// </summary>
        private void SlaveOffset_Change(object param)
        {
            if (param != null)
            {
                DataGridViewCell activeCell = (DataGridViewCell)param;
                Object[] tag = (Object[])activeCell.Tag;
                cGroupSlot group = (cGroupSlot)tag[2];
                string oldValue = (string)tag[3];
                string value = (string)activeCell.Value;

                if (oldValue != value)
                {
                    if (group.Regler != null)
                    {
                        if (group.Zusatzfunktion != null && group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                        {
                            cRegler.eSlaveOffsets? offset = null;

                            try
                            {
                                var textArray = group.Regler.SlaveOffsetTextArray;
                                // The loop stops at the first match, so duplicate texts in the
                                // array resolve to the lowest index.
                                for (int i = 0; i < textArray.Length; i++)
                                {
                                    if (textArray[i] == value)
                                    {
                                        offset = cEnum.GetEnum<cRegler.eSlaveOffsets>(i);
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                                offset = null;
                            }

                            // Only a resolved enum value is sent; HasValue guarantees the cast
                            // from the nullable succeeds.
                            if (offset.HasValue)
                                cTORRILOR.m_gateway.SetSlaveOffset(group.Regler.Number, (cRegler.eSlaveOffsets)offset, null);

                            // Same refresh as in Brightness_Change: a null key for real text, and
                            // the TXT_0 key and item for empty text.
                            string textKey = null;
                            var offsetText = group.Regler.SlaveOffsetText;
                            if (offsetText == "")
                            {
                                textKey = "GROUPS_DATA_ITEM_TXT_0";
                                offsetText = cLanguageHandler.GetLanguageItem(textKey);
                            }

                            tag[0] = textKey;
                            activeCell.Value = offsetText;

                            if (cApplicationHub.m_gateway_update_callback != null)
                                cApplicationHub.m_gateway_update_callback();
                        }
                        else
                            activeCell.Value = oldValue;
                    }
                    else
                        activeCell.Value = oldValue;
                }
                else
                    activeCell.Value = oldValue;
            }
        }

        /// <summary>
        /// Designer dispose: releases the components container when disposing explicitly, then
        /// disposes the base control.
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
        /// Designer setup. The grid starts read-only, with full-row select and without row headers,
        /// but UpdateTab overrides those three settings on every rebuild. Both grid events are
        /// wired here, so all cell interaction goes through the tag dispatch handlers. The grid is
        /// anchored on all sides to follow the tab's size.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupsGrid = new cDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.GroupsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // GroupsGrid
            // 
            this.GroupsGrid.AllowUserToAddRows = false;
            this.GroupsGrid.AllowUserToDeleteRows = false;
            this.GroupsGrid.AllowUserToResizeRows = false;
            this.GroupsGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.GroupsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.GroupsGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.GroupsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.GroupsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GroupsGrid.Location = new System.Drawing.Point(3, 3);
            this.GroupsGrid.MultiSelect = false;
            this.GroupsGrid.Name = "GroupsGrid";
            this.GroupsGrid.ReadOnly = true;
            this.GroupsGrid.RowHeadersVisible = false;
            this.GroupsGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.GroupsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.GroupsGrid.ShowCellToolTips = false;
            this.GroupsGrid.ShowEditingIcon = false;
            this.GroupsGrid.Size = new System.Drawing.Size(610, 294);
            this.GroupsGrid.TabIndex = 1;
            this.GroupsGrid.CellContentClick += new DataGridViewCellEventHandler(this.GroupsGrid_CellContentClick);
            this.GroupsGrid.CellEndEdit += new DataGridViewCellEventHandler(this.GroupsGrid_CellEndEdit);
            // 
            // cGroupsTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.GroupsGrid);
            this.DoubleBuffered = true;
            this.Name = "cGroupsTab";
            this.Size = new System.Drawing.Size(616, 300);
            this.Tag = "GROUPS_TXT_0";
            ((System.ComponentModel.ISupportInitialize)(this.GroupsGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
