/*
 * Wraps a FalconAccess connection setting and checks it for validity in every public member. A
 * null or invalid setting makes Equals false, GetHashCode zero, ToString empty and GetCopy a
 * wrapper around null. The string constructor parses guid and flags leniently, falling back to a
 * default Guid and zero.
 */
namespace TORRILOR
{
    using System;

    public class cConnectionSettingTORRILOR
    {
        internal FalconAccess.Connection.cConnectionSetting m_setting;

        internal cConnectionSettingTORRILOR(FalconAccess.Connection.cConnectionSetting setting)
        {
            m_setting = setting;
        }

        /// <summary>
        /// Unparseable input falls back instead of throwing: for example, flags "abc" becomes 0 and
        /// a malformed guid becomes new Guid().
        /// </summary>
        internal cConnectionSettingTORRILOR(string name, string guid, string parameters, string flags)
        {
            Guid parsed_guid;
            try
            {
                parsed_guid = new Guid(guid);
            }
            catch
            {
                parsed_guid = new Guid();
            }
            int parsed_flags;
            try
            {
                parsed_flags = Convert.ToInt32(flags);
            }
            catch
            {
                parsed_flags = 0;
            }
            m_setting = new FalconAccess.Connection.cConnectionSetting(name, parsed_guid, parameters, parsed_flags);
        }

        public override bool Equals(object obj)
        {
            if (IsValid() && obj != null)
            {
                // Only an exact runtime type match unwraps the other setting. Any other object
                // goes to the setting's own Equals, so a bare cConnectionSetting may compare equal
                // to this wrapper.
                if (object.ReferenceEquals(obj.GetType(), GetType()))
                {
                    return m_setting.Equals(((cConnectionSettingTORRILOR) obj).m_setting);
                }
                return m_setting.Equals(obj);
            }
            return false;
        }

        public cConnectionSettingTORRILOR GetCopy()
        {
            if (IsValid())
            {
                return new cConnectionSettingTORRILOR(m_setting.GetCopy());
            }
            // An invalid source gives a wrapper around null, which is itself invalid.
            return new cConnectionSettingTORRILOR(null);
        }

        public override int GetHashCode()
        {
            // Equal wrappers compare their settings, so they take the setting's hash.
            if (IsValid())
            {
                return m_setting.GetHashCode();
            }
            return 0;
        }

        public bool IsValid()
        {
            // The null test comes first, so m_setting.IsValid is never called on null.
            return ((m_setting != null) && m_setting.IsValid());
        }

        public override string ToString()
        {
            if (IsValid())
            {
                return m_setting.ToString();
            }
            return "";
        }
    }
}
