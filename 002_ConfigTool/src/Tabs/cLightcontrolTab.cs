/*
 * Shows the light controllers of the gateway's currently selected output in a grid, one row per
 * group whose extra function is LICHTREGLER and that has a controller. Init hooks UpdateTab to the
 * hub's gateway-update and connection callbacks, so the grid is rebuilt from gateway state after
 * every change. In CONFIG mode, editable cells carry an object[] tag holding a language key, a
 * handler delegate, the group and the original text, and the grid's click and end-edit events call
 * that delegate. Handlers send commands to the gateway and then fire the gateway-update callback,
 * which rebuilds the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORRILOR;
using TORRILOR.Gateway;
using Config_Tool.Controls;
using Config_Tool.Dialogs;
using SupportLibrary.Delegates;
using SupportLibrary.Numbers;
using SupportLibrary.Enum;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Tabs
{
    /// <summary>
    /// Tab zur Lichtsensor-Konfiguration
    /// </summary>
    public class cLightcontrolTab : UserControl
    {
        /// <summary>
        /// Selects the STATUS or CONFIG layout. CONFIG adds the level and switch columns when the
        /// gateway supports KNX groups and turns several cells into buttons, text boxes or a combo
        /// box. The parameterless constructor leaves it at the enum's default value until
        /// SelectMode is called.
        /// </summary>
        private cApplicationHub.eMode m_mode;
        private IContainer components;
        /// <summary>
        /// Created in InitializeComponent and cleared and refilled by UpdateTab on every rebuild.
        /// Its CellContentClick and CellEndEdit events are the only way user input reaches the
        /// handler methods below.
        /// </summary>
        private cDataGridView GroupsGrid;
        /// <summary>
        /// Created once with the tab and reused for every calibration request. Dispose releases it,
        /// and UpdateLanguage translates it along with the tab.
        /// </summary>
        private cCalibrationSelectDialog m_calibration_select_dialog = new cCalibrationSelectDialog();

        /// <summary>
        /// Tab zur Lichtsensor-Konfiguration (zum Winkel-Designer hinzufügen)
        /// </summary>
        public cLightcontrolTab()
        {
            // Initialisieren
            InitializeComponent();

            // Double buffering with AllPaintingInWmPaint and UserPaint paints the control through
            // an off-screen buffer, which keeps the tab from flickering while the grid is torn
            // down and rebuilt on each gateway update. ResizeRedraw repaints the whole control on
            // resize.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Eigentliches Initialisieren
            Init();
        }

        /// <summary>
        /// Tab zur Lichtsensor-Konfiguration
        /// </summary>
        /// <param name="name">Name des Tabs</param>
        public cLightcontrolTab(string name, cApplicationHub.eMode mode)
        {
            // Initialisieren
            InitializeComponent();

            // These are the same style flags as in the parameterless constructor; the two blocks
            // must be kept in step, since either constructor may create the tab.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Eigenschaften einstellen
            Text = name;
            // Starts with the status caption key whatever mode is passed in. Only SelectMode
            // switches the key, so a tab built in CONFIG mode keeps the status key until
            // SelectMode runs.
            Tag = "LIGHTSENSOR_TXT_0";

            // Modus
            m_mode = mode;

            // Eigentliches Initialisieren
            Init();
        }

        /// <summary>
        /// Bezeichnung des Tabs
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
        /// Auswahl des anzeigenden Modus einstellen
        /// </summary>
        /// <param name="mode">Anzeigender Modus</param>
        public void SelectMode(cApplicationHub.eMode mode)
        {
            // Modus setzen
            m_mode = mode;

            // Tab-Tags anpassen
            if (m_mode == cApplicationHub.eMode.STATUS)
            {
                // The Tag is a language key, and ReplaceRecursive later swaps the tab caption for
                // its translated text. TXT_0 is the status caption and TXT_1 is the configuration
                // caption.
                Tag = "LIGHTSENSOR_TXT_0";
            }
            else
            {
                // Any mode other than STATUS gets the configuration caption key. Afterwards the
                // grid is rebuilt before ReplaceRecursive runs, so the new cells get translated as
                // well, and Parent.Invalidate repaints the tab headers, which needs the tab to
                // already have a parent.
                Tag = "LIGHTSENSOR_TXT_1";
            }

            // Tab neuerstellen
            UpdateTab();

            // Eigenschaftsliste neu erstellen
            cLanguageHandler.ReplaceRecursive(this);

            // Tabs neu zeichnen
            Parent.Invalidate();
        }

        /// <summary>
        /// Tab neu einstellen
        /// </summary>
        public void UpdateTab()
        {
            // Grid einstellen
            GroupsGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            // The designer defaults (full-row selection, hidden row headers, read-only) are
            // overridden on every call, since each row is labelled with a group header; the
            // read-only flag follows the mode. If the gateway cannot do light control, only these
            // properties change and the previous rows and columns stay as they were.
            GroupsGrid.RowHeadersVisible = true;

            // Tabelle aktivieren/deaktivieren
            GroupsGrid.ReadOnly = (m_mode == cApplicationHub.eMode.STATUS);

            // Wenn Gateway Lichsteuerung kann
            if (cTORRILOR.m_gateway.LightcontrolCapable)
            {
                // Bestimmen der zu erstellenden Spalten
                List<cDataGridHeader> columns = new List<cDataGridHeader>();

                // Spalten hinzufügen
                columns.Add(new cDataGridHeader("Name", "LIGHTSENSOR_DATA_HEADER_TXT_1", DataGridViewContentAlignment.TopCenter, 40, 40));
                // Column order is a contract with the row builder below: each row adds its cells
                // in exactly this order, and every optional column is guarded by the same
                // condition as its cell, so headers and cells must always be changed together.
                columns.Add(new cDataGridHeader("Regelung", "LIGHTSENSOR_DATA_HEADER_TXT_2", DataGridViewContentAlignment.TopCenter, 40, -1));
                columns.Add(new cDataGridHeader("Stellwert", "LIGHTSENSOR_DATA_HEADER_TXT_3", DataGridViewContentAlignment.TopCenter, 40, -1));
                
                // Level and Schalten appear only in CONFIG mode on a KNX-group-capable gateway. In
                // STATUS mode both the columns and their cells are left out, which keeps the
                // counts equal.
                if (cTORRILOR.m_gateway.KNXGroupCapable && m_mode == cApplicationHub.eMode.CONFIG)
                {
                    columns.Add(new cDataGridHeader("Level", "GROUPS_DATA_HEADER_TXT_2", DataGridViewContentAlignment.TopCenter, 40, -1));
                }

                if (cTORRILOR.m_gateway.KNXGroupCapable && m_mode == cApplicationHub.eMode.CONFIG)
                {
                    columns.Add(new cDataGridHeader("Schalten", "GROUPS_DATA_HEADER_TXT_3", DataGridViewContentAlignment.TopCenter, 40, -1));
                }

                // Sollwert, Akt. Sollwert and Istwert come next; the row builder fills them from
                // the TargetValueText, CurrentTargetValueText and ActualValueText of the group's
                // controller.
                columns.Add(new cDataGridHeader("Sollwert", "LIGHTSENSOR_DATA_HEADER_TXT_5", DataGridViewContentAlignment.TopCenter, 40, -1));
                columns.Add(new cDataGridHeader("Akt. Sollwert", "LIGHTSENSOR_DATA_HEADER_TXT_6", DataGridViewContentAlignment.TopCenter, 40, -1));
                columns.Add(new cDataGridHeader("Istwert", "LIGHTSENSOR_DATA_HEADER_TXT_7", DataGridViewContentAlignment.TopCenter, 40, -1));

                // Spalten hinzufügen
                if (cTORRILOR.m_gateway.LightsensorCapable)
                {
                    // Adds one column per sensor the device supports, numbered from 1. For i = 0
                    // the header is "Sensor 1" and the replacement template is "%s 1", where %s
                    // marks the place of the translated word, as in the actual-value cell below.
                    // The row builder loops with the same bound, so each row gets exactly one cell
                    // per sensor column.
                    for (int i = 0; i < cTORRILOR.m_gateway.m_device.NumSensorsSupported; i++)
                    {
                        columns.Add(new cDataGridHeader("Sensor " + (i + 1), "LIGHTSENSOR_DATA_HEADER_TXT_9_StringReplace", "%s " + (i + 1), DataGridViewContentAlignment.TopCenter, 40, -1));
                    }
                }

                // Verstärkung shows the controller's amplifying factor; its cell is display only
                // in both modes.
                columns.Add(new cDataGridHeader("Verstärkung", "LIGHTSENSOR_DATA_HEADER_TXT_10", DataGridViewContentAlignment.TopCenter, 40, -1));
                // The daylight compensation column is built with different numeric arguments from
                // its neighbours. Its cell becomes an editable text box in CONFIG mode.
                columns.Add(new cDataGridHeader("Tageslichtkomp.", "LIGHTSENSOR_DATA_HEADER_TXT_11", DataGridViewContentAlignment.TopCenter, 90, 0));
                columns.Add(new cDataGridHeader("Slave Offset Status", "LIGHTSENSOR_DATA_HEADER_TXT_12", DataGridViewContentAlignment.TopCenter, 40, -1));
                columns.Add(new cDataGridHeader("Slave Offset", "LIGHTSENSOR_DATA_HEADER_TXT_13", DataGridViewContentAlignment.TopCenter, 40, -1));
                // Abgleich must stay the last column, because the calibration cell is the last one
                // each row adds.
                columns.Add(new cDataGridHeader("Abgleich", "LIGHTSENSOR_DATA_HEADER_TXT_14", DataGridViewContentAlignment.TopCenter, 40, -1));

                // Spalten zum Grid hinzufügen
                GroupsGrid.SetHeadersColumn(columns);

                // Bestimmen der zu erstellenden Zeilen
                List<cDataGridRow> rows = new List<cDataGridRow>();

                // Ausgabe auswählen
                cOutput output = cTORRILOR.m_gateway.SelectedOutput;

                // Wenn Ausgabe nicht null ist
                if (output != null)
                {
                    // Schleife bestimmen (Gruppe)
                    foreach (cGroupSlot group in output.m_group_list)
                    {
                        // Wenn Gruppe nicht null ist
                        if (group != null)
                        {
                            // Wenn Gruppenzusatzfunktion Lichtsteuerung ist und der Regler nicht null ist
                            if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER && group.Regler != null)
                            {
                                // Zellen bestimmen
                                List<cDataGridCell> cells = new List<cDataGridCell>();

                                // Zellen hinzufügen
                                cells.Add(new cDataGridCell(group.Name, null, DataGridViewContentAlignment.TopLeft));

                                // Status
                                string status_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                // Any status other than INACTIVE, STANDBY or ACTIVE keeps TXT_0,
                                // the placeholder key this class uses for every empty or unknown
                                // value. In CONFIG mode the cell becomes a button that cycles the
                                // status through LightcontrolFunction_Click.
                                if (group.ZusatzfunktionStatus == cGroupSlot.eZusatzfunktionStatus.INACTIVE)
                                {
                                    // Status setzen
                                    status_key = "LIGHTSENSOR_DATA_ITEM_TXT_1";
                                }
                                else if (group.ZusatzfunktionStatus == cGroupSlot.eZusatzfunktionStatus.STANDBY)
                                {
                                    // Status setzen
                                    status_key = "LIGHTSENSOR_DATA_ITEM_TXT_2";
                                }
                                else if (group.ZusatzfunktionStatus == cGroupSlot.eZusatzfunktionStatus.ACTIVE)
                                {
                                    // Status setzen
                                    status_key = "LIGHTSENSOR_DATA_ITEM_TXT_3";
                                }

                                // Je nach Modus
                                if (m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(status_key), new object[] { status_key, new dVoidMethodObject(LightcontrolFunction_Click), group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                }
                                else
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(status_key), status_key, DataGridViewContentAlignment.TopCenter));
                                }

                                // Tag bestimmen
                                object set_value_key = null;
                                // An empty text from the controller is replaced by the translated
                                // placeholder, and the cell keeps that key. A non-empty value
                                // leaves the key null, so the cell shows the value exactly as
                                // given. The same pattern is used for every value cell below.
                                string set_value_text = group.Regler.SetValueText;
                                if (set_value_text == "")
                                {
                                    set_value_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                    set_value_text = cLanguageHandler.GetLanguageItem(set_value_key as string);
                                }

                                // Zelle hinzufügen
                                cells.Add(new cDataGridCell(set_value_text, set_value_key, DataGridViewContentAlignment.TopCenter));

                                // Wenn Gateway KNX-Gruppe kann und nicht im Statusmodus ist
                                if (cTORRILOR.m_gateway.KNXGroupCapable && m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Tag bestimmen
                                    object brightness_key = null;
                                    // The brightness cell's tag also stores the text shown at
                                    // build time. Brightness_Change compares it with the edited
                                    // text to tell whether anything changed.
                                    string brightness_text = group.BrightnessText;
                                    if (brightness_text == "")
                                    {
                                        brightness_key = "GROUPS_DATA_ITEM_TXT_0";
                                        brightness_text = cLanguageHandler.GetLanguageItem(brightness_key as string);
                                    }

                                    // Je nach Modus
                                    if (m_mode == cApplicationHub.eMode.CONFIG)
                                    {
                                        // Zelle hinzufügen
                                        cells.Add(new cDataGridCell(brightness_text, new object[] { brightness_key, new dVoidMethodObject(Brightness_Change), group, brightness_text }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewTextBoxCell), false, cApplicationHub.LOW_WARNING_COLOR));
                                    }
                                    else
                                    {
                                        // Zelle hinzufügen
                                        cells.Add(new cDataGridCell(brightness_text, brightness_key, DataGridViewContentAlignment.TopCenter));
                                    }
                                }

                                // Wenn Gateway KNX-Gruppe kann und nicht im Statusmodus ist
                                if (cTORRILOR.m_gateway.KNXGroupCapable && m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Tag bestimmen
                                    object switch_key = "GROUPS_DATA_ITEM_TXT_0";
                                    // The button caption mirrors what a click does in
                                    // SwitchOnOffGroup_Click. Tracing the cases: Brightness 128
                                    // gives TXT_6, and a click sends level 0; Brightness 0 or null
                                    // gives TXT_5, and a click sends 255. The initial TXT_0 is
                                    // always overwritten.
                                    if (group.Brightness != 0 || group.Brightness == null)
                                    {
                                        if (group.Brightness != null)
                                        {
                                            switch_key = "GROUPS_DATA_ITEM_TXT_6";
                                        }
                                        else
                                        {
                                            switch_key = "GROUPS_DATA_ITEM_TXT_5";
                                        }
                                    }
                                    else
                                    {
                                        switch_key = "GROUPS_DATA_ITEM_TXT_5";
                                    }

                                    // Je nach Modus
                                    if (m_mode == cApplicationHub.eMode.CONFIG)
                                    {
                                        // Zelle hinzufügen
                                        cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(switch_key as string), new object[] { switch_key, new dVoidMethodObject(SwitchOnOffGroup_Click), group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                    }
                                }
                                
                                // Tag bestimmen
                                object target_value_key = null;
                                // In CONFIG mode the target value becomes a text box whose tag
                                // keeps the original text at index 3 for TargetValue_Change; in
                                // STATUS mode only the key is stored.
                                string target_value_text = group.Regler.TargetValueText;
                                if (target_value_text == "")
                                {
                                    target_value_key  = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                    target_value_text = cLanguageHandler.GetLanguageItem(target_value_key as string);
                                }

                                // Je nach Modus
                                if (m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(target_value_text, new object[] { target_value_key, new dVoidMethodObject(TargetValue_Change), group, target_value_text }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewTextBoxCell), false, cApplicationHub.HIGH_WARNING_COLOR));
                                }
                                else
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(target_value_text, target_value_key, DataGridViewContentAlignment.TopCenter));
                                }

                                // Tag bestimmen
                                object current_target_value_key = null;
                                // The current target value is read-only in both modes. It has no
                                // handler, so it only changes when the grid is rebuilt.
                                string current_target_value_text = group.Regler.CurrentTargetValueText;
                                if (current_target_value_text == "")
                                {
                                    current_target_value_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                    current_target_value_text = cLanguageHandler.GetLanguageItem(current_target_value_key as string);
                                }

                                // Zelle hinzufügen
                                cells.Add(new cDataGridCell(current_target_value_text, current_target_value_key, DataGridViewContentAlignment.TopCenter));

                                // StringReplace bestimmen
                                string actual_value_mode_key = "LIGHTSENSOR_DATA_ITEM_TXT_0_StringReplace";
                                // The cell text is the actual value followed by the translated
                                // mode in parentheses. If ActualValueText is "350", the template
                                // passed along is "350 (%s)" with the mode key, so a language pass
                                // can swap only the bracketed part. Any mode other than LOWEST,
                                // AVERAGE or HIGHEST keeps the TXT_0 StringReplace key.
                                if (group.Regler.ActualValueMode == cRegler.eActualValueMode.LOWEST)
                                {
                                    // Status setzen
                                    actual_value_mode_key = "LIGHTSENSOR_DATA_ITEM_TXT_7_StringReplace";
                                }
                                else if (group.Regler.ActualValueMode == cRegler.eActualValueMode.AVERAGE)
                                {
                                    // Status setzen
                                    actual_value_mode_key = "LIGHTSENSOR_DATA_ITEM_TXT_8_StringReplace";
                                }
                                else if (group.Regler.ActualValueMode == cRegler.eActualValueMode.HIGHEST)
                                {
                                    // Status setzen
                                    actual_value_mode_key = "LIGHTSENSOR_DATA_ITEM_TXT_9_StringReplace";
                                }

                                // Zelle hinzufügen
                                cells.Add(new cDataGridCell(group.Regler.ActualValueText + " (" + cLanguageHandler.GetLanguageItem(actual_value_mode_key) + ")", actual_value_mode_key, group.Regler.ActualValueText + " (%s)", DataGridViewContentAlignment.TopCenter));

                                // Wenn Gateway Lichtsensor kann
                                if (cTORRILOR.m_gateway.LightsensorCapable)
                                {
                                    // Schleife bestimmen (Lichtsensor)
                                    for (int i = 0; i < cTORRILOR.m_gateway.m_device.NumSensorsSupported; i++)
                                    {
                                        // Tag bestimmen
                                        object sensor_value_key = null;
                                        // A sensor value is shown only when the output's sensor at
                                        // index i is in this controller's assigned list.
                                        // Unassigned sensors and empty readings both get the
                                        // placeholder, so every sensor column still gets a cell.
                                        string sensor_value_text = "";
                                        if (group.Regler.m_assigned_sensors.Contains(output.GetSensor(i)))
                                        {
                                            sensor_value_text = output.GetSensor(i).ValueText;
                                        }
                                        if (sensor_value_text == "")
                                        {
                                            sensor_value_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                            sensor_value_text = cLanguageHandler.GetLanguageItem(sensor_value_key as string);
                                        }

                                        // Zelle hinzufügen
                                        cells.Add(new cDataGridCell(sensor_value_text, sensor_value_key, DataGridViewContentAlignment.TopCenter));
                                    }
                                }

                                // Tag bestimmen
                                string amplifying_factor_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                // Gain is display only: LOW, MIDDLE and HIGH map to TXT_10, TXT_11
                                // and TXT_12, and anything else maps to the TXT_0 placeholder. The
                                // cell tag is always the key, so the text is translated again on
                                // each language pass.
                                if (group.Regler.AmplifyingFactor == cRegler.eAmplifyingFactor.LOW)
                                {
                                    // Status setzen
                                    amplifying_factor_key = "LIGHTSENSOR_DATA_ITEM_TXT_10";
                                }
                                else if (group.Regler.AmplifyingFactor == cRegler.eAmplifyingFactor.MIDDLE)
                                {
                                    // Status setzen
                                    amplifying_factor_key = "LIGHTSENSOR_DATA_ITEM_TXT_11";
                                }
                                else if (group.Regler.AmplifyingFactor == cRegler.eAmplifyingFactor.HIGH)
                                {
                                    // Status setzen
                                    amplifying_factor_key = "LIGHTSENSOR_DATA_ITEM_TXT_12";
                                }
                                else
                                {
                                    amplifying_factor_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                }

                                // Zelle hinzufügen
                                cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(amplifying_factor_key), amplifying_factor_key, DataGridViewContentAlignment.TopCenter));

                                // Tag bestimmen
                                object daylight_compensation_key = null;
                                // Daylight compensation is editable in CONFIG mode and is handled
                                // by DaylightCompensation_Change, which clips the entry to 0..100.
                                string daylight_compensation_text = group.Regler.DaylightCompensationFactorText;
                                if (daylight_compensation_text == "")
                                {
                                    daylight_compensation_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                    daylight_compensation_text = cLanguageHandler.GetLanguageItem(daylight_compensation_key as string);
                                }

                                // Je nach Modus
                                if (m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(daylight_compensation_text, new object[] { daylight_compensation_key, new dVoidMethodObject(DaylightCompensation_Change), group, daylight_compensation_text }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewTextBoxCell), false, cApplicationHub.HIGH_WARNING_COLOR));
                                }
                                else
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(daylight_compensation_text, daylight_compensation_key, DataGridViewContentAlignment.TopCenter));
                                }

                                // Tag bestimmen
                                string slave_offset_status_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                // INACTIVE and ACTIVE reuse the same keys as the controller status
                                // (TXT_1 and TXT_3), and any other value shows the placeholder. In
                                // CONFIG mode the cell is a button that cycles the status through
                                // SlaveOffsetStatusFunction_Click.
                                if (group.Regler.SlaveOffsetStatus == cRegler.eStatus.INACTIVE)
                                {
                                    // Setzen auf aus
                                    slave_offset_status_key = "LIGHTSENSOR_DATA_ITEM_TXT_1";
                                }
                                else if (group.Regler.SlaveOffsetStatus == cRegler.eStatus.ACTIVE)
                                {
                                    // Setzen auf an
                                    slave_offset_status_key = "LIGHTSENSOR_DATA_ITEM_TXT_3";
                                }
                                else
                                {
                                    slave_offset_status_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                }

                                // Je nach Modus
                                if (m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(slave_offset_status_key), new object[] { slave_offset_status_key, new dVoidMethodObject(SlaveOffsetStatusFunction_Click), group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                }
                                else
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(slave_offset_status_key), slave_offset_status_key, DataGridViewContentAlignment.TopCenter));
                                }

                                // ZusatzList erstellen
                                List<object> additionalitems = new List<object>();

                                // Fehlerfarbe mit angeben
                                additionalitems.Add(cApplicationHub.HIGH_WARNING_COLOR);

                                // Ergänzende Items
                                additionalitems.AddRange(group.Regler.SlaveOffsetTextArray);

                                // Tag bestimmen
                                object slave_offset_key = null;
                                // The combo box gets a list whose first entry is the warning
                                // color, followed by every text in SlaveOffsetTextArray.
                                // SlaveOffset_Change maps the chosen text back through its
                                // position in that same array, so both lists must come from the
                                // same property.
                                string slave_offset_text = group.Regler.SlaveOffsetText;
                                if (slave_offset_text == "")
                                {
                                    slave_offset_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                    slave_offset_text = cLanguageHandler.GetLanguageItem(slave_offset_key as string);
                                }

                                // Je nach Modus
                                if (m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(slave_offset_text, new object[] { slave_offset_key, new dVoidMethodObject(SlaveOffset_Change), group, slave_offset_text }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewComboBoxCell), false, additionalitems));
                                }
                                else
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(slave_offset_text, slave_offset_key, DataGridViewContentAlignment.TopCenter));
                                }

                                // Tag bestimmen
                                string calibration_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                // CalibrationActive is a nullable bool: true shows TXT_3 in both
                                // modes, while false or null shows TXT_13 in CONFIG mode and the
                                // placeholder in STATUS mode. Only a calibration that is not
                                // running gets a button in CONFIG mode, so a running calibration
                                // cannot be started again from the grid. After the cells, the row
                                // header shows the zero-based group number plus one.
                                if (group.Regler.CalibrationActive == true)
                                {
                                    // Abgleich aktiv
                                    calibration_key = "LIGHTSENSOR_DATA_ITEM_TXT_3";
                                }
                                else
                                {
                                    // Wenn Modus Konfiguration
                                    if (m_mode == cApplicationHub.eMode.CONFIG)
                                    {
                                        // Setzen auf Abgleich
                                        calibration_key = "LIGHTSENSOR_DATA_ITEM_TXT_13";
                                    }
                                    else
                                    {
                                        // Nichts anzeigen
                                        calibration_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                                    }
                                }

                                // Wenn Modus Konfiguration
                                if (m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    // Wenn Abgleich nicht aktiv
                                    if (group.Regler.CalibrationActive == false || group.Regler.CalibrationActive == null)
                                    {
                                        // Zelle hinzufügen
                                        cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(calibration_key), new object[] { calibration_key, new dVoidMethodObject(Calibration_Click), group }, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false));
                                    }
                                    else
                                    {
                                        // Zelle hinzufügen
                                        cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(calibration_key), calibration_key, DataGridViewContentAlignment.TopCenter));
                                    }
                                }
                                else
                                {
                                    // Zelle hinzufügen
                                    cells.Add(new cDataGridCell(cLanguageHandler.GetLanguageItem(calibration_key), calibration_key, DataGridViewContentAlignment.TopCenter));
                                }

                                // Zeile hinzufügen
                                rows.Add(new cDataGridRow("Gruppe " + (group.Number + 1), "LIGHTSENSOR_DATA_HEADER_TXT_0_StringReplace", "%s " + (group.Number + 1), cells));
                            }
                        }
                    }
                }

                // Zeilen zum Grid hinzufügen
                GroupsGrid.SetRows(rows);

                // Sprachdatenbank ersetzen
                cLanguageHandler.ReplaceRecursive(GroupsGrid);
            }
        }

        /// <summary>
        /// Sprachdatenbank neu laden
        /// </summary>
        public void UpdateLanguage()
        {
            // Wenn Eltern nicht null sind
            if (Parent != null)
            {
                // Sprachdatenbank ersetzen
                cLanguageHandler.ReplaceRecursive(Parent);
            }
            else
            {
                // Sprachdatenbank ersetzen
                cLanguageHandler.ReplaceRecursive(this);
            }

            // Ebenso für Kalibrierungsauswahldialog
            cLanguageHandler.ReplaceRecursive(m_calibration_select_dialog);
        }

        /// <summary>
        /// Tab initalisieren
        /// </summary>
        public void Init()
        {
            // Callbacks bestimmen
            cApplicationHub.m_gateway_update_callback += UpdateTab;
            // Both the gateway-update and the connection-state callback rebuild the grid. Init
            // runs once per constructor call, so each tab instance subscribes once. Every handler
            // below relies on the gateway-update callback reaching UpdateTab to refresh the
            // display.
            cApplicationHub.m_connection_state_changed_callback += UpdateTab;
            // A language change retranslates the whole parent, or the tab itself when it has no
            // parent yet, and the calibration dialog as well.
            cApplicationHub.m_update_language_callback += UpdateLanguage;

            // Grids leeren
            GroupsGrid.ClearRows();
            // Rows are removed before columns so that the grid starts empty; UpdateTab then builds
            // both from the current gateway state.
            GroupsGrid.ClearColumns();
            
            // Tab neu zusammenstellen
            UpdateTab();
        }

        /// <summary>
        /// Raised when the content of a cell, such as a button, is clicked. Only cells whose tag is
        /// exactly an object[] dispatch, and those are the CONFIG-mode cells built in UpdateTab;
        /// index 1 is the handler, and the cell itself is passed in. If the event is raised for a
        /// text box or combo cell, its change handler runs and, with the value unchanged, only
        /// rewrites the original text. Any exception from the handler is swallowed, and the grid
        /// stays as it is.
        /// </summary>
        private void GroupsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = GroupsGrid.GetCell(e.ColumnIndex, e.RowIndex);
            if (cell != null)
            {
                if (cell.Tag != null)
                {
                    if (cell.Tag.GetType() == typeof(object[]))
                    {
                        object[] tag = cell.Tag as object[];
                        try
                        {
                            (tag[1] as dVoidMethodObject)(cell);
                        }
                        catch
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches in the same way after an edit is committed, so the change handlers for text
        /// box and combo cells run here. The exact type check skips cells whose tag is a plain key
        /// string.
        /// </summary>
        private void GroupsGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = GroupsGrid.GetCell(e.ColumnIndex, e.RowIndex);
            if (cell != null)
            {
                if (cell.Tag != null)
                {
                    if (cell.Tag.GetType() == typeof(object[]))
                    {
                        object[] tag = cell.Tag as object[];
                        try
                        {
                            (tag[1] as dVoidMethodObject)(cell);
                        }
                        catch
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cycles the group's extra-function status on the gateway. It is addressed by the group
        /// number, not by the controller number the other handlers use. The new status reaches the
        /// button only through the gateway-update callback, which rebuilds the whole grid.
        /// </summary>
        private void LightcontrolFunction_Click(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Wenn Zusatzfunktion Lichtsteuerung ist
                if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                {
                    // Zusatzfunktion weiterschalten
                    cTORRILOR.m_gateway.CycleThroughZusatzfunktionStatus(group.Number, null);

                    // Gatewayupdate ausführen, falls Callback nicht null ist
                    if (cApplicationHub.m_gateway_update_callback != null)
                    {
                        cApplicationHub.m_gateway_update_callback();
                    }
                }
            }
        }

        /// <summary>
        /// Compares the text shown at build time (tag index 3) with the edited text. If they
        /// differ, cApplicationHub.BrightnessChange turns the pair into a level, and only a
        /// non-negative result is sent. Either way the cell is then reset to the group's current
        /// brightness text and the grid is rebuilt, so the typed text is replaced by what the group
        /// reports. An unchanged entry just restores the original text.
        /// </summary>
        private void Brightness_Change(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Alten Wert bekommen
                string fvalue = tag[3] as string;
                string lvalue = cell.Value as string;

                // Wenn Alter Wert ungleich letzter Wert
                if (fvalue != lvalue)
                {
                    // Neuen Wert bestimmen
                    int value = cApplicationHub.BrightnessChange(fvalue, lvalue);
                    if (value > -1)
                    {
                        // Helligkeit setzen
                        cTORRILOR.m_gateway.SetKNXGroupLevel(group.Number, (byte)value, false, null);
                    }

                    // Tag bestimmen
                    object text_key = null;
                    string text = group.BrightnessText;
                    if (text == "")
                    {
                        text_key = "GROUPS_DATA_ITEM_TXT_0";
                        text = cLanguageHandler.GetLanguageItem(text_key as string);
                    }

                    // Tag ersetzen
                    tag[0] = text_key;

                    // Alter Wert ersetzen
                    cell.Value = text;

                    // Gateway-Update callback ausführen, falls gesetzt
                    if (cApplicationHub.m_gateway_update_callback != null)
                    {
                        cApplicationHub.m_gateway_update_callback();
                    }
                }
                else
                {
                    cell.Value = fvalue;
                }
            }
        }

        /// <summary>
        /// Toggles the group. A nonzero, non-null brightness sends level 0, and 0 or null sends
        /// 255; both calls pass true as the third argument, unlike the false used by
        /// Brightness_Change. The caption built in UpdateTab uses the same test.
        /// </summary>
        private void SwitchOnOffGroup_Click(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Wenn Helligkeit gesetzt und nicht 0 ist
                if (group.Brightness != 0 && group.Brightness != null)
                {
                    // Ausschalten
                    cTORRILOR.m_gateway.SetKNXGroupLevel(group.Number, 0, true, null);
                }
                else
                {
                    // Einschalten
                    cTORRILOR.m_gateway.SetKNXGroupLevel(group.Number, 255, true, null);
                }

                // Gatewayupdate ausführen, falls Callback nicht null ist
                if (cApplicationHub.m_gateway_update_callback != null)
                {
                    cApplicationHub.m_gateway_update_callback();
                }
            }
        }

        /// <summary>
        /// Parses the edited text after removing spaces and clips it to 0..255 before sending. For
        /// example, "1 20" sends 120, "300" sends 255 and "-5" sends 0. Text such as "abc", an
        /// empty text or a number too large for an int throws, the catch sets -1, and nothing is
        /// sent; a null cell value throws at Replace and ends the same way. Afterwards the cell
        /// shows the controller's current target value text, and the grid is rebuilt.
        /// </summary>
        private void TargetValue_Change(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Alten Wert bekommen
                string fvalue = tag[3] as string;
                string lvalue = cell.Value as string;

                // Wenn Alter Wert ungleich letzter Wert und Regler nicht null ist
                if (fvalue != lvalue && group.Regler != null)
                {
                    // Wenn Zusatzfunktion Lichtsteuerung ist
                    if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                    {
                        // Sollwert bestimmen
                        int result = -1;
                        try
                        {
                            result = Convert.ToInt32(lvalue.Replace(" ", ""));
                            cNumbers.Clip(ref result, 255, 0);
                        }
                        catch
                        {
                            result = -1;
                        }

                        // Sollwert setzen, wenn bestimmbar
                        if (result > -1)
                        {
                            // The target value is addressed by the controller number, not the
                            // group number.
                            cTORRILOR.m_gateway.SetTargetValue(group.Regler.Number, (byte)result, null);
                        }

                        // Tag bestimmen
                        object text_key = null;
                        string text = group.Regler.TargetValueText;
                        if (text == "")
                        {
                            text_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                            text = cLanguageHandler.GetLanguageItem(text_key as string);
                        }

                        // Tag ersetzen
                        tag[0] = text_key;

                        // Alter Wert ersetzen
                        cell.Value = text;

                        // Gateway-Update callback ausführen, falls gesetzt
                        if (cApplicationHub.m_gateway_update_callback != null)
                        {
                            cApplicationHub.m_gateway_update_callback();
                        }
                    }
                    else
                    {
                        // If the group no longer has the LICHTREGLER extra function, the edit is
                        // discarded by restoring the original text, and nothing is sent.
                        cell.Value = fvalue;
                    }
                }
                else
                {
                    // If nothing changed, or the group has no controller, the text shown at build
                    // time is restored.
                    cell.Value = fvalue;
                }
            }
        }

        /// <summary>
        /// Works like TargetValue_Change, but it clips to 0..100 and sends the daylight
        /// compensation factor. For example, "150" sends 100 and "4 5" sends 45, while non-numeric
        /// text sends nothing. The cell text reset and the rebuild run even when nothing was sent.
        /// </summary>
        private void DaylightCompensation_Change(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Alten Wert bekommen
                string fvalue = tag[3] as string;
                string lvalue = cell.Value as string;

                // Wenn Alter Wert ungleich letzter Wert und Regler nicht null ist
                if (fvalue != lvalue && group.Regler != null)
                {
                    // Wenn Zusatzfunktion Lichtsteuerung ist
                    if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                    {
                        // Tageslichtkompensationsfaktor bestimmen
                        int result = -1;
                        try
                        {
                            result = Convert.ToInt32(lvalue.Replace(" ", ""));
                            cNumbers.Clip(ref result, 100, 0);
                        }
                        catch
                        {
                            result = -1;
                        }

                        // Tageslichtkompensationsfaktor setzen, wenn bestimmbar
                        if (result > -1)
                        {
                            cTORRILOR.m_gateway.SetDayLightCompensationFactor(group.Regler.Number, (byte)result, null);
                        }

                        // Tag bestimmen
                        object text_key = null;
                        string text = group.Regler.DaylightCompensationFactorText;
                        if (text == "")
                        {
                            text_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                            text = cLanguageHandler.GetLanguageItem(text_key as string);
                        }

                        // Tag ersetzen
                        tag[0] = text_key;

                        // Alter Wert ersetzen
                        cell.Value = text;

                        // Gateway-Update callback ausführen, falls gesetzt
                        if (cApplicationHub.m_gateway_update_callback != null)
                        {
                            cApplicationHub.m_gateway_update_callback();
                        }
                    }
                    else
                    {
                        cell.Value = fvalue;
                    }
                }
                else
                {
                    cell.Value = fvalue;
                }
            }
        }

        /// <summary>
        /// Cycles the slave offset status of the group's controller, addressed by the controller
        /// number. It needs both a controller and the LICHTREGLER extra function; otherwise the
        /// click does nothing, not even a rebuild.
        /// </summary>
        private void SlaveOffsetStatusFunction_Click(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Wenn Regler nicht null ist
                if (group.Regler != null)
                {
                    // Wenn Zusatzfunktion Lichtsteuerung ist
                    if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                    {
                        // Slave-Offset-Status weiterschalten
                        cTORRILOR.m_gateway.CycleThroughSlaveOffsetStatus(group.Regler.Number, null);

                        // Gatewayupdate ausführen, falls Callback nicht null ist
                        if (cApplicationHub.m_gateway_update_callback != null)
                        {
                            cApplicationHub.m_gateway_update_callback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the chosen text in SlaveOffsetTextArray and turns its index into an eSlaveOffsets
        /// value with cEnum.GetEnum, so the array order must match the order GetEnum uses for each
        /// index. The first matching entry wins. If nothing matches, result stays null and nothing
        /// is sent, and any exception, such as a null array, is treated the same way.
        /// </summary>
        private void SlaveOffset_Change(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Alten Wert bekommen
                string fvalue = tag[3] as string;
                string lvalue = cell.Value as string;

                // Wenn Alter Wert ungleich letzter Wert und Regler nicht null ist
                if (fvalue != lvalue && group.Regler != null)
                {
                    // Wenn Zusatzfunktion Lichtsteuerung ist
                    if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                    {
                        // Mögliche Parameter bestimmen
                        cRegler.eSlaveOffsets? result = null;
                        try
                        {
                            string[] items = group.Regler.SlaveOffsetTextArray;
                            for (int i = 0; i < items.Length; i++)
                            {
                                if (items[i] == lvalue)
                                {
                                    result = cEnum.GetEnum< cRegler.eSlaveOffsets>(i);
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            result = null;
                        }

                        // Slave Offset setzen, wenn bestimmbar
                        if (result != null)
                        {
                            // The nullable result is cast only after the null check above, so the
                            // cast always has a value.
                            cTORRILOR.m_gateway.SetSlaveOffset(group.Regler.Number, (cRegler.eSlaveOffsets)result, null);
                        }

                        // Tag bestimmen
                        object text_key = null;
                        string text = group.Regler.SlaveOffsetText;
                        if (text == "")
                        {
                            text_key = "LIGHTSENSOR_DATA_ITEM_TXT_0";
                            text = cLanguageHandler.GetLanguageItem(text_key as string);
                        }

                        // Tag ersetzen
                        tag[0] = text_key;

                        // Alter Wert ersetzen
                        cell.Value = text;

                        // Gateway-Update callback ausführen, falls gesetzt
                        if (cApplicationHub.m_gateway_update_callback != null)
                        {
                            cApplicationHub.m_gateway_update_callback();
                        }
                    }
                    else
                    {
                        cell.Value = fvalue;
                    }
                }
                else
                {
                    cell.Value = fvalue;
                }
            }
        }

        /// <summary>
        /// Opens the calibration dialog only when CalibrationActive is not true. On OK,
        /// m_daylight_calibration being true starts daylight calibration, and any other value
        /// starts artificial-light calibration, both addressed by the controller number. The
        /// gateway-update callback runs even when the dialog is cancelled or a calibration is
        /// already running.
        /// </summary>
        private void Calibration_Click(object param)
        {
            // Wenn param nicht null ist
            if (param != null)
            {
                // DataGridViewCell bekommen
                DataGridViewCell cell = param as DataGridViewCell;

                // Tag bekommen
                object[] tag = cell.Tag as object[];

                // Gruppe bekommen
                cGroupSlot group = tag[2] as cGroupSlot;

                // Wenn Regler nicht null ist
                if (group.Regler != null)
                {
                    // Wenn Zusatzfunktion Lichtsteuerung ist
                    if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                    {
                        // Wenn Calibrierung nicht aktiv
                        if (group.Regler.CalibrationActive != true)
                        {
                            // Wenn Dialog erfolgreich ist
                            if (m_calibration_select_dialog.ShowDialog() == DialogResult.OK)
                            {
                                // Je nach Auswahl
                                if (m_calibration_select_dialog.m_daylight_calibration == true)
                                {
                                    // Tageslichtkalibrierung
                                    cTORRILOR.m_gateway.StartDaylightCalibration(group.Regler.Number, null);
                                }
                                else
                                {
                                    // Kunstlichtkalibrierung
                                    cTORRILOR.m_gateway.StartArtificialLightCalibration(group.Regler.Number, null);
                                }
                            }
                        }

                        // Gatewayupdate ausführen, falls Callback nicht null ist
                        if (cApplicationHub.m_gateway_update_callback != null)
                        {
                            cApplicationHub.m_gateway_update_callback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen</param>
        protected override void Dispose(bool disposing)
        {
            // m_calibration_select_dialog is not part of components, so it is disposed by itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (m_calibration_select_dialog != null))
            {
                m_calibration_select_dialog.Dispose();
            }
            // The base class disposes child controls such as GroupsGrid, so it is called last,
            // after the members this class owns.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the control: the grid fills the tab through its anchors and sizes its columns to
        /// fill the width. The selection mode, row header and read-only settings are only starting
        /// values, since UpdateTab overwrites them on every rebuild. The two event hookups route
        /// grid clicks and edits to the handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupsGrid = new cDataGridView();
            ((ISupportInitialize)(this.GroupsGrid)).BeginInit();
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
            // cLightcontrolTab
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.GroupsGrid);
            this.DoubleBuffered = true;
            this.Name = "cLightsensorTab";
            this.Size = new Size(616, 300);
            this.Tag = "LIGHTSENSOR_TXT_0";
            ((ISupportInitialize)(this.GroupsGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
