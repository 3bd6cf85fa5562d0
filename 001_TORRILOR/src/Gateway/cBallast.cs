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
        /// Starts at 0 rather than null, so Brightness is never null as the class stands.
        /// </summary>
        internal byte? m_brightness = 0;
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
                // A missing or failed lamp reports 0 instead of its stored level.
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
                    // Shows the raw 0..255 level with its percentage, for example 128 gives "128
                    // (50 %)".
                    return this.Brightness + " (" + cNumbers.RoundWithZeroProtection(Convert.ToDouble(this.Brightness) * 100.0 / 255) + " %)";
                }

                return "";
            }
        }

        public bool EmergencyCapable
        {
            get { return this.m_emergency_capable; }
        }

        /// <summary>
        /// Null unless the ballast exists and is emergency capable, so callers cannot tell a
        /// missing ballast from an unset level.
        /// </summary>
        public byte? EmergencyLevel
        {
            get
            {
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

        internal cEmergencyTestResults m_emergency_test_results;

        public cEmergencyTestResults EmergencyTestResults
        {
            get { return m_emergency_test_results; }
        }

        /// <summary>
        /// Holds the decoded emergency test report; every field stays null until the first
        /// UpdateResults call.
        /// </summary>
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
            /// Decodes a four-byte report and returns true if any field differs from the stored
            /// value, so the first call always returns true.
            /// </summary>
            public bool UpdateResults(byte part1, byte part2, byte part3, byte part4)
            {
                bool changed = false;

                // Low six bits give 0..63, shown as 1..64; for example part1 0xC5 gives 5 + 1 = 6.
                int converter_number = (part1 & 0x3F) + 1;          // 6 bit counted from 0 to 63 -> +1

                if (this.m_converter_number != converter_number)
                {
                    this.m_converter_number = converter_number;
                    changed = true;
                }
                
                // Only bits 0..4 of part2 are read; bits 5..7 are ignored.
                bool id_87_DC                   = ((part2 & (1 << 4)) != 0);
                bool id_87_DA                   = ((part2 & (1 << 3)) != 0);
                bool id_87_DD                   = ((part2 & (1 << 2)) != 0);
                bool id_87_DB                   = ((part2 & (1 << 1)) != 0);
                bool id_87_DE                   = ((part2 & (1 << 0)) != 0);

                if (this.m_battery_request_finished != id_87_DC)
                {
                    this.m_battery_request_finished = id_87_DC;
                    changed = true;
                }

                if (this.m_test_result_error != id_87_DA)
                {
                    this.m_test_result_error = id_87_DA;
                    changed = true;
                }

                if (this.m_duaration_test_finished != id_87_DD)
                {
                    this.m_duaration_test_finished = id_87_DD;
                    changed = true;
                }

                if (this.m_partial_duration_test_finished != id_87_DB)
                {
                    this.m_partial_duration_test_finished = id_87_DB;
                    changed = true;
                }

                if (this.m_function_test_finished != id_87_DE)
                {
                    this.m_function_test_finished = id_87_DE;
                    changed = true;
                }

                // All eight bits of part3 are independent flags.
                bool id_87_BB = ((part3 & (1 << 7)) != 0);
                bool id_87_CD = ((part3 & (1 << 6)) != 0);
                bool id_87_BC = ((part3 & (1 << 5)) != 0);
                bool id_87_BD = ((part3 & (1 << 4)) != 0);
                bool id_87_BE = ((part3 & (1 << 3)) != 0);
                bool id_87_CE = ((part3 & (1 << 2)) != 0);
                bool id_87_AF = ((part3 & (1 << 1)) != 0);
                bool id_87_AE = ((part3 & (1 << 0)) != 0);

                if (this.m_duration_test_not_passed != id_87_BB)
                {
                    this.m_duration_test_not_passed = id_87_BB;
                    changed = true;
                }

                if (this.m_function_test_not_passed != id_87_CD)
                {
                    this.m_function_test_not_passed = id_87_CD;
                    changed = true;
                }

                if (this.m_timeout_duration_test_occured != id_87_BC)
                {
                    this.m_timeout_duration_test_occured = id_87_BC;
                    changed = true;
                }

                if (this.m_timeout_function_test_occured != id_87_BD)
                {
                    this.m_timeout_function_test_occured = id_87_BD;
                    changed = true;
                }

                if (this.m_lamp_failure != id_87_BE)
                {
                    this.m_lamp_failure = id_87_BE;
                    changed = true;
                }

                if (this.m_battery_failure != id_87_CE)
                {
                    this.m_battery_failure = id_87_CE;
                    changed = true;
                }

                if (this.m_battery_operate_duration_too_short != id_87_AF)
                {
                    this.m_battery_operate_duration_too_short = id_87_AF;
                    changed = true;
                }

                if (this.m_converter_failure != id_87_AE)
                {
                    this.m_converter_failure = id_87_AE;
                    changed = true;
                }

                // The fourth byte is kept as is without decoding.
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
