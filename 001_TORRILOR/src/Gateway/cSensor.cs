/*
 * Holds one numbered sensor with a nullable reading, amplifying factor and m_regler_assignment,
 * each exposed through a read-only property; ValueText prints the reading, or an empty string when
 * it is null.
 */
namespace TORRILOR.Gateway
{
    public class cSensor
    {
        /// <summary>
        /// Has the same names and values as cRegler.eAmplifyingFactor but is a distinct type, so
        /// moving a value between the two needs a cast.
        /// </summary>
        public enum eAmplifyingFactor
        {
            LOW = 0,
            MIDDLE = 1,
            HIGH = 2,
        }

        internal int m_number = -1;
        internal string m_name = "";

        internal byte? m_value = null;
        internal eAmplifyingFactor? m_amplifying_factor = null;
        internal byte? m_regler_assignment = null;

        internal cSensor(int number, string name)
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

        public byte? Value
        {
            get { return m_value; }
        }

        public string ValueText
        {
            get
            {
                if (Value != null)
                {
                    return Value.ToString();
                }

                return "";
            }
        }

        public eAmplifyingFactor? AmplifyingFactor
        {
            get { return m_amplifying_factor; }
        }

        public byte? ReglerAssignment
        {
            get { return m_regler_assignment; }
        }
    }
}
