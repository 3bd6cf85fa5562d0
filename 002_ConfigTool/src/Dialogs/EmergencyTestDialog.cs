/*
 * Two modal dialogs for emergency light tests: one lets the user choose which test to start, the
 * other shows the latest test status and results for a converter slot. In the selection dialog,
 * each of the four test buttons stores a numeric code in m_test_type and closes the form with OK.
 * ShowDialog then asks for a Yes/No confirmation and returns OK only if the user confirms. The
 * result dialog stores the slot and the fetched values in static fields, requests fresh results
 * from the gateway, and binds a property grid object whose getters read those static fields.
 * Because the state is static, every instance of the result dialog shares it, and the Update
 * button repeats the same request for the stored slot.
 */
using TORRILOR;
using TORRILOR.Gateway;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Dialogs
{
    /// <summary>
    /// Asks the user which kind of emergency light test should be performed.
    /// </summary>
    public class cEmergencyTestSelectDialog : Form
    {
        /// <summary>
        /// Stores the test type the user has selected.
        /// </summary>
        public int m_test_type = -1;

        /// <summary>
        /// Constructor.
        /// </summary>
        public cEmergencyTestSelectDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overrides the base method to show a message box if the user has selected the 
        /// emergency light test. 
        /// </summary>
        /// <returns></returns>
        public new DialogResult ShowDialog()
        {
            // Reset on every show so a cancelled or closed dialog leaves -1 and no code from an
            // earlier use of the same instance survives.
            m_test_type = -1;
            // The information icon is converted to a bitmap and placed on the label each time the
            // dialog is shown, before the form becomes visible.
            InfoIconLabel.Image = SystemIcons.Information.ToBitmap();
            // Blocks until the form closes: a test button gives OK, AbortButton gives Cancel
            // through its DialogResult property, and closing the window also yields Cancel.
            DialogResult result = base.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Start from Cancel so that an OK from the buttons survives only when the
                // confirmation box returns Yes; answering No turns a chosen test into Cancel.
                result = DialogResult.Cancel;
                // The warning text comes from the language item EMERGENCY_TEST_TXT_7, and the
                // dialog's own caption is used as the message box title.
                if (MessageBox.Show(cLanguageHandler.GetLanguageItem("EMERGENCY_TEST_TXT_7"),
                    this.Text,MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    result = DialogResult.OK;
                }
            }
            // m_test_type keeps the chosen code even when the user declines the confirmation, so
            // callers must check this result before they use the code.
            return result;
        }

        private void FunctionTestButton_Click(object sender, EventArgs e)
        {
            // Code 1 is stored for this button; the result dialog's switch appends the text for
            // the same code when it reports an active test.
            m_test_type = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void DurationTestButton_Click(object sender, EventArgs e)
        {
            // This button stores code 3, not 2, so the codes do not follow the order of the
            // buttons on the form.
            m_test_type = 3;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PartDurationTestButton_Click(object sender, EventArgs e)
        {
            // Code 2 is used here, and it is checked in the same switch of the result dialog.
            m_test_type = 2;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BatteryTestButton_Click(object sender, EventArgs e)
        {
            // Code 4 is the highest code set by any of the four buttons.
            m_test_type = 4;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cEmergencyTestSelectDialog_Shown(object sender, EventArgs e)
        {
            // With focus on this button, pressing Enter right after the dialog opens starts the
            // selection of code 1.
            this.FunctionTestButton.Focus();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PartDurationTestButton = new System.Windows.Forms.Button();
            this.BatteryTestButton = new System.Windows.Forms.Button();
            this.CalibratenTextLabel = new System.Windows.Forms.Label();
            this.AbortButton = new System.Windows.Forms.Button();
            this.InfoIconLabel = new System.Windows.Forms.Label();
            this.FunctionTestButton = new System.Windows.Forms.Button();
            this.DurationTestButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PartDurationTestButton
            // 
            this.PartDurationTestButton.Tag = "EMERGENCY_TEST_TXT_4";
            this.PartDurationTestButton.Anchor = AnchorStyles.Bottom;
            this.PartDurationTestButton.Anchor |= AnchorStyles.Left;
            this.PartDurationTestButton.Location = new System.Drawing.Point(12, 82);
            this.PartDurationTestButton.Name = "PartDurationTestButton";
            this.PartDurationTestButton.Size = new System.Drawing.Size(120, 23);
            this.PartDurationTestButton.TabIndex = 4;
            this.PartDurationTestButton.Text = "Teildauerstest";
            this.PartDurationTestButton.UseVisualStyleBackColor = true;
            this.PartDurationTestButton.Click += new System.EventHandler(this.PartDurationTestButton_Click);
            // 
            // BatteryTestButton
            // 
            this.BatteryTestButton.Tag = "EMERGENCY_TEST_TXT_5";
            this.BatteryTestButton.Anchor = AnchorStyles.Bottom;
            this.BatteryTestButton.Anchor |= AnchorStyles.Left;
            this.BatteryTestButton.Location = new System.Drawing.Point(137, 82);
            this.BatteryTestButton.Name = "BatteryTestButton";
            this.BatteryTestButton.Size = new System.Drawing.Size(120, 23);
            this.BatteryTestButton.TabIndex = 5;
            this.BatteryTestButton.Text = "Batterietest";
            this.BatteryTestButton.UseVisualStyleBackColor = true;
            this.BatteryTestButton.Click += new System.EventHandler(this.BatteryTestButton_Click);
            // 
            // CalibratenTextLabel
            // 
            this.CalibratenTextLabel.AutoSize = true;
            this.CalibratenTextLabel.Tag = "EMERGENCY_TEST_TXT_1";
            this.CalibratenTextLabel.Location = new System.Drawing.Point(59, 18);
            this.CalibratenTextLabel.Name = "CalibratenTextLabel";
            this.CalibratenTextLabel.Size = new System.Drawing.Size(163, 13);
            this.CalibratenTextLabel.TabIndex = 1;
            this.CalibratenTextLabel.Text = "Bitte wählen Sie den Notlichttest.";
            // 
            // AbortButton
            // 
            this.AbortButton.Tag = "EMERGENCY_TEST_TXT_6";
            this.AbortButton.Anchor = AnchorStyles.Bottom;
            this.AbortButton.Anchor |= AnchorStyles.Left;
            this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AbortButton.Location = new System.Drawing.Point(262, 82);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(120, 23);
            this.AbortButton.TabIndex = 6;
            this.AbortButton.Text = "Abbrechen";
            this.AbortButton.UseVisualStyleBackColor = true;
            // 
            // InfoIconLabel
            // 
            this.InfoIconLabel.Location = new System.Drawing.Point(12, 9);
            this.InfoIconLabel.Name = "InfoIconLabel";
            this.InfoIconLabel.Size = new System.Drawing.Size(35, 36);
            this.InfoIconLabel.TabIndex = 0;
            // 
            // FunctionTestButton
            // 
            this.FunctionTestButton.Tag = "EMERGENCY_TEST_TXT_2";
            this.FunctionTestButton.Anchor = AnchorStyles.Bottom;
            this.FunctionTestButton.Anchor |= AnchorStyles.Left;
            this.FunctionTestButton.Location = new System.Drawing.Point(12, 53);
            this.FunctionTestButton.Name = "FunctionTestButton";
            this.FunctionTestButton.Size = new System.Drawing.Size(120, 23);
            this.FunctionTestButton.TabIndex = 2;
            this.FunctionTestButton.Text = "Funktionstest";
            this.FunctionTestButton.UseVisualStyleBackColor = true;
            this.FunctionTestButton.Click += new System.EventHandler(this.FunctionTestButton_Click);
            // 
            // DurationTestButton
            // 
            this.DurationTestButton.Tag = "EMERGENCY_TEST_TXT_3";
            this.DurationTestButton.Anchor = AnchorStyles.Bottom;
            this.DurationTestButton.Anchor |= AnchorStyles.Left;
            this.DurationTestButton.Location = new System.Drawing.Point(137, 53);
            this.DurationTestButton.Name = "DurationTestButton";
            this.DurationTestButton.Size = new System.Drawing.Size(120, 23);
            this.DurationTestButton.TabIndex = 3;
            this.DurationTestButton.Text = "Dauertest";
            this.DurationTestButton.UseVisualStyleBackColor = true;
            this.DurationTestButton.Click += new System.EventHandler(this.DurationTestButton_Click);
            // 
            // cEmergencyTestSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 117);
            this.Controls.Add(this.InfoIconLabel);
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.CalibratenTextLabel);
            this.Controls.Add(this.DurationTestButton);
            this.Controls.Add(this.FunctionTestButton);
            this.Controls.Add(this.BatteryTestButton);
            this.Controls.Add(this.PartDurationTestButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "cEmergencyTestSelectDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "EMERGENCY_TEST_TXT_0";
            this.Text = "Notlichttest starten";
            this.Shown += new System.EventHandler(this.cEmergencyTestSelectDialog_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region  IContainer

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base form's Dispose also releases the buttons and labels that were added to its
            // Controls collection.
            base.Dispose(disposing);
        }
        private Button PartDurationTestButton;
        private Button BatteryTestButton;
        private Label CalibratenTextLabel;
        private Button AbortButton;
        private Label InfoIconLabel;
        private Button FunctionTestButton;
        private Button DurationTestButton;

        #endregion
    }


    /// <summary>
    /// Shows the status and the results of the last emergency light test.
    /// </summary>
    public class cEmergencyTestResultDialog : Form
    {
        /// <summary>
        /// The selected converter.
        /// </summary>
        static cBallastSlot m_converter = null;

        /// <summary>
        /// Stores the last test results.
        /// </summary>
        static cBallast.cEmergencyTestResults m_results = null;

        /// <summary>
        /// Stores if an emergency test is currently active.
        /// </summary>
        static bool? m_emergency_test_is_active = null;

        /// <summary>
        /// Stores the emergency light test type that is performed currently.
        /// </summary>
        static int? m_emergency_test_type = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public cEmergencyTestResultDialog()
        {
            // The grid is not bound here; that first happens in
            // UpdateEmergencyTestResultInformation, which runs inside ShowDialog(cBallastSlot).
            InitializeComponent();
        }

        /// <summary>
        /// Overrides to Show Dialog to update the control before the dialog window is shown.
        /// </summary>
        /// <param name="ballast">The selected converter.</param>
        /// <returns></returns>
        public DialogResult ShowDialog(cBallastSlot ballast)
        {
            // The slot goes into a static field, so it replaces the slot seen by every instance
            // and by the property getters until the next call.
            m_converter = ballast;
            // Fetches and binds the results before the form is shown, so the grid already holds
            // data when it is first drawn; the wait shows a progress bar before the dialog
            // appears.
            UpdateEmergencyTestResults();
            // This calls the inherited parameterless Form.ShowDialog, not this overload, so there
            // is no recursion.
            return this.ShowDialog();
        }

        /// <summary>
        /// This struct contains all display relevant attributes of the emergency light test results.
        /// </summary>
        class cEmergencyTestResultProperties
        {
            /// <summary>
            /// Shows the converter number.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_0")]
            public string ConverterNumber
            {
                get
                {
                    // Both conditions are needed: results may be missing entirely, or present
                    // without a converter number; either case falls back to the
                    // PROPERTY_GRID_ITEM_TXT_10 text.
                    if (m_results != null && m_results.m_converter_number.HasValue)
                    {
                        return m_results.m_converter_number.ToString();
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                // The empty setter discards any value written to the property, so nothing entered
                // in the grid reaches the stored results.
                set { }
            }

            /// <summary>
            /// Shows if a emergency light test is currently active.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_1")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string EmergencyTestCurrentlyActive
            {
                get
                {
                    // A null flag means no state has been fetched, for example with no slot or no
                    // ballast, and the fallback text is returned instead of Yes or No.
                    if (m_emergency_test_is_active.HasValue)
                    {
                        // The Yes or No text is built first, and a test type is appended only when
                        // a test is running.
                        String test_state_text = cApplicationHub.cYesNo.GetItem(m_emergency_test_is_active.Value);
                        // Example: active with type 2 yields the Yes text, a space and the
                        // EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0B text; when the flag is
                        // false, the No text is returned alone.
                        if (m_emergency_test_is_active == true)
                        {
                            // m_emergency_test_type is an int?, so null and any value outside 1 to
                            // 4 reach the default branch and get the generic TXT_0 text.
                            switch (m_emergency_test_type)
                            {
                                case 1:
                                    test_state_text += (" " + cLanguageHandler.GetLanguageItem("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0A"));
                                    break;
                                case 2:
                                    test_state_text += (" " + cLanguageHandler.GetLanguageItem("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0B"));
                                    break;
                                case 3:
                                    test_state_text += (" " + cLanguageHandler.GetLanguageItem("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0C"));
                                    break;
                                case 4:
                                    test_state_text += (" " + cLanguageHandler.GetLanguageItem("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0D"));
                                    break;
                                default:
                                    test_state_text += (" " + cLanguageHandler.GetLanguageItem("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0"));
                                    break;
                            }
                        }
                        // The returned string is shown through the cYesNo type converter named in
                        // the attribute above.
                        return test_state_text;
                    }
                    // Reached only when the active flag itself is null; the test type is not
                    // consulted in that case.
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the last emergency light function test is finished or not.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_2")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string FunctionTestFinished
            {
                get
                {
                    // Like the other flag properties, this reads the static m_results at the
                    // moment the grid asks, so it shows whatever the last update stored.
                    if (m_results != null && m_results.m_function_test_finished.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_function_test_finished.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the last emergency light partial duration test is finished or not.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_3")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string PartialDurationTestFinished
            {
                get
                {
                    // A null m_results and a result whose flag has no value both give the same
                    // fallback text, so the grid cannot tell these two cases apart.
                    if (m_results != null && m_results.m_partial_duration_test_finished.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_partial_duration_test_finished.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the last emergency light duration test is finished or not.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_4")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string DurationTestFinished
            {
                get
                {
                    // The field name m_duaration_test_finished is used here exactly as it is
                    // declared on the results class.
                    if (m_results != null && m_results.m_duaration_test_finished.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_duaration_test_finished.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if there is a test result error or not.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_5")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string TestResultError
            {
                get
                {
                    // Here a Yes means an error was reported, so the meaning of the Yes/No text
                    // depends on each property's own question.
                    if (m_results != null && m_results.m_test_result_error.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_test_result_error.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if a battery request is finished or not.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_6")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string BatteryRequestFinished
            {
                get
                {
                    if (m_results != null && m_results.m_battery_request_finished.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_battery_request_finished.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the converter is failure.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_7")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string ConverterFailure
            {
                get
                {
                    // The failure flags follow the same rule: a nullable bool becomes Yes or No,
                    // and a missing value becomes the fallback text.
                    if (m_results != null && m_results.m_converter_failure.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_converter_failure.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the battery operating duration is too short.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_8")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string BatteryOperateDurationTooShort
            {
                get
                {
                    if (m_results != null && m_results.m_battery_operate_duration_too_short.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_battery_operate_duration_too_short.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the battery is failure.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_9")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string BatteryFailure
            {
                get
                {
                    if (m_results != null && m_results.m_battery_failure.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_battery_failure.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the lamp is failure.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_10")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string LampFailure
            {
                get
                {
                    if (m_results != null && m_results.m_lamp_failure.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_lamp_failure.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the function test has a timeout or not.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_11")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string TimeoutFunctionTest
            {
                get
                {
                    // Here Yes means the timeout occurred, not that the test passed.
                    if (m_results != null && m_results.m_timeout_function_test_occured.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_timeout_function_test_occured.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the duration test has a timeout or not.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_12")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string TimeoutDurationTest
            {
                get
                {
                    if (m_results != null && m_results.m_timeout_duration_test_occured.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_timeout_duration_test_occured.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the function test is no passed.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_13")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string FunctionTestNotPassed
            {
                get
                {
                    // Here Yes means the function test did not pass, which is the opposite sense
                    // of the finished flags above.
                    if (m_results != null && m_results.m_function_test_not_passed.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_function_test_not_passed.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows if the duration test is no passed.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_14")]
            [TypeConverter(typeof(cApplicationHub.cYesNo))]
            public string DurationTestNotPassed
            {
                get
                {
                    if (m_results != null && m_results.m_duration_test_not_passed.HasValue)
                    {
                        return cApplicationHub.cYesNo.GetItem(m_results.m_duration_test_not_passed.Value);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }

            /// <summary>
            /// Shows the Test Result Datatype.
            /// </summary>
            [cApplicationHub.cDisplayName("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_15")]
            [TypeConverter(typeof(cApplicationHub.cEmergencyTestResult))]
            public string TestResultData
            {
                get
                {
                    // Unlike the other properties, this needs no single nullable field; the whole
                    // results object is handed to cEmergencyTestResult.GetItem for formatting.
                    if (m_results != null)
                    {
                        return cApplicationHub.cEmergencyTestResult.GetItem(m_results);
                    }
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10");
                }
                set { }
            }
        }

        /// <summary>
        /// This one static instance holds no data of its own; it only routes the grid to the static
        /// fields, so refreshing the grid is enough to show new values.
        /// </summary>
        static cEmergencyTestResultProperties m_emergency_test_result = new cEmergencyTestResultProperties();

        /// <summary>
        /// Overrides to show the dialog window care about the minimal width of the dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cEmergencyTestResultDialog_Shown(object sender, EventArgs e)
        {
            // The splitter position is set from the property display names once the form is
            // visible, and focus goes to the Update button.
            cApplicationHub.MoveSplitterToLongestDisplayName(propertyGrid1, 12);
            this.UpdateButton.Focus();
        }

        /// <summary>
        /// Applies the new emergency light test result information.
        /// </summary>
        private void UpdateEmergencyTestResultInformation()
        {
            // These grid settings repeat the ones made in InitializeComponent and are applied
            // again on every update.
            propertyGrid1.ToolbarVisible = false;
            propertyGrid1.PropertySort = PropertySort.NoSort;
            propertyGrid1.HelpVisible = false;

            // Update the property grid
            propertyGrid1.SelectedObject = null;
            // Because the selection was cleared just above, the grid stays empty unless the
            // connection is up and the gateway reports Valid.
            if (cTORRILOR.IsConnected() && cTORRILOR.m_gateway.Valid)
            {
                propertyGrid1.SelectedObject = m_emergency_test_result;
            }
            // Refresh redraws the grid so the getters run again and read the newly stored static
            // values.
            propertyGrid1.Refresh();
        }

        private void propertyGrid1_Enter(object sender, EventArgs e)
        {
            // Whenever focus enters the grid, it is passed on at once to the surrounding
            // ResultGroup.
            this.ResultGroup.Focus();
        }

        /// <summary>
        /// Updates the emergency light test results and refreshes the controls on the dialog window.
        /// </summary>
        private void UpdateEmergencyTestResults()
        {
            // With no slot, the else branch below clears all three static values, and the grid
            // then shows only fallback texts.
            if (m_converter != null)
            {
                //Request the current emergency test result from the device
                object queue = new object();
                // The new object serves as the queue handle for this request, and the wait runs
                // only if the gateway accepted the request; if not, whatever the ballast already
                // holds is read below.
                if (cTORRILOR.m_gateway.GetEmergencyTestResult(m_converter.Number, queue))
                {
                    cApplicationHub.WaitForQueueWithProgressBar(queue, false);
                }

                // These values are read after the wait, so they reflect what the ballast object
                // holds once the queued request has been handled.
                if (m_converter.m_ballast != null)
                {
                    m_results = m_converter.m_ballast.EmergencyTestResults;
                    m_emergency_test_is_active = m_converter.m_ballast.EmergencyTestActive;
                    m_emergency_test_type = m_converter.m_ballast.EmergencyTestType;
                }
                else
                {
                    // Without a ballast the values are cleared, so no earlier converter's results
                    // are shown for this one.
                    m_results = null;
                    m_emergency_test_is_active = null;
                    m_emergency_test_type = null;
                }
            }
            else
            {
                // Clearing here keeps the results of an earlier slot from showing when no slot is
                // given.
                m_results = null;
                m_emergency_test_is_active = null;
                m_emergency_test_type = null;
            }
            // Runs on every path, so the grid is rebound or emptied even when the values were only
            // cleared.
            UpdateEmergencyTestResultInformation();
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            // Repeats the gateway request for the slot stored by the last ShowDialog(cBallastSlot)
            // call and refreshes the grid without closing the dialog.
            this.UpdateEmergencyTestResults();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AbortButton = new System.Windows.Forms.Button();
            this.ResultGroup = new System.Windows.Forms.GroupBox();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.UpdateButton = new System.Windows.Forms.Button();
            this.ResultGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // AbortButton
            // 
            this.AbortButton.Anchor = AnchorStyles.Bottom;
            this.AbortButton.Anchor |= AnchorStyles.Left;
            this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.AbortButton.Location = new System.Drawing.Point(240, 417);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(222, 23);
            this.AbortButton.TabIndex = 2;
            this.AbortButton.Tag = "EMERGENCY_TEST_RESULT_TXT_3";
            this.AbortButton.Text = "Schließen";
            this.AbortButton.UseVisualStyleBackColor = true;
            // 
            // ResultGroup
            // 
            this.ResultGroup.Controls.Add(this.propertyGrid1);
            this.ResultGroup.Location = new System.Drawing.Point(12, 12);
            this.ResultGroup.Name = "ResultGroup";
            this.ResultGroup.Size = new System.Drawing.Size(450, 399);
            this.ResultGroup.TabIndex = 0;
            this.ResultGroup.TabStop = false;
            this.ResultGroup.Tag = "EMERGENCY_TEST_RESULT_TXT_1";
            this.ResultGroup.Text = "Notlicht Testergebnisse";
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(6, 19);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid1.Size = new System.Drawing.Size(438, 374);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.Enter += new System.EventHandler(this.propertyGrid1_Enter);
            // 
            // UpdateButton
            // 
            this.UpdateButton.Anchor = AnchorStyles.Bottom;
            this.UpdateButton.Anchor |= AnchorStyles.Left;
            this.UpdateButton.Location = new System.Drawing.Point(12, 417);
            this.UpdateButton.Name = "UpdateButton";
            this.UpdateButton.Size = new System.Drawing.Size(222, 23);
            this.UpdateButton.TabIndex = 1;
            this.UpdateButton.Tag = "EMERGENCY_TEST_RESULT_TXT_2";
            this.UpdateButton.Text = "Aktualisieren";
            this.UpdateButton.UseVisualStyleBackColor = true;
            this.UpdateButton.Click += new System.EventHandler(this.UpdateButton_Click);
            // 
            // cEmergencyTestResultDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(474, 452);
            this.Controls.Add(this.ResultGroup);
            this.Controls.Add(this.UpdateButton);
            this.Controls.Add(this.AbortButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "cEmergencyTestResultDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "EMERGENCY_TEST_RESULT_TXT_0";
            this.Text = "Testergebnisse";
            this.Shown += new System.EventHandler(this.cEmergencyTestResultDialog_Shown);
            this.ResultGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region  IContainer

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // As in the selection dialog, the base Dispose also releases the grid, the group box
            // and the buttons held in Controls.
            base.Dispose(disposing);
        }
        /// <summary>
        /// This button's DialogResult is OK, so closing the dialog with it returns OK rather than
        /// Cancel.
        /// </summary>
        private Button AbortButton;

        private GroupBox ResultGroup;
        /// <summary>
        /// The grid shows the single static cEmergencyTestResultProperties instance, or nothing
        /// when there is no valid gateway connection.
        /// </summary>
        private PropertyGrid propertyGrid1;

        private Button UpdateButton;
        #endregion
    }
}
