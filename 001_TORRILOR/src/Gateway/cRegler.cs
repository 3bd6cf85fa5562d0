/*
 * Holds the settings and readings of one numbered cRegler, each exposed by a read-only property.
 * Nullable fields stand for values not yet known, and most byte values also have a ...Text
 * property that prints the number or an empty string when it is null. Slave offsets are kept as
 * enum steps of 20 percent and turned into signed percent texts. Linked sensors sit in the public
 * m_assigned_sensors list.
 */
using System.Collections.Generic;

namespace TORRILOR.Gateway
{
    public class cRegler
    {
        public enum eAmplifyingFactor
        {
            LOW = 0,
            MIDDLE = 1,
            HIGH = 2,
        }

        public enum eStatus
        {
            INACTIVE = 0,
            ACTIVE = 1,
        }

        /// <summary>
        /// Each step is 20 percent, with value n meaning n*20-100 percent, so PLUS_0 at 5 is the
        /// midpoint; SlaveOffsetText and SlaveOffsetTextArray depend on this order.
        /// </summary>
        public enum eSlaveOffsets
        {
            MINUS_100 = 0,
            MINUS_80 = 1,
            MINUS_60 = 2,
            MINUS_40 = 3,
            MINUS_20 = 4,
            PLUS_0 = 5,
            PLUS_20 = 6,
            PLUS_40 = 7,
            PLUS_60 = 8,
            PLUS_80 = 9,
            PLUS_100 = 10,
        }

        public enum eActualValueMode
        {
            LOWEST = 0,
            AVERAGE = 1,
            HIGHEST = 2
        }

        internal int m_number = -1;
        internal string m_name = "";

        /// <summary>
        /// null means not known; the matching ...Text getter returns an empty string for it.
        /// </summary>
        internal eAmplifyingFactor? m_amplifying_factor = null;
        internal eSlaveOffsets? m_slave_offset = null;
        internal bool? m_calibration_active = null;
        internal byte? m_daylight_compensation_factor = null;
        internal byte? m_target_value = null;
        internal byte? m_current_target_value = null;
        internal byte? m_actual_value = null;
        internal eActualValueMode? m_actual_value_mode = null;
        internal byte? m_set_value = null;
        internal byte? m_calibrated_dayvalue = null;
        internal eStatus? m_slave_offset_status = null;

        /// <summary>
        /// Public list; this class only creates it and never reads or fills it itself.
        /// </summary>
        public List<cSensor> m_assigned_sensors = new List<cSensor>();

        internal cRegler(int number, string name)
        {
            m_number = number;
            m_name = name;
        }

        public int Number
        {
            get { return m_number; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public eAmplifyingFactor? AmplifyingFactor
        {
            get { return m_amplifying_factor; }
        }

        public eSlaveOffsets? SlaveOffset
        {
            get { return m_slave_offset; }
        }

        public string SlaveOffsetText
        {
            get
            {
                // A null SlaveOffset matches no case and falls through to the empty string, as
                // does a cast value outside 0 to 10.
                switch (SlaveOffset)
                {
                    case eSlaveOffsets.MINUS_100:
                    case eSlaveOffsets.MINUS_80:
                    case eSlaveOffsets.MINUS_60:
                    case eSlaveOffsets.MINUS_40:
                    case eSlaveOffsets.MINUS_20:
                        {
                            // Negative steps carry their own minus sign, e.g. MINUS_60 (2) gives
                            // 2*20-100 = -60, printed "-60 %".
                            int val = ((int)SlaveOffset.Value * 20) - 100;
                            return val + " %";
                        }
                    case eSlaveOffsets.PLUS_0:                    
                    case eSlaveOffsets.PLUS_20:
                    case eSlaveOffsets.PLUS_40:
                    case eSlaveOffsets.PLUS_60:
                    case eSlaveOffsets.PLUS_80:
                    case eSlaveOffsets.PLUS_100:
                        {
                            // Non-negative steps get an explicit plus, e.g. PLUS_40 (7) gives "+40
                            // %" and PLUS_0 gives "+0 %".
                            int val = ((int)SlaveOffset.Value * 20) - 100;
                            return "+" + val + " %";
                        }
                }

                return "";
            }
        }

        public string[] SlaveOffsetTextArray
        {
            get
            {
                // Built fresh on each call, with index i holding the text for eSlaveOffsets value
                // i, so a selected index maps straight to the enum; the entries match what
                // SlaveOffsetText prints.
                string[] ReturnValue =
                {
                    (-100).ToString() + " %",
                    (-80).ToString()  + " %",
                    (-60).ToString()  + " %",
                    (-40).ToString()  + " %",
                    (-20).ToString()  + " %",
                    "+" + 0.ToString()   + " %",
                    "+" + 20.ToString()  + " %",
                    "+" + 40.ToString()  + " %",
                    "+" + 60.ToString()  + " %",
                    "+" + 80.ToString()  + " %",
                    "+" + 100.ToString() + " %",
                };

                return ReturnValue;
            }
        }

        public bool? CalibrationActive
        {
            get { return m_calibration_active; }
        }

        public byte? DaylightCompensationFactor
        {
            get { return m_daylight_compensation_factor; }
        }

        public string DaylightCompensationFactorText
        {
            get 
            {
                if (DaylightCompensationFactor != null)
                {
                    // ToString on the nullable byte prints the plain decimal number, e.g. 200
                    // gives "200".
                    return DaylightCompensationFactor.ToString();
                }

                return "";
            }
        }


        public byte? TargetValue
        {
            get { return m_target_value; }
        }

        public string TargetValueText
        {
            get 
            {
                if (TargetValue != null)
                {
                    return TargetValue.ToString();
                }

                return "";
            }
        }

        public byte? CurrentTargetValue
        {
            get { return m_current_target_value; }
        }

        public string CurrentTargetValueText
        {
            get
            {
                if (CurrentTargetValue != null)
                {
                    return CurrentTargetValue.ToString();
                }

                return "";
            }
        }

        public byte? ActualValue
        {
            get { return m_actual_value; }
        }

        public string ActualValueText
        {
            get
            {
                if (ActualValue != null)
                {
                    return ActualValue.ToString();
                }

                return "";
            }
        }

        public eActualValueMode? ActualValueMode
        {
            get { return m_actual_value_mode; }
        }

        public byte? SetValue
        {
            get { return m_set_value; }
        }

        public string SetValueText
        {
            get
            {
                if (SetValue != null)
                {
                    return SetValue.ToString();
                }

                return "";
            }
        }

        public byte? CalibratedDayvalue
        {
            get { return m_calibrated_dayvalue; }
        }

        public string CalibratedDayvalueText
        {
            get
            {
                if (CalibratedDayvalue != null)
                {
                    return CalibratedDayvalue.ToString();
                }

                return "";
            }
        }

        public eStatus? SlaveOffsetStatus
        {
            get { return m_slave_offset_status; }
        }
    }
}
