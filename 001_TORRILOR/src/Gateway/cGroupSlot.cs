/*
 * Represents one group of a gateway: its number and name, optional status values, an optional
 * cRegler and the list of member ballast slots. Nullable fields stand for values not yet known.
 * The status getters also hide a status when its matching mode is off, and Regler is returned only
 * while m_zusatzfunktion is LICHTREGLER. The Any... properties scan the member list, skip null
 * entries, stop at the first match and return false for an empty list.
 */
using System.Collections.Generic;

namespace TORRILOR.Gateway
{  
    public class cGroupSlot
    {
        /// <summary>
        /// Read only by Selected; it is independent of IndirectSelected, which is derived from the
        /// member ballasts.
        /// </summary>
        internal bool m_is_selected = false;

        internal int m_number = -1;
        internal string m_name = "";

        /// <summary>
        /// null means not known, and BrightnessText prints an empty string for it; Brightness is
        /// the only public setter in this class.
        /// </summary>
        internal byte? m_brightness = null;
        internal eStatus? m_zwangsfuehrung_status = null;
        internal eStatus? m_sperren_status = null;
        internal bool? m_treppenlicht = null;
        internal eTreppenlichtStatus? m_treppenlicht_status = null;
        internal eZusatzfunktion? m_zusatzfunktion = null;
        internal eZusatzfunktionStatus? m_zusatzfunktion_status = null;

        /// <summary>
        /// Set only by the three-argument constructor, otherwise null; even when set, Regler hides
        /// it unless m_zusatzfunktion is LICHTREGLER.
        /// </summary>
        internal cRegler m_regler;

        /// <summary>
        /// Public, so other code adds members directly; entries may be null, and the Any... getters
        /// skip them.
        /// </summary>
        public List<cBallastSlot> m_ballast_members = new List<cBallastSlot>();

        public enum eStatus
        {
            INACTIVE = 0,
            ACTIVE = 1,
        }

        public enum eTreppenlichtStatus
        {
            INACTIVE = 0,
            STANDBY = 1,
            ACTIVE = 2,
            BASIC_BRIGHTNESS = 3,
        }

        public enum eZusatzfunktion
        {
            NONE = 0,
            SLAVE = 1,
            SEQUENCE = 2,
            LICHTREGLER = 3,
        }

        public enum eZusatzfunktionStatus
        {
            INACTIVE = 0,
            STANDBY = 1,
            ACTIVE = 2,
        }

        internal cGroupSlot(int number, string name)
        {
            m_number = number;
            m_name = name;
        }

        internal cGroupSlot(int number, string name, cRegler regler)
        {
            m_number = number;
            m_name = name;

            m_regler = regler;
        }

        public int Number
        {
            get { return m_number; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public bool Selected
        {
            get { return m_is_selected; }
        }

        /// <summary>
        /// True when any member ballast is selected, whether or not the group itself is selected.
        /// </summary>
        public bool IndirectSelected
        {
            get
            {
                return AnyBallastIsSelected;
            }
        }

        public bool AnyBallastIsExistent
        {
            get
            {
                foreach (cBallastSlot iBallastSlot in m_ballast_members)
                {
                    if (iBallastSlot == null)
                    {
                        continue;
                    }

                    if (iBallastSlot.Exist == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool AnyBallastIsMonitored
        {
            get
            {
                foreach (cBallastSlot iBallastSlot in m_ballast_members)
                {
                    if (iBallastSlot == null)
                    {
                        continue;
                    }

                    if (iBallastSlot.Monitored == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool AnyBallastHasLampFailure
        {
            get
            {
                foreach (cBallastSlot iBallastSlot in m_ballast_members)
                {
                    if (iBallastSlot == null)
                    {
                        continue;
                    }

                    if (iBallastSlot.LampFailure == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool AnyBallastIsOn
        {
            get
            {
                foreach (cBallastSlot iBallastSlot in m_ballast_members)
                {
                    if (iBallastSlot == null)
                    {
                        continue;
                    }

                    if (iBallastSlot.Brightness > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool AnyBallastHasMonitorFailure
        {
            get
            {
                foreach (cBallastSlot iBallastSlot in m_ballast_members)
                {
                    if (iBallastSlot == null)
                    {
                        continue;
                    }

                    if (iBallastSlot.MonitorFailure == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool AnyBallastHasMonitorFailureNoConverterCheck
        {
            get
            {
                foreach (cBallastSlot iBallastSlot in m_ballast_members)
                {
                    if (iBallastSlot == null)
                    {
                        continue;
                    }

                    if (iBallastSlot.MonitorFailureNoConverterCheck == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool AnyBallastIsSelected
        {
            get
            {
                foreach (cBallastSlot iBallastSlot in m_ballast_members)
                {
                    if (iBallastSlot == null)
                    {
                        continue;
                    }

                    if (iBallastSlot.Selected == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public byte? Brightness
        {
            get { return m_brightness; }
            set { m_brightness = value; }
        }

        public string BrightnessText
        {
            get 
            {
                if (Brightness != null)
                {
                    // Converting to double first keeps the fraction, e.g. 128 gives 128*100/255 ≈
                    // 50.2 rather than 50 before RoundWithZeroProtection rounds it; the text is
                    // the raw 0–255 value followed by the percent in parentheses.
                    double brightness_percent = Brightness.Value;
                    brightness_percent = SupportLibrary.Numbers.cNumbers.RoundWithZeroProtection(brightness_percent * 100 / 255);

                    return Brightness + " (" + brightness_percent + " %)";
                }

                return "";
            }
        }
        public eStatus? ZwangsfuehrungStatus
        {
            get { return m_zwangsfuehrung_status; }
        }

        public eStatus? SperrenStatus
        {
            get { return m_sperren_status; }
        }

        public bool? Treppenlicht
        {
            get { return m_treppenlicht; }
        }

        public eTreppenlichtStatus? TreppenlichtStatus
        {
            get 
            {
                // Reported only while m_treppenlicht is true; false or null both give null,
                // whatever m_treppenlicht_status holds.
                if (m_treppenlicht == true)
                {
                    return m_treppenlicht_status;
                }

                return null;
            }
        }

        public eZusatzfunktion? Zusatzfunktion
        {
            get { return m_zusatzfunktion; }
        }

        public eZusatzfunktionStatus? ZusatzfunktionStatus
        {
            get 
            {
                // Both null and NONE give null here, hiding any stored m_zusatzfunktion_status.
                if ((m_zusatzfunktion != null) && (m_zusatzfunktion != eZusatzfunktion.NONE))
                {
                    return m_zusatzfunktion_status;
                }

                return null;
            }
        }

        public cRegler Regler
        {
            get 
            {
                // Only a LICHTREGLER group exposes its cRegler; for any other or unknown
                // m_zusatzfunktion the result is null even if m_regler is set.
                if (m_zusatzfunktion == eZusatzfunktion.LICHTREGLER)
                {
                    return m_regler;
                }

                return null;
            }
        }
    }
}
