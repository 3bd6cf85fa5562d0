/*
 * Holds the state of one ballast as the gateway sees it: flags for existence, lamp failure,
 * conflict and emergency capability, a brightness byte, and optional emergency details that stay
 * null until they are set. Other gateway code writes the internal fields, and the public getters
 * filter them, so a ballast that does not exist reports no lamp failure, no conflict and a
 * brightness of 0. The nested cEmergencyTestResults decodes four raw status bytes into nullable
 * values and reports whether any of them changed since the previous decode.
 */
using System;
using SupportLibrary.Numbers;

namespace TORRILOR.Gateway
{
    public class cBallast
    {
        internal bool m_is_existent             = false;
        internal bool m_has_lamp_failure        = false;
        internal bool m_has_conflict            = false;
        internal bool m_emergency_capable       = false;


        /// <summary>
        /// Starts at 0 rather than null, so an existing ballast without lamp failure reports 0
        /// until a level is written; cOutput writes it through AsValue, which keeps it within a
        /// byte.
        /// </summary>
        internal byte? m_brightness = 0;
        /// <summary>
        /// These stay null to mean "not reported", and their getters pass null straight through;
        /// EmergencyLevel also hides the level unless the ballast exists and is emergency capable.
        /// </summary>
        internal byte? m_emergency_level = null;

        internal bool? m_emergency_auto_test = null;
        internal bool? m_emergency_level_adjustable = null;
        internal bool? m_emergency_test_manual = null;
        internal bool? m_emergency_test_active = null;
        internal int? m_emergency_test_type = null;

        public bool Exist
        {
            get { return m_is_existent; }
        }

        public bool LampFailure
        {
            get
            {
                // A failure flag left set on a ballast that no longer exists is hidden, so
                // clearing m_is_existent alone clears what callers see.
                return this.m_has_lamp_failure && this.m_is_existent;
            }
        }

        public bool Conflict
        {
            get
            {
                return this.m_has_conflict && this.m_is_existent;
            }
        }

        public byte? Brightness
        {
            get 
            {
                // A missing ballast and a lamp failure both yield 0, not null; null comes back
                // only when the ballast exists, has no lamp failure and m_brightness itself is
                // null.
                if (m_is_existent && !m_has_lamp_failure)
                {
                    return m_brightness;
                }
                
                return 0;
            }
        }

        public string BrightnessText
        {
            get
            {
                if (this.Brightness != null)
                {
                    // Shows the raw byte and its share of 255 as a percent; for 128 the double is
                    // 128 * 100.0 / 255 = 50.196..., which goes through
                    // cNumbers.RoundWithZeroProtection before " %)" is appended. A missing or
                    // failed ballast shows its 0 here rather than empty text.
                    return this.Brightness + " (" + cNumbers.RoundWithZeroProtection(Convert.ToDouble(this.Brightness) * 100.0 / 255) + " %)";
                }

                return "";
            }
        }

        public bool EmergencyCapable
        {
            get { return this.m_emergency_capable; }
        }

        public byte? EmergencyLevel
        {
            get
            {
                // Null unless the ballast both exists and is emergency capable, so a caller cannot
                // tell an unset level from a hidden one.
                if (this.m_is_existent && this.m_emergency_capable)
                {
                    return m_emergency_level;
                }

                return null;
            }
        }

        public string EmergencyLevelText
        {
            get
            {
                if (this.EmergencyLevel != null)
                {
                    // Built from the filtered EmergencyLevel, so it is empty whenever that getter
                    // returns null.
                    return this.EmergencyLevel + " (" + cNumbers.RoundWithZeroProtection(Convert.ToDouble(this.EmergencyLevel) * 100.0 / 255) + " %)";
                }

                return "";
            }
        }

        public bool? EmergencyAutoTest
        {
            get { return m_emergency_auto_test; }
        }

        public bool? EmergencyLevelAdjustable
        {
            get { return m_emergency_level_adjustable; }
        }

        public bool? EmergencyTestManual
        {
            get { return m_emergency_test_manual; }
        }

        public bool? EmergencyTestActive
        {
            get { return m_emergency_test_active; }
        }

        public int? EmergencyTestType
        {
            get { return m_emergency_test_type; }
        }

        /// <summary>
        /// Not created in this class; it stays null until other code assigns it, and
        /// EmergencyTestResults returns it as is.
        /// </summary>
        internal cEmergencyTestResults m_emergency_test_results;

        public cEmergencyTestResults EmergencyTestResults
        {
            get { return m_emergency_test_results; }
        }

        public class cEmergencyTestResults
        {
            public int? m_converter_number = null;
            public bool? m_battery_request_finished = null;
            public bool? m_test_result_error = null;
            public bool? m_duaration_test_finished = null;
            public bool? m_partial_duration_test_finished = null;
            public bool? m_function_test_finished = null;
            public bool? m_duration_test_not_passed = null;
            public bool? m_function_test_not_passed = null;
            public bool? m_timeout_duration_test_occured = null;
            public bool? m_timeout_function_test_occured = null;
            public bool? m_lamp_failure = null;
            public bool? m_battery_failure = null;
            public bool? m_battery_operate_duration_too_short = null;
            public bool? m_converter_failure = null;
            public byte? m_test_result_data = null;

