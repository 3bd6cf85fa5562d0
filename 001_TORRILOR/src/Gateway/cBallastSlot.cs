/*
 * Represents one numbered, named position on an output that holds a replaceable cBallast together
 * with its group memberships, monitoring flags and selection flag. Ballast-related getters forward
 * to the held cBallast and fall back to false, null or empty text when it is null. Number, Name,
 * memberships and monitoring flags belong to the slot itself. MonitorFailure combines existence,
 * emergency capability and the two monitoring flags into one indicator.
 */
using System.Collections.Generic;
using SupportLibrary.Numbers;

namespace TORRILOR.Gateway
{
    public class cBallastSlot
    {
        public cBallast m_ballast;
        /// <summary>
        /// Holds the group objects themselves; cOutput keeps this list and each group's
        /// m_ballast_members in step.
        /// </summary>
        public List<cGroupSlot> m_group_memberships = new List<cGroupSlot>();

        internal int m_number = -1;
        internal string m_name = "";

        internal bool m_is_monitored;
        internal bool m_is_converter_monitored;
        internal bool m_has_monitor_failure;
        internal bool m_has_converter_monitor_failure;
        internal bool m_is_selected;

        public bool Exist
        {
            get { return (m_ballast != null) && m_ballast.Exist; }
        }

        public bool LampFailure
        {
            get { return (m_ballast != null) && m_ballast.LampFailure; }
        }

        public bool Conflict
        {
            get { return (m_ballast != null) && m_ballast.Conflict; }
        }

        public bool EmergencyCapable
        {
            get { return (m_ballast != null) && m_ballast.EmergencyCapable; }
        }

        public byte? Brightness
        {
            get 
            {
                if (m_ballast != null)
                {
                    return m_ballast.Brightness;
                }

                return null;
            }
        }

        public string BrightnessText
        {
            get 
            {
                if (m_ballast != null)
                {
                    return m_ballast.BrightnessText;
                }

                return "";
            }
        }

        public int Number
        {
            get { return m_number; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public bool Monitored
        {
            get { return m_is_monitored; }
        }

        public bool ConverterMonitored
        {
            get { return m_is_converter_monitored; }
        }

        /// <summary>
        /// Case by case: an existing emergency-capable ballast fails when it is monitored but not
        /// converter monitored, and an existing ordinary ballast fails when it is both. A slot
        /// without an existing ballast fails whenever m_is_monitored is set, because the two checks
        /// below cover both values of the converter flag.
        /// </summary>
        public bool MonitorFailure
        {
            get
            {
                if(this.Exist)
                {
                    if(this.EmergencyCapable)
                    {
                        if(m_is_monitored && !m_is_converter_monitored)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if(m_is_monitored && m_is_converter_monitored)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if(m_is_monitored && m_is_converter_monitored)
                    {
                        return true;
                    }

                    if(m_is_monitored && !m_is_converter_monitored)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool MonitorFailureNoConverterCheck
        {
            get
            {
                // Ignores the converter flag and emergency capability: only a monitored slot whose
                // ballast does not exist counts.
                if((!this.Exist) && (m_is_monitored))
                {
                    return true;
                }

                return false;
            }
        }

        public bool Selected
        {
            get { return m_is_selected; }
        }

        /// <summary>
        /// A slot can be indirectly selected through a selected group while its own m_is_selected
        /// is false.
        /// </summary>
        public bool IndirectSelected
        {
            get { return this.AnyGroupIsSelected; }
        }

        public bool AnyGroupIsSelected
        {
            get
            {
                // Null entries are skipped, and an empty list gives false.
                foreach (cGroupSlot gs in m_group_memberships)
                {
                    if(gs != null)
                    {
                        if(gs.Selected)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

         internal cBallastSlot(int number, string name)
        {
            this.m_number   = number;
            this.m_name     = name;

            // Each slot starts with its own fresh, non-existent ballast, so m_ballast is non-null
            // unless it is later replaced.
            this.m_ballast  = new cBallast();
        }

        /// <summary>
        /// Matches by group Number, not by object identity.
        /// </summary>
        internal bool IsGroupMember(int group_number)
        {
            foreach (cGroupSlot gs in this.m_group_memberships)
            {
                if ((gs != null) && (gs.Number == group_number)) return true;
            }

            return false;
        }
    }
}
