/*
 * Drives an interop assembly loaded at run time through SupportLibrary reflection helpers,
 * covering connection setup, property access, group data, network management and memory access.
 * LoadAssembly must run first: it loads the assembly and resolves the type handles kept in the
 * static fields. While m_falcon is null, every other entry point except the three enum converters
 * returns null or false. Created instances travel as plain object. A typical path is
 * CreateLicensedConnectionObject, SetupConnection, OpenConnection with an entry from
 * GetConnectionList, a Create...Class helper bound to that connection, and finally
 * CloseConnection. Failures come back as null or false rather than as exceptions.
 */
namespace FalconAccess.EIBAInteropWrapper {
    public static class cEIBAInteropWrapper
    {
        /// <summary>
        /// Null until LoadAssembly succeeds, and every guarded method checks it first. The Type
        /// fields below hold handles resolved from this assembly, and the instance checks compare
        /// against them by exact type.
        /// </summary>
        private static System.Reflection.Assembly m_falcon;
        private static System.Type m_IConnection;
        private static System.Type m_ConnectionManagerClass;
        private static System.Type m_FalconConnection;
        private static System.Type m_ConnectionObjectFactory;
        private static System.Type m_PropertyAccessClass;
        private static System.Type m_NetworkManagementClass;
        private static System.Type m_MemoryAccessClass;
        private static System.Type m_EibPropertyDataType;
        private static System.Type m_ConnectionMode;
        private static System.Type m_DeviceOpenError;
        private static System.Type m_GroupDataClass;
        private static System.Type m_ConfirmedGroupDataClass;
        private static System.Type m_Priority;


        #region General
        /// <summary>
        /// Returns false with error_msg set when loading fails. LoadWithPartialName returns null
        /// for a missing assembly, so the first GetType call throws and lands in the catch, which
        /// resets m_falcon. A type name that Assembly.GetType does not find leaves its field null
        /// without failing the load.
        /// </summary>
        public static bool LoadAssembly(ref string error_msg)
        {
            try
            {
                m_falcon = System.Reflection.Assembly.LoadWithPartialName("EIBA.Interop.Falcon");

                m_IConnection = m_falcon.GetType("EIBA.Interop.Falcon.IConnection");
                m_ConnectionManagerClass = m_falcon.GetType("EIBA.Interop.Falcon.ConnectionManagerClass");
                m_FalconConnection = m_falcon.GetType("EIBA.Interop.Falcon.FalconConnection");
                m_ConnectionObjectFactory = m_falcon.GetType("EIBA.Interop.Falcon.ConnectionObjectFactory");
                m_PropertyAccessClass = m_falcon.GetType("EIBA.Interop.Falcon.PropertyAccessClass");
                m_NetworkManagementClass = m_falcon.GetType("EIBA.Interop.Falcon.NetworkManagementClass");
                m_MemoryAccessClass = m_falcon.GetType("EIBA.Interop.Falcon.MemoryAccessClass");
                m_EibPropertyDataType = m_falcon.GetType("EIBA.Interop.Falcon.EibPropertyDataType");
                m_ConnectionMode = m_falcon.GetType("EIBA.Interop.Falcon.ConnectionMode");
                m_DeviceOpenError = m_falcon.GetType("EIBA.Interop.Falcon.DeviceOpenError");
                m_GroupDataClass = m_falcon.GetType("EIBA.Interop.Falcon.GroupDataClass");
                m_ConfirmedGroupDataClass = m_falcon.GetType("EIBA.Interop.Falcon.ConfirmedGroupDataClass");
                m_Priority = m_falcon.GetType("EIBA.Interop.Falcon.Priority");
            }
            catch (System.Exception err)
            {
                m_falcon = null;
                error_msg = err.Message;
                return false;
            }
                        
            return true;
        }

