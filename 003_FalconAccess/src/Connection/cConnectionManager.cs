/*
 * Turns the raw connection entries returned by cEIBAInteropWrapper into cConnectionSetting values,
 * and maps a setting back to its raw entry. ShowManager and GetConnectionList wrap each raw object
 * in a cConnectionSetting and keep only those that pass IsValid. GetConnection goes the other way:
 * it rescans the live list for the raw object whose name and guid match. Every call asks the
 * wrapper afresh, so until cEIBAInteropWrapper.LoadAssembly succeeds the wrapper yields null and
 * these methods return null or false.
 */
namespace FalconAccess.Connection {
    static class cConnectionManager
    {
        /// <summary>
        /// Returns null in two cases: when the wrapper yields nothing, since null builds an empty
        /// setting, and when the chosen entry lacks a name or guid. Callers therefore see a single
        /// "no choice" result.
        /// </summary>
        internal static cConnectionSetting ShowManager()
        {
            object edi_setting = EIBAInteropWrapper.cEIBAInteropWrapper.ShowManager();
            cConnectionSetting connection_setting = new cConnectionSetting(edi_setting);
            if (connection_setting.IsValid()) return connection_setting;
            return null;
        }

        internal static cConnectionSetting[] GetConnectionList()
        {
            object[] falcon_connection_list = EIBAInteropWrapper.cEIBAInteropWrapper.GetConnectionList();
            if (falcon_connection_list != null)
            {
                System.Collections.Generic.List<cConnectionSetting> connection_setting_list = new System.Collections.Generic.List<cConnectionSetting>();
                for (int i = 0; i < falcon_connection_list.Length; i++)
                {
                    cConnectionSetting connection_setting = new cConnectionSetting(falcon_connection_list[i]);
                    if (connection_setting.IsValid()) connection_setting_list.Add(connection_setting);
                }
                // Returns null rather than an empty array when no entry is valid, e.g. three raw
                // entries that all fail IsValid.
                if (connection_setting_list.Count > 0) return connection_setting_list.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Matches on name and guid only and ignores parameters and flags; the first match in list
        /// order wins. falcon_connection_instance is left untouched when false is returned.
        /// </summary>
        internal static bool GetConnection(cConnectionSetting setting, ref object falcon_connection_instance)
        {
            object[] falcon_connection_list = EIBAInteropWrapper.cEIBAInteropWrapper.GetConnectionList();
            if (falcon_connection_list != null)
            {
                for (int i = 0; i < falcon_connection_list.Length; i++)
                {
                    if (setting.Equals(falcon_connection_list[i]))
                    {
                        falcon_connection_instance = falcon_connection_list[i];
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Value holder for one connection entry; only m_name and m_guidEdi take part in equality,
    /// validity and hashing.
    /// </summary>
    public class cConnectionSetting
    {
        public string m_name = "";
        public System.Guid m_guidEdi = new System.Guid();
        public string m_parameters = "";
        public int m_flags = 0;

        /// <summary>
        /// Reads the four values from a raw interop connection entry, or copies them from another
        /// setting. Null input, a value of any other type, or a caught exception leaves the empty
        /// name and empty guid defaults, which IsValid rejects.
        /// </summary>
        internal cConnectionSetting(object setting_or_connection)
        {
            if (setting_or_connection != null)
            {
                try
                {
                    if (setting_or_connection.GetType() == typeof(cConnectionSetting)) // copy constructur
                    {
                        m_name = ((cConnectionSetting)setting_or_connection).m_name;
                        m_guidEdi = ((cConnectionSetting)setting_or_connection).m_guidEdi;
                        m_parameters = ((cConnectionSetting)setting_or_connection).m_parameters;
                        m_flags = ((cConnectionSetting)setting_or_connection).m_flags;
                    }
                    else
                    {
                        EIBAInteropWrapper.cEIBAInteropWrapper.GetFalconConnectionValues(ref m_name, ref m_guidEdi, ref m_parameters, ref m_flags, setting_or_connection);
                    }
                }
                catch
                {

                }
            }
        }

        public cConnectionSetting(string name, System.Guid guid, string parameters, int flags)
        {
            m_name = name;
            m_guidEdi = guid;
            m_parameters = parameters;
            m_flags = flags;
        }


        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Built from the name and guid, the two fields Equals compares, so equal settings hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (m_name ?? "").GetHashCode() ^ m_guidEdi.GetHashCode();
        }

        /// <summary>
        /// Compares name and guid with either another setting or a raw interop entry, so two
        /// settings that differ only in m_parameters or m_flags are equal. Returns false when this
        /// setting is invalid, obj is null, its values cannot be read, or an exception is thrown.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (IsValid() && obj != null)
            {
                try
                {
                    if ((obj.GetType() == typeof(cConnectionSetting)))
                    {
                        cConnectionSetting setting = (cConnectionSetting)obj;

                        return Equals(setting.m_name, setting.m_guidEdi);
                    }
                    else
                    {
                        string name = "";
                        System.Guid guidEdi = new System.Guid();
                        string parameters = "";
                        int flags = 0;
                        if (EIBAInteropWrapper.cEIBAInteropWrapper.GetFalconConnectionValues(ref name, ref guidEdi, ref parameters, ref flags, obj))
                        {
                            return Equals(name, guidEdi);
                        }
                    }
                }
                catch
                {

                }
            }
            return false;
        }

        /// <summary>
        /// The name comparison is case-sensitive and ordinal, so "USB" does not match "usb". An
        /// invalid setting never equals anything.
        /// </summary>
        public bool Equals(string name, System.Guid guid)
        {
            if (IsValid())
            {
                if (m_name.Equals(name) && m_guidEdi.Equals(guid))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Valid only with both a non-empty name and a non-empty guid; e.g. name "Bus" with
        /// Guid.Empty is invalid.
        /// </summary>
        public bool IsValid()
        {
            if (!m_name.Equals(""))
            {
                if (!m_guidEdi.Equals(new System.Guid()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Goes through the copy branch of the internal constructor; the fields are strings, a Guid
        /// struct and an int, so the copy shares no mutable state.
        /// </summary>
        public cConnectionSetting GetCopy()
        {
            return (new cConnectionSetting(this));
        }
    }
}