            /// <summary>
            /// Decodes one four-byte emergency test report and returns true if at least one stored
            /// value differs from the previous decode. Every field starts null and null never
            /// equals a decoded value, so the first call returns true.
            /// </summary>
            public bool UpdateResults(byte part1, byte part2, byte part3, byte part4)
            {
                bool changed = false;

                // Only the low six bits of part1 count, and the top two are masked off. Example:
                // 0x05 gives 6, 0xC5 also gives 6, and 0x3F gives 64.
                int converter_number = (part1 & 0x3F) + 1;          // 6 bit counted from 0 to 63 -> +1

                if (this.m_converter_number != converter_number)
                {
                    this.m_converter_number = converter_number;
                    changed = true;
                }
                
                // part2 carries five flags in bits 4 down to 0, and bits 5 to 7 are ignored.
                // Example: part2 = 0x09 sets test_result_error (bit 3) and function_test_finished
                // (bit 0) and clears the other three.
                bool battery_request_finished       = ((part2 & (1 << 4)) != 0);
                bool test_result_error              = ((part2 & (1 << 3)) != 0);
                bool duration_test_finished         = ((part2 & (1 << 2)) != 0);
                bool partial_duration_test_finished = ((part2 & (1 << 1)) != 0);
                bool function_test_finished         = ((part2 & (1 << 0)) != 0);

                // Each comparison writes its field only on a difference, and changed stays true
                // once any field differs; the remaining fields are still checked and updated.
                if (this.m_battery_request_finished != battery_request_finished)
                {
                    this.m_battery_request_finished = battery_request_finished;
                    changed = true;
                }

                if (this.m_test_result_error != test_result_error)
                {
                    this.m_test_result_error = test_result_error;
                    changed = true;
                }

                if (this.m_duaration_test_finished != duration_test_finished)
                {
                    this.m_duaration_test_finished = duration_test_finished;
                    changed = true;
                }

                if (this.m_partial_duration_test_finished != partial_duration_test_finished)
                {
                    this.m_partial_duration_test_finished = partial_duration_test_finished;
                    changed = true;
                }

                if (this.m_function_test_finished != function_test_finished)
                {
                    this.m_function_test_finished = function_test_finished;
                    changed = true;
                }

                // part3 uses all eight bits, bit 7 first. Example: 0x88 sets
                // duration_test_not_passed (bit 7) and lamp_failure (bit 3).
                bool duration_test_not_passed = ((part3 & (1 << 7)) != 0);
                bool function_test_not_passed = ((part3 & (1 << 6)) != 0);
                bool timeout_duration_test_occurred = ((part3 & (1 << 5)) != 0);
                bool timeout_function_test_occurred = ((part3 & (1 << 4)) != 0);
                bool lamp_failure = ((part3 & (1 << 3)) != 0);
                bool battery_failure = ((part3 & (1 << 2)) != 0);
                bool battery_operate_duration_too_short = ((part3 & (1 << 1)) != 0);
                bool converter_failure = ((part3 & (1 << 0)) != 0);

                if (this.m_duration_test_not_passed != duration_test_not_passed)
                {
                    this.m_duration_test_not_passed = duration_test_not_passed;
                    changed = true;
                }

                if (this.m_function_test_not_passed != function_test_not_passed)
                {
                    this.m_function_test_not_passed = function_test_not_passed;
                    changed = true;
                }

                if (this.m_timeout_duration_test_occured != timeout_duration_test_occurred)
                {
                    this.m_timeout_duration_test_occured = timeout_duration_test_occurred;
                    changed = true;
                }

                if (this.m_timeout_function_test_occured != timeout_function_test_occurred)
                {
                    this.m_timeout_function_test_occured = timeout_function_test_occurred;
                    changed = true;
                }

                if (this.m_lamp_failure != lamp_failure)
                {
                    this.m_lamp_failure = lamp_failure;
                    changed = true;
                }

                if (this.m_battery_failure != battery_failure)
                {
                    this.m_battery_failure = battery_failure;
                    changed = true;
                }

                if (this.m_battery_operate_duration_too_short != battery_operate_duration_too_short)
                {
                    this.m_battery_operate_duration_too_short = battery_operate_duration_too_short;
                    changed = true;
                }

                if (this.m_converter_failure != converter_failure)
                {
                    this.m_converter_failure = converter_failure;
                    changed = true;
                }

                // part4 is stored as a whole byte without decoding.
                byte    test_result_data  = part4;

                if (this.m_test_result_data != test_result_data)
                {
                    this.m_test_result_data = test_result_data;
                    changed = true;
                }

                return changed;
            }
        }
    }
}