        /// <summary>
        /// Local names for the property data types; GetEIBAPropertyDataType maps each one to the
        /// interop enum value of the matching PT_ name, and UNDEFINED or any out-of-range value to
        /// PT_UNDEFINED.
        /// </summary>
        public enum ePropertyDataType {UNSIGNED_CHAR, UNSIGNED_INT, CHAR_BLOCK, SHORT_CHAR_BLOCK, GENERIC_03, UNDEFINED};
        #endregion

        #region ConnectionManager
        /// <summary>
        /// Creates a fresh manager object on each call and returns whatever its GetConnection call
        /// yields; returns null when the assembly is not loaded or the call throws.
        /// </summary>
        internal static object ShowManager()
        {
            if (m_falcon == null) return null;
            
            object connection_manager_class;
            try
            {
                connection_manager_class = SupportLibrary.Reflection.cReflection.CreateInstance(m_ConnectionManagerClass);
                return SupportLibrary.Reflection.cReflection.InvokeMethod("GetConnection", new object[] { "", 1 }, connection_manager_class);
            }
            catch (System.Exception)
            {
            }            
            return null;
        }

        /// <summary>
        /// Returns null instead of an empty array when there are no entries. If any call throws,
        /// the entries already read are discarded.
        /// </summary>
        internal static object[] GetConnectionList()
        {
            if (m_falcon == null) return null;

            object connection_manager_class;
            try
            {
                connection_manager_class = SupportLibrary.Reflection.cReflection.CreateInstance(m_ConnectionManagerClass);
                // Entries are fetched with Item at indices 0 to Count-1; e.g. Count 3 calls
                // Item(0), Item(1) and Item(2).
                int count = SupportLibrary.Reflection.cReflection.GetProperty<int>("Count", connection_manager_class);
                System.Collections.Generic.List<object> falcon_list = new System.Collections.Generic.List<object>();
                for (int i = 0; i < count; i++)
                {
                    object edi_setting = SupportLibrary.Reflection.cReflection.InvokeMethod("Item", new object[] { i }, connection_manager_class);
                    falcon_list.Add(edi_setting);
                }
                if (falcon_list.Count > 0) return falcon_list.ToArray();
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Fills the four ref values from the members of a raw connection entry. It returns false
        /// without touching them unless the assembly is loaded and the object's type is exactly the
        /// connection entry type. Exceptions from the reads are not caught here; the callers shown
        /// wrap this call in try blocks.
        /// </summary>
        internal static bool GetFalconConnectionValues(ref string Name, ref System.Guid guidEdi, ref string Parameters, ref int fcmfFlags, object falcon_connection_instance)
        {
            if (m_falcon == null) return false;
            if (falcon_connection_instance == null) return false;
            if (falcon_connection_instance.GetType() != m_FalconConnection) return false;

            Name = SupportLibrary.Reflection.cReflection.GetValue<string>("Name", falcon_connection_instance);
            guidEdi = SupportLibrary.Reflection.cReflection.GetValue<System.Guid>("guidEdi", falcon_connection_instance);
            Parameters = SupportLibrary.Reflection.cReflection.GetValue<string>("Parameters", falcon_connection_instance);
            fcmfFlags = SupportLibrary.Reflection.cReflection.GetValue<int>("fcmfFlags", falcon_connection_instance);

            return true;
        }
        #endregion



        #region Connection
        internal static object CreateLicensedConnectionObject(string license, string computername)
        {
            if (m_falcon == null) return null;
            
            try
            {
                // Called as a static factory method, with a null target plus the factory type;
                // returns null on any failure.
                object obj = SupportLibrary.Reflection.cReflection.InvokeMethod("CreateLicensedConnectionObject", new object[] { license, computername }, null, m_ConnectionObjectFactory);
                return obj;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Sets the optional target address and then the connection mode through the IConnection
        /// interface. Returns true only if every attempted property set reported success.
        /// </summary>
        internal static bool SetupConnection(string address, bool connection_less, object connection_instance)
        {
            if (m_falcon == null) return false;
            if (connection_instance == null) return false;

            try
            {
                bool ret  = true;
                if (address != null)
                {
                    // Normalises separators to dots: "1-1 5" becomes "1-1.5" after the space step
                    // and "1.1.5" after the dash step. A slash is not replaced.
                    address = address.Replace(" ", ".");
                    address = address.Replace("-", ".");
                    address = address.Replace(",", ".");
                    address = address.Replace(";", ".");
                    address = address.Replace(":", ".");
                    // A null or empty address skips TargetAddress and leaves the object's current
                    // value, but the mode is still set below.
                    if (address != "")
                    {
                        ret &= SupportLibrary.Reflection.cReflection.SetProperty("TargetAddress", address, connection_instance, m_IConnection);
                    }
                }
                // ret accumulates with &=, so one failed set makes the result false.
                ret &= SupportLibrary.Reflection.cReflection.SetProperty("Mode", GetConnectionMode(connection_less), connection_instance, m_IConnection);
                return ret;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Opens connection_instance with the guid and parameters of a raw entry from
        /// GetConnectionList. mask_version is written only on success, from the FirmwareDescriptor
        /// property.
        /// </summary>
        internal static bool OpenConnection(object connection_instance, object falcon_connection_instance, ref int mask_version)
        {
            if (m_falcon == null) return false;
            if (connection_instance == null) return false;
            if (falcon_connection_instance == null) return false;
            if (falcon_connection_instance.GetType() != m_FalconConnection) return false;

            try
            {
                object open_result = null;

                string name = "";
                System.Guid guidEdi = new System.Guid();
                string parameters = "";
                int flags = -1;
                if (GetFalconConnectionValues(ref name, ref guidEdi, ref parameters, ref flags, falcon_connection_instance))
                {
                    // Guid.ToString() gives the hyphenated form without braces, so braces are
                    // added here. Success requires the result to be the no-error value checked by
                    // IsNoOpenError.
                    open_result = SupportLibrary.Reflection.cReflection.InvokeMethod("Open2", new object[] { "{" + guidEdi.ToString() + "}", parameters }, connection_instance, m_IConnection);
                    if (IsNoOpenError(open_result))
                    {
                        // Get mask version
                        mask_version = SupportLibrary.Reflection.cReflection.GetProperty<int>("FirmwareDescriptor", connection_instance, m_IConnection);
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Closes by setting Mode to the closed value from GetConnectionMode(null); returns true
        /// only when that set reports success.
        /// </summary>
        internal static bool CloseConnection(object connection_instance)
        {
            if (m_falcon == null) return false;
            if (connection_instance == null) return false;

            try
            {
                if (SupportLibrary.Reflection.cReflection.SetProperty("Mode", GetConnectionMode(null), connection_instance, m_IConnection))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }


        #endregion

        #region PropertyAccess
        internal static object GetEIBAPropertyDataType(ePropertyDataType type)
        {
            switch (type)
            {
                case ePropertyDataType.UNSIGNED_CHAR:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_EibPropertyDataType, "PT_UNSIGNED_CHAR");
                case ePropertyDataType.UNSIGNED_INT:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_EibPropertyDataType, "PT_UNSIGNED_INT");
                case ePropertyDataType.CHAR_BLOCK:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_EibPropertyDataType, "PT_CHAR_BLOCK");
                case ePropertyDataType.SHORT_CHAR_BLOCK:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_EibPropertyDataType, "PT_SHORT_CHAR_BLOCK");
                case ePropertyDataType.GENERIC_03:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_EibPropertyDataType, "PT_GENERIC_03");
                default:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_EibPropertyDataType, "PT_UNDEFINED");
            }
        }
        #endregion

        #region Connection

        /// <summary>
        /// Does not check m_falcon itself; SetupConnection and CloseConnection call it only after
        /// their own checks.
        /// </summary>
        internal static object GetConnectionMode(bool? connection_less)  // null - close, true - connectionless, false - with connection
        {
            if (connection_less == null)
            {
                return SupportLibrary.Enum.cEnum.GetEnum(m_ConnectionMode, "ConnectionModeClosed");
            }
            else if (connection_less == true)
            {
                return SupportLibrary.Enum.cEnum.GetEnum(m_ConnectionMode, "ConnectionModeRemoteConnectionless");
            }
            else
            {
                return SupportLibrary.Enum.cEnum.GetEnum(m_ConnectionMode, "ConnectionModeRemoteConnection");
            }
        }

        /// <summary>
        /// Success test for the Open2 result: the value must be exactly the open-error enum type,
        /// and its ToString name must be DeviceOpenErrorNoError. Null or any other type counts as
        /// an error.
        /// </summary>
        internal static bool IsNoOpenError(object open_result)
        {
            if (m_falcon == null) return false;
            if (open_result == null) return false;
            if (open_result.GetType() != m_DeviceOpenError) return false;

            try
            {
                if (open_result.ToString() == "DeviceOpenErrorNoError") return true;
            }
            catch
            {
            }
            return false;
        }

        #endregion

        #region PropertyAccess
        /// <summary>
        /// Creates a property access object, sets MaxRetries, then binds it to connection_instance.
        /// Only an exception produces null; the bool results of the two SetProperty calls are not
        /// checked.
        /// </summary>
        internal static object CreatePropertyAccessClass(int max_retries, object connection_instance)
        {
            if (m_falcon == null) return null;
            if (connection_instance == null) return null;

            try
            {
                object property_access_class_instance = SupportLibrary.Reflection.cReflection.CreateInstance(m_PropertyAccessClass);

                SupportLibrary.Reflection.cReflection.SetProperty("MaxRetries", max_retries, property_access_class_instance);
                SupportLibrary.Reflection.cReflection.SetProperty("Connection", connection_instance, property_access_class_instance);
                
                return property_access_class_instance;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the connection an access object was bound to; the exact-type check rejects group
        /// data, memory and network objects.
        /// </summary>
        internal static object GetPropertyAccessClassConnection(object property_access_class_instance)
        {
            if (m_falcon == null) return null;
            if (property_access_class_instance == null) return null;
            if (property_access_class_instance.GetType() != m_PropertyAccessClass) return null;

            try
            {
                return SupportLibrary.Reflection.cReflection.GetProperty("Connection", property_access_class_instance);
            }
            catch
            {
            }
            return null;
        }

        internal static object ReadPropertyAccess(object property_access_class_instance, int object_index, int property_id, ePropertyDataType property_data_type, int start_index, int num_elements)
        {
            if (m_falcon == null) return null;
            if (property_access_class_instance == null) return null;
            if (property_access_class_instance.GetType() != m_PropertyAccessClass) return null;

            try
            {
                // Arguments go to Read as object index, property id, converted data type, start
                // index and element count, and the raw Read result is returned.
                return SupportLibrary.Reflection.cReflection.InvokeMethod("Read", new object[] { object_index, property_id, GetEIBAPropertyDataType(property_data_type), start_index, num_elements }, property_access_class_instance);
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        internal static bool WritePropertyAccess(object property_access_class_instance, int object_index, int property_id, ePropertyDataType property_data_type, int start_index, int num_elements, object data, bool verify)
        {
            if (m_falcon == null) return false;
            if (property_access_class_instance == null) return false;
            if (property_access_class_instance.GetType() != m_PropertyAccessClass) return false;

            try
            {
                // true only means Write returned without throwing; COM and other exceptions both
                // yield false. verify is passed on unchanged.
                SupportLibrary.Reflection.cReflection.InvokeMethod("Write", new object[] { object_index, property_id, GetEIBAPropertyDataType(property_data_type), start_index, num_elements, data, verify }, property_access_class_instance);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (System.Exception)
            {
            }
            return false;
        }
        #endregion

        #region GroupData
        /// <summary>
        /// Maps 0 to 3 onto system, high, alarm and low priority; any other number, e.g. -1 or 4,
        /// gives the default priority.
        /// </summary>
        internal static object GetEIBAPriority(int priority)
        {
            switch (priority)
            {
                case 0:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_Priority, "PrioritySystem");
                case 1:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_Priority, "PriorityHigh");
                case 2:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_Priority, "PriorityAlarm");
                case 3:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_Priority, "PriorityLow");
                default:
                    return SupportLibrary.Enum.cEnum.GetEnum(m_Priority, "PriorityDefault");
            }
        }

        /// <summary>
        /// confirmed chooses between the two group data types, both of which the later group
        /// methods accept.
        /// </summary>
        internal static object CreateGroupDataClass(int max_retries, bool confirmed, object connection_instance)
        {
            if (m_falcon == null) return null;
            if (connection_instance == null) return null;

            try
            {
                object group_access_class_instance = null;
                if (confirmed)
                {
                    group_access_class_instance = SupportLibrary.Reflection.cReflection.CreateInstance(m_ConfirmedGroupDataClass);
                }
                else
                {
                    group_access_class_instance = SupportLibrary.Reflection.cReflection.CreateInstance(m_GroupDataClass);
                }
                SupportLibrary.Reflection.cReflection.SetProperty("Connection", connection_instance, group_access_class_instance);

                return group_access_class_instance;
            }
            catch
            {
            }
            return null;
        }

        internal static object GetGroupDataClassConnection(object group_access_class_instance)
        {
            if (m_falcon == null) return null;
            if (group_access_class_instance == null) return null;
            if (group_access_class_instance.GetType() != m_GroupDataClass && group_access_class_instance.GetType() != m_ConfirmedGroupDataClass) return null;

            try
            {
                return SupportLibrary.Reflection.cReflection.GetProperty("Connection", group_access_class_instance);
            }
            catch
            {
            }
            return null;
        }

        internal static object ReadGroupData(object group_access_class_instance, string group_address, int priority, int routing_count)
        {
            if (m_falcon == null) return null;
            if (group_access_class_instance == null) return null;
            if (group_access_class_instance.GetType() != m_GroupDataClass && group_access_class_instance.GetType() != m_ConfirmedGroupDataClass) return null;

            try
            {
                // Calls ReadSync with the group address string, the converted priority and the
                // routing count, and returns its raw result.
                return SupportLibrary.Reflection.cReflection.InvokeMethod("ReadSync", new object[] { group_address, GetEIBAPriority(priority), routing_count }, group_access_class_instance);
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        internal static bool WriteGroupData(object group_access_class_instance, string group_address, int priority, int routing_count, bool less_than_7bits, object data)
        {
            if (m_falcon == null) return false;
            if (group_access_class_instance == null) return false;
            if (group_access_class_instance.GetType() != m_GroupDataClass && group_access_class_instance.GetType() != m_ConfirmedGroupDataClass) return false;

            try
            {
                // Numeric payloads become space-separated decimal text before the call: byte[] {1,
                // 255} gives "1 255", int 42 gives "42", and an empty array gives "". Any other
                // type, such as a string, is passed unchanged. Null data throws on GetType and
                // returns false through the catch.
                if (data.GetType() == typeof(byte[]))
                {
                    string str = "";
                    foreach (byte b in (byte[])data)
                    {
                        str += b.ToString() + " ";
                    }
                    // Trim drops the space added after the last element.
                    data = str.Trim();
                }
                else if (data.GetType() == typeof(byte))
                {
                    string str = "";
                    str += ((byte)data).ToString();
                    data = str;
                }
                else if (data.GetType() == typeof(int[]))
                {
                    string str = "";
                    foreach (int b in (int[])data)
                    {
                        str += b.ToString() + " ";
                    }
                    data = str.Trim();
                }
                else if (data.GetType() == typeof(int))
                {
                    string str = "";
                    str += ((int)data).ToString();
                    data = str;
                }

                // less_than_7bits is passed through unchanged alongside the converted data.
                SupportLibrary.Reflection.cReflection.InvokeMethod("Write", new object[] { group_address, GetEIBAPriority(priority), routing_count, less_than_7bits, data }, group_access_class_instance);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        #endregion

        #region NetworkManagement
        /// <summary>
        /// Creates a network management object bound to connection_instance, for use with
        /// NetworkManagementClassIndividualAddressRead.
        /// </summary>
        internal static object CreateNetworkManagementClass(object connection_instance)
        {
            if (m_falcon == null) return null;
            if (connection_instance == null) return null;

            try
            {
                object network_management_class_instance = SupportLibrary.Reflection.cReflection.CreateInstance(m_NetworkManagementClass);
                SupportLibrary.Reflection.cReflection.SetProperty("Connection", connection_instance, network_management_class_instance);

                return network_management_class_instance;
            }
            catch
            {
            }
            return null;
        }

        internal static object NetworkManagementClassIndividualAddressRead(object network_management_class_instance)
        {
            if (m_falcon == null) return null;
            if (network_management_class_instance == null) return null;
            if (network_management_class_instance.GetType() != m_NetworkManagementClass) return null;

            try
            {
                // Invoked with a null argument array, i.e. no arguments; the raw result is
                // returned.
                return SupportLibrary.Reflection.cReflection.InvokeMethod("IndividualAddressRead", (object[])null, network_management_class_instance);
            }
            catch (System.Exception)
            {
            }
            return null;
        }
        #endregion

        #region MemoryAccess
        /// <summary>
        /// Same pattern as the other Create helpers: a new instance with Connection set, or null on
        /// an exception.
        /// </summary>
        internal static object CreateMemoryAccessClass(object connection_instance)
        {
            if (m_falcon == null) return null;
            if (connection_instance == null) return null;

            try
            {
                object memory_access_class_instance = SupportLibrary.Reflection.cReflection.CreateInstance(m_MemoryAccessClass);
                SupportLibrary.Reflection.cReflection.SetProperty("Connection", connection_instance, memory_access_class_instance);

                return memory_access_class_instance;
            }
            catch
            {
            }
            return null;
        }

        internal static object GetMemoryAccessClassConnection(object memory_access_class_instance)
        {
            if (m_falcon == null) return null;
            if (memory_access_class_instance == null) return null;
            if (memory_access_class_instance.GetType() != m_MemoryAccessClass) return null;

            try
            {
                return SupportLibrary.Reflection.cReflection.GetProperty("Connection", memory_access_class_instance);
            }
            catch
            {
            }
            return null;
        }

        internal static object ReadMemoryAccess(object memory_access_class_instance, int address, int number_of_bytes_to_read)
        {
            if (m_falcon == null) return null;
            if (memory_access_class_instance == null) return null;
            if (memory_access_class_instance.GetType() != m_MemoryAccessClass) return null;

            try
            {
                // Read takes the byte count first and the address second, the reverse of this
                // method's parameter order; e.g. address 256 and 4 bytes become Read(4, 256).
                return SupportLibrary.Reflection.cReflection.InvokeMethod("Read", new object[] { number_of_bytes_to_read, address }, memory_access_class_instance);
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        internal static bool WriteMemoryAccess(object memory_access_class_instance, int address, object value)
        {
            if (m_falcon == null) return false;
            if (memory_access_class_instance == null) return false;
            if (memory_access_class_instance.GetType() != m_MemoryAccessClass) return false;

            try
            {
                // Passes the address, the value as given and a fixed false third argument; true
                // only means no exception was thrown.
                SupportLibrary.Reflection.cReflection.InvokeMethod("Write", new object[] { address, value, false }, memory_access_class_instance);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (System.Exception)
            {
            }
            return false;
        }
        #endregion
    }
}
