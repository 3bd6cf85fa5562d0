/*
 * Keeps one process-wide connection to a KNX interface in static fields, and builds up to three
 * access objects on it: property access, group data access and memory access. Callers call Init
 * with a license, then OpenKNXInterface, then the Open...Access method they need, and then
 * AccessProperty, AccessGroup or AccessMemory. Each Access method checks the matching Is...Opened
 * flag under its own lock before it calls cEIBAInteropWrapper. Property and group requests travel
 * in request objects, and a read puts its reshaped result into their m_data field.
 * CloseKNXInterface releases the three access objects before the connection, and Uninit and Init
 * both run it. The device search in programming mode creates and releases its own network
 * management object.
 */
using FalconAccess.Connection;
using FalconAccess.EIBAInteropWrapper;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace FalconAccess
{
    /// <summary>
    /// Everything here is static, so the process holds at most one active connection, and every
    /// caller works on that same connection and on the access objects built from it.
    /// </summary>
    public static class cFalconAccess
    {
        /// <summary>
        /// Passed to CreateLicensedConnectionObject each time a connection is created. Init sets it
        /// and Uninit resets it to empty, so Init has to run before OpenKNXInterface.
        /// </summary>
        private static string m_license = "";
        #region "Members for Interface"

        /// <summary>
        /// COM connection object from the interop wrapper. Null means no connection exists, and
        /// OpenKNXInterface only goes ahead while it is null.
        /// </summary>
        private static object m_p_active_connection = null;

        /// <summary>
        /// True only after OpenConnection has reported success. A non-null connection object with
        /// this flag false has been created but is not open.
        /// </summary>
        private static bool m_connection_opened = false;

        #endregion

        #region "Public Access"

        /// <summary>
        /// Needs both the object and the flag, because the object is stored before setup and open
        /// have run.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                return m_p_active_connection != null && m_connection_opened;
            }
        }


        /// <summary>
        /// Each Is...Opened property adds its own object and flag on top of IsConnected, so
        /// clearing the connection flag makes all three report false.
        /// </summary>
        public static bool IsPropertyOpened
        {
            get
            {
                return IsConnected && (m_p_property_access != null && m_property_opened);
            }
        }


        public static bool IsGroupOpened
        {
            get
            {
                return IsConnected && (m_p_group_access != null && m_group_opened);
            }
        }


        public static bool IsMemoryOpened
        {
            get
            {
                return IsConnected && (m_p_memory_access != null && m_memory_opened);
            }
        }


        /// <summary>
        /// Uninit runs first, so a connection opened under an earlier license is closed before the
        /// new license is stored. Init can therefore be called again at any time.
        /// </summary>
        public static void Init(String license)
        {
            Uninit();
            m_license = license;
        }


        /// <summary>
        /// Closes the connection and every access object, then clears the license. Until Init runs
        /// again, OpenKNXInterface would pass an empty license.
        /// </summary>
        public static void Uninit()
        {
            CloseKNXInterface();
            m_license = "";
        }


        /// <summary>
        /// Returns cConnectionManager's list of connection settings unchanged. Nothing is opened
        /// here.
        /// </summary>
        public static cConnectionSetting[] GetKNXInterfaces()
        {
            return cConnectionManager.GetConnectionList();
        }


        /// <summary>
        /// Returns whatever cConnectionManager.ShowManager returns. The caller can pass that
        /// setting to OpenKNXInterface or TestKNXInterface.
        /// </summary>
        public static cConnectionSetting SelectKNXInterface()
        {
            return cConnectionManager.ShowManager();
        }


        public static bool OpenKNXInterface(cConnectionSetting setting, bool connection_less, String address)
        {
            // This overload does not need the mask version that the open call reports, so the
            // value goes into a local that is then dropped.
            int ignored = -1;
            return OpenKNXInterface(setting, connection_less, address, ref ignored);
        }


        /// <summary>
        /// Opening runs in a fixed order: resolve the setting into connection parameters, create
        /// the licensed connection object, set it up with the address and connection-less mode,
        /// then open it. If a connection object already exists, the method returns false and does
        /// nothing, so callers must close before switching interfaces. Any failure after the object
        /// is created calls CloseKNXInterface, which leaves the static state as if nothing had been
        /// opened. OpenConnection fills mask_version.
        /// </summary>
        public static bool OpenKNXInterface(cConnectionSetting setting, bool connection_less, String address, ref int mask_version)
        {

            if (m_p_active_connection == null)
            {
                object connection_params = null;
                // If the setting cannot be resolved, no COM object is created and the static state
                // stays as it was.
                if (cConnectionManager.GetConnection(setting, ref connection_params))
                {

                    // Stored in the static field before setup, so CloseKNXInterface can release it
                    // if setup or open fails.
                    m_p_active_connection = cEIBAInteropWrapper.CreateLicensedConnectionObject(m_license, null);
                    if (cEIBAInteropWrapper.SetupConnection(address, connection_less, m_p_active_connection))
                    {

                        // The result goes straight into m_connection_opened, and this is the only
                        // place where IsConnected can become true.
                        m_connection_opened = cEIBAInteropWrapper.OpenConnection(m_p_active_connection, connection_params, ref mask_version);
                        if (m_connection_opened)
                        {
                            return true;
                        }
                        else
                        {
                            // Releases the object and resets the field, so the null check does not
                            // block a later OpenKNXInterface.
                            CloseKNXInterface();
                        }
                    }
                    else
                    {
                        // A failed setup releases the connection object in the same way.
                        CloseKNXInterface();
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Works in any state, including when nothing is open, and always returns true. Release
        /// errors are swallowed, so the fields always end up null and false.
        /// </summary>
        public static bool CloseKNXInterface()
        {
            // Property, group and memory access objects are built on this connection, so they are
            // released before the connection itself.
            ClosePropertyAccess();
            CloseGroupAccess();
            CloseMemoryAccess();
            // The flag is cleared before the object is released, so IsConnected already reports
            // false while teardown runs.
            m_connection_opened = false;

            if (m_p_active_connection != null)
            {
                try
                {
                    // CloseConnection runs before ReleaseComObject drops the runtime wrapper's
                    // reference, and GC.Collect then forces a collection. Any exception from the
                    // three calls is ignored.
                    cEIBAInteropWrapper.CloseConnection(m_p_active_connection);
                    Marshal.ReleaseComObject(m_p_active_connection);
                    GC.Collect();
                }
                catch { }
            }

            // Cleared outside the try, so even a close that throws leaves the class ready for a
            // new OpenKNXInterface.
            m_p_active_connection = null;
            return true;
        }


        /// <summary>
        /// Tests a setting by opening it in connection-less mode with no address, then closing it
        /// again. It runs only when no connection object exists and returns false otherwise, so it
        /// never touches an open connection. CloseKNXInterface always returns true, so the result
        /// equals the result of the open.
        /// </summary>
        public static bool TestKNXInterface(cConnectionSetting setting)
        {

            if (m_p_active_connection == null)
            {
                // The null address and the connection-less flag are passed on unchanged to
                // SetupConnection.
                bool result = OpenKNXInterface(setting, true, null);
                result &= CloseKNXInterface();
                return result;
            }
            return false;
        }


        #region "Property object"

        /// <summary>
        /// Holds one property read or write. AccessProperty reads only m_read_access, m_verify,
        /// m_property_info and m_data, and writes only m_data. The event, callback, token and
        /// m_request_result stay as the creator set them.
        /// </summary>
        public class cPropertyRequest
        {
            public AutoResetEvent m_wakeup_event;
            public SupportLibrary.Delegates.dVoidMethodObjectArray m_callback;
            public bool m_read_access;
            public bool m_verify;
            public object m_request_token;

            public cPropertyInfo m_property_info;


            public bool m_request_result;
            public object m_data;

            /// <summary>
            /// The constructor is private, so requests come only from the Get...Request factories,
            /// which set m_read_access and m_verify together.
            /// </summary>
            private cPropertyRequest()
            {
            }


            /// <summary>
            /// Read requests always set m_verify to true and start with m_data null, and
            /// AccessProperty fills m_data on success. This overload builds a new cPropertyInfo
            /// from the index, id, type and range it is given.
            /// </summary>
            public static cPropertyRequest GetReadRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, int object_index, int property_id, cEIBAInteropWrapper.ePropertyDataType property_data_type, int access_index, int access_num_elements)
            {
                cPropertyRequest request = new cPropertyRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = true;
                request.m_verify = true;
                request.m_property_info = new cPropertyInfo(object_index, property_id, property_data_type, access_index, access_num_elements);
                request.m_data = null;
                return request;
            }


            /// <summary>
            /// Stores the caller's cPropertyInfo by reference, so a later change to that object
            /// also changes this request.
            /// </summary>
            public static cPropertyRequest GetReadRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, cPropertyInfo property_info)
            {
                cPropertyRequest request = new cPropertyRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = true;
                request.m_verify = true;
                request.m_property_info = property_info;
                request.m_data = null;
                return request;
            }


            /// <summary>
            /// m_data must not be null, or IsValid rejects the request. On the write path the data
            /// reaches WritePropertyAccess as given, with no normalization.
            /// </summary>
            public static cPropertyRequest GetWriteRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, int object_index, int property_id, cEIBAInteropWrapper.ePropertyDataType property_data_type, int access_index, int access_num_elements, bool verify, object data)
            {
                cPropertyRequest request = new cPropertyRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = false;
                request.m_verify = verify;
                request.m_property_info = new cPropertyInfo(object_index, property_id, property_data_type, access_index, access_num_elements);
                request.m_data = data;
                return request;
            }


            /// <summary>
            /// Same as the overload above, except that it keeps a reference to the caller's
            /// cPropertyInfo.
            /// </summary>
            public static cPropertyRequest GetWriteRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, cPropertyInfo property_info, bool verify, object data)
            {
                cPropertyRequest request = new cPropertyRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = false;
                request.m_verify = verify;
                request.m_property_info = property_info;
                request.m_data = data;
                return request;
            }


            /// <summary>
            /// Rejects a request with no target info, with info that fails its own check, or a
            /// write without data. A read may have null m_data, because that field is where the
            /// result goes.
            /// </summary>
            public bool IsValid()
            {
                if (m_property_info == null)
                {
                    return false;
                }
                if (!m_property_info.IsValid())
                {
                    return false;
                }
                if (m_data == null && !m_read_access)
                {
                    return false;
                }
                return true;
            }

        }


        /// <summary>
        /// Describes a property range: object index, property id, data type, first element and
        /// element count. The field defaults of -1 and UNDEFINED all fail IsValid.
        /// </summary>
        public class cPropertyInfo
        {
            public int m_object_index = -1;
            public int m_property_id = -1;
            public cEIBAInteropWrapper.ePropertyDataType m_property_type = cEIBAInteropWrapper.ePropertyDataType.UNDEFINED;
            public int m_start_index = -1;
            public int m_num_elements = -1;

            public cPropertyInfo(int object_index, int property_id, cEIBAInteropWrapper.ePropertyDataType property_data_type, int start_index, int num_elements)
            {
                m_object_index = object_index;
                m_property_id = property_id;
                m_property_type = property_data_type;
                m_start_index = start_index;
                m_num_elements = num_elements;
            }

            /// <summary>
            /// Copies another info into this one, with optional overrides. Note that the count
            /// override comes before the start override: copying {1, 5, t, 0, 10} with arguments
            /// (src, 4, 8) gives {1, 5, t, 8, 4}. A null source leaves this object unchanged.
            /// </summary>
            public void CopyValues(cPropertyInfo property_info, int? override_num_elements = null, int? override_start_index = null)
            {
                if (property_info != null)
                {
                    m_object_index = property_info.m_object_index;
                    m_property_id = property_info.m_property_id;
                    m_property_type = property_info.m_property_type;

                    if (override_start_index != null)
                    {
                        m_start_index = (int)override_start_index;
                    }
                    else
                    {
                        m_start_index = property_info.m_start_index;
                    }

                    if (override_num_elements != null)
                    {
                        m_num_elements = (int)override_num_elements;
                    }
                    else
                    {
                        m_num_elements = property_info.m_num_elements;
                    }
                }
            }


            public bool IsValid()
            {
                // Index, id and start may be zero, but the count must be at least one. For
                // example, start 0 with count 0 fails.
                return m_object_index > -1 && m_property_id > -1 && m_start_index > -1 && m_num_elements > 0;
            }


            /// <summary>
            /// Gives, for example, "3 [12/UNSIGNED_INT/1/2]" for index 3, id 12, start 1 and count
            /// 2.
            /// </summary>
            public override string ToString()
            {
                return m_object_index + " [" + m_property_id + "/" + m_property_type + "/" + m_start_index + "/" + m_num_elements + "]";
            }
        }


        /// <summary>
        /// Maps a property type and element count to the CLR type a read is expected to return. One
        /// UNSIGNED_INT or UNSIGNED_CHAR element is an int, and more than one is an int[]. The
        /// block types map to byte[] for any positive count. A count below one, or any other type,
        /// gives null.
        /// </summary>
        private static System.Type GetType(cEIBAInteropWrapper.ePropertyDataType property_type, int num_elements)
        {
            switch (property_type)
            {
                case cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_INT:
                    if (num_elements < 1)
                    {
                        return null;
                    }
                    else if (num_elements == 1)
                    {
                        return typeof(int);
                    }
                    else
                    {
                        return typeof(int[]);
                    }

                case cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR:
                    if (num_elements < 1)
                    {
                        return null;
                    }
                    else if (num_elements == 1)
                    {
                        return typeof(int);
                    }
                    else
                    {
                        return typeof(int[]);
                    }

                case cEIBAInteropWrapper.ePropertyDataType.CHAR_BLOCK:
                case cEIBAInteropWrapper.ePropertyDataType.GENERIC_03:
                    if (num_elements < 1)
                    {
                        return null;
                    }
                    else if (num_elements == 1)
                    {
                        return typeof(byte[]);
                    }
                    else
                    {
                        return typeof(byte[]);
                    }

                case cEIBAInteropWrapper.ePropertyDataType.SHORT_CHAR_BLOCK:
                    if (num_elements < 1)
                    {
                        return null;
                    }
                    else if (num_elements == 1)
                    {
                        return typeof(byte[]);
                    }
                    else
                    {
                        return typeof(byte[]);
                    }
                default:
                    return null;
            }
        }


        /// <summary>
        /// Compares exact types, not assignability. A byte[] read for an UNSIGNED_CHAR property
        /// with three elements fails, because int[] is expected. A null expected type never
        /// matches, since data is not null at that point.
        /// </summary>
        private static bool IsTypeOfProperty(cEIBAInteropWrapper.ePropertyDataType property_type, int num_elements, object data)
        {
            if (data == null)
            {
                return false;
            }

            return data.GetType() == GetType(property_type, num_elements);
        }


        /// <summary>
        /// A null info counts as a mismatch, just like null data.
        /// </summary>
        private static bool IsTypeOfProperty(cPropertyInfo property_info, object data)
        {
            if (property_info == null)
            {
                return false;
            }

            return IsTypeOfProperty(property_info.m_property_type, property_info.m_num_elements, data);
        }


        /// <summary>
        /// Reshapes a value that passed the type check into an array: a single int becomes int[1]
        /// and a byte becomes byte[1]. For UNSIGNED_CHAR properties, an int[] is then narrowed to
        /// byte[] by keeping the low eight bits. Every other value passes through unchanged.
        /// </summary>
        private static object NormalizeData(cPropertyInfo property_info, object data)
        {
            object result = null;
            if (data == null)
            {
                result = null;
            }
            else if (data.GetType() == typeof(int))
            {
                result = new int[] { (int)data };
            }
            else if (data.GetType() == typeof(byte))
            {
                result = new byte[] { (byte)data };
            }
            else
            {
                result = data;
            }

            // Runs after the wrapping above, so a single UNSIGNED_CHAR int also ends up as
            // byte[1].
            if (property_info.m_property_type == cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR)
            {
                if (result.GetType() == typeof(int[]))
                {
                    int[] data_in = (int[])result;
                    byte[] data_out = new byte[data_in.Length];
                    for (int i = 0; i < data_out.Length; i++)
                    {
                        try
                        {
                            // Keeps the low byte: 300 (0x12C) becomes 44 (0x2C), and {0x1FF, 7}
                            // becomes {0xFF, 7}.
                            data_out[i] = (byte)(data_in[i] & 0xFF);
                        }
                        catch
                        {
                            data_out[i] = (byte)(0x00);
                        }
                    }
                    result = data_out;
                }
            }

            return result;
        }


        /// <summary>
        /// Runs one request synchronously while holding m_property_access_lock, so it cannot
        /// overlap ClosePropertyAccess or another AccessProperty call. It returns false when
        /// property access is not open, when the request is null or invalid, or when the access
        /// object reports no connection. A read succeeds only if the value has the type GetType
        /// expects; m_data then gets the normalized value, and on a mismatch it is cleared. A write
        /// succeeds when WritePropertyAccess returns true, and m_data is left unchanged.
        /// </summary>
        public static bool AccessProperty(cPropertyRequest request)
        {
            lock (m_property_access_lock)
            {
                if (IsPropertyOpened)
                {
                    if (request != null)
                    {
                        // Asks the wrapper for the connection held by the property access object,
                        // as well as checking the static flags.
                        if (cEIBAInteropWrapper.GetPropertyAccessClassConnection(m_p_property_access) != null)
                        {
                            if (request.IsValid())
                            {
                                if (request.m_read_access)
                                {
                                    object data = cEIBAInteropWrapper.ReadPropertyAccess(m_p_property_access, request.m_property_info.m_object_index, request.m_property_info.m_property_id, request.m_property_info.m_property_type, request.m_property_info.m_start_index, request.m_property_info.m_num_elements);
                                    if (IsTypeOfProperty(request.m_property_info, data))
                                    {
                                        request.m_data = NormalizeData(request.m_property_info, data);
                                        return true;
                                    }
                                    else
                                    {
                                        request.m_data = null;
                                    }
                                }
                                else
                                {
                                    if (cEIBAInteropWrapper.WritePropertyAccess(m_p_property_access, request.m_property_info.m_object_index, request.m_property_info.m_property_id, request.m_property_info.m_property_type, request.m_property_info.m_start_index, request.m_property_info.m_num_elements, request.m_data, request.m_verify))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Property access object built on m_p_active_connection. Together with m_property_opened
        /// it makes IsPropertyOpened true.
        /// </summary>
        private static object m_p_property_access = null;
        private static bool m_property_opened = false;
        /// <summary>
        /// Taken by AccessProperty and ClosePropertyAccess.
        /// </summary>
        private static object m_property_access_lock = new object();

        /// <summary>
        /// Checks that a connection object exists, not IsConnected. It returns false if a property
        /// access object already exists, so a second open does not replace the first. max_retries
        /// goes to the wrapper. If creation throws, ClosePropertyAccess clears the flag and
        /// releases any object that was set.
        /// </summary>
        public static bool OpenPropertyAccess(int max_retries)
        {
            if (m_p_active_connection != null)
            {
                try
                {
                    if (m_p_property_access == null)
                    {
                        m_p_property_access = cEIBAInteropWrapper.CreatePropertyAccessClass(max_retries, m_p_active_connection);
                        if (m_p_property_access != null)
                        {
                            m_property_opened = true;
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    ClosePropertyAccess();
                }
            }
            return false;
        }


        /// <summary>
        /// Clears the flag and releases the object while holding the lock, so an AccessProperty
        /// call waiting on that lock sees IsPropertyOpened false afterwards. Always returns true;
        /// release errors are ignored and the field is still set to null.
        /// </summary>
        public static bool ClosePropertyAccess()
        {
            lock (m_property_access_lock)
            {
                m_property_opened = false;
                if (m_p_property_access != null)
                {
                    try
                    {
                        Marshal.ReleaseComObject(m_p_property_access);
                        GC.Collect();
                    }
                    catch { }
                    m_p_property_access = null;
                }
            }
            return true;
        }


        #endregion


        #region "Group object"

        /// <summary>
        /// Holds one group read or write, built the same way as cPropertyRequest. AccessGroup reads
        /// m_read_access, m_group_info and m_data, and writes only m_data.
        /// </summary>
        public class cGroupRequest
        {
            public AutoResetEvent m_wakeup_event;
            public SupportLibrary.Delegates.dVoidMethodObjectArray m_callback;
            public bool m_read_access;
            public bool m_verify;
            public object m_request_token;

            public cGroupInfo m_group_info;

            public bool m_request_result;
            public object m_data;

            private cGroupRequest()
            {
            }


            /// <summary>
            /// Read requests always have m_verify set to true and m_data null. This overload builds
            /// a new cGroupInfo from the address, priority, routing count and flag it is given.
            /// </summary>
            public static cGroupRequest GetReadRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, string group_address, int priority, int routing_count, bool less_than_7bits)
            {
                cGroupRequest request = new cGroupRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = true;
                request.m_verify = true;
                request.m_group_info = new cGroupInfo(group_address, priority, routing_count, less_than_7bits);
                request.m_data = null;
                return request;
            }


            public static cGroupRequest GetReadRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, cGroupInfo group_info)
            {
                cGroupRequest request = new cGroupRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = true;
                request.m_verify = true;
                request.m_group_info = group_info;
                request.m_data = null;
                return request;
            }


            /// <summary>
            /// m_data must not be null, or IsValid rejects the request. It reaches WriteGroupData
            /// as given, together with the less-than-7-bits flag.
            /// </summary>
            public static cGroupRequest GetWriteRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, string group_address, int priority, int routing_count, bool less_than_7bits, bool verify, object data)
            {
                cGroupRequest request = new cGroupRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = false;
                request.m_verify = verify;
                request.m_group_info = new cGroupInfo(group_address, priority, routing_count, less_than_7bits);
                request.m_data = data;
                return request;
            }


            public static cGroupRequest GetWriteRequest(AutoResetEvent wakeup_event, SupportLibrary.Delegates.dVoidMethodObjectArray callback, object request_token, cGroupInfo group_info, bool verify, object data)
            {
                cGroupRequest request = new cGroupRequest();
                request.m_wakeup_event = wakeup_event;
                request.m_callback = callback;
                request.m_request_token = request_token;
                request.m_read_access = false;
                request.m_verify = verify;
                request.m_group_info = group_info;
                request.m_data = data;
                return request;
            }


            /// <summary>
            /// Same rules as the property request: the info must exist and be valid, and writes
            /// need data.
            /// </summary>
            public bool IsValid()
            {
                if (m_group_info == null)
                {
                    return false;
                }
                if (!m_group_info.IsValid())
                {
                    return false;
                }
                if (m_data == null && !m_read_access)
                {
                    return false;
                }
                return true;
            }

        }


        /// <summary>
        /// Target of a group request. The field defaults of empty address and -1 fail IsValid.
        /// </summary>
        public class cGroupInfo
        {
            public string m_group_address = "";
            public int m_priority = -1;
            public int m_routing_count = -1;
            public bool m_less_than_7bits;

            public cGroupInfo(string group_address, int priority, int routing_count, bool less_than_7bits)
            {
                m_group_address = group_address;
                m_priority = priority;
                m_routing_count = routing_count;
                m_less_than_7bits = less_than_7bits;
            }

            /// <summary>
            /// Copies all four fields from another info. A null source leaves this object
            /// unchanged.
            /// </summary>
            public void CopyValues(cGroupInfo group_info, int? override_num_elements = null, int? override_start_index = null)
            {
                if (group_info != null)
                {
                    m_group_address = group_info.m_group_address;
                    m_priority = group_info.m_priority;
                    m_routing_count = group_info.m_routing_count;
                    m_less_than_7bits = group_info.m_less_than_7bits;
                }
            }


            /// <summary>
            /// Requires an address other than the empty string, and a priority and routing count of
            /// zero or more. The default priority of -1 fails. m_less_than_7bits is not checked.
            /// </summary>
            public bool IsValid()
            {
                return m_group_address != "" && m_priority > -1 && m_routing_count > -1;
            }


            public override string ToString()
            {
                return m_group_address + " [" + m_priority + "/" + m_routing_count + "/" + m_less_than_7bits + "]";
            }
        }


        /// <summary>
        /// Group data object built on m_p_active_connection. The lock below guards AccessGroup and
        /// CloseGroupAccess.
        /// </summary>
        private static object m_p_group_access = null;
        private static bool m_group_opened = false;
        private static object m_group_access_lock = new object();

        /// <summary>
        /// Follows the same pattern as OpenPropertyAccess: it needs a connection object, never
        /// replaces an existing group object, and closes on exception. max_retries and confirmed go
        /// to CreateGroupDataClass.
        /// </summary>
        public static bool OpenGroupAccess(int max_retries, bool confirmed)
        {
            if (m_p_active_connection != null)
            {
                try
                {
                    if (m_p_group_access == null)
                    {
                        m_p_group_access = cEIBAInteropWrapper.CreateGroupDataClass(max_retries, confirmed, m_p_active_connection);
                        if (m_p_group_access != null)
                        {
                            m_group_opened = true;
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    CloseGroupAccess();
                }
            }
            return false;
        }


        /// <summary>
        /// Clears the flag, then releases the object while holding the lock, so it waits for any
        /// AccessGroup call in progress. Always returns true.
        /// </summary>
        public static bool CloseGroupAccess()
        {
            lock (m_group_access_lock)
            {
                m_group_opened = false;
                if (m_p_group_access != null)
                {
                    try
                    {
                        Marshal.ReleaseComObject(m_p_group_access);
                        GC.Collect();
                    }
                    catch { }
                    m_p_group_access = null;
                }
            }
            return true;
        }


        /// <summary>
        /// Reshapes a group read result. A single int becomes int[1] and a byte becomes byte[1].
        /// Every int[] is narrowed to byte[], keeping the low eight bits, so {256, 3} becomes {0,
        /// 3}. Because these are else-if branches, a single int stays int[1] and is not narrowed.
        /// Null stays null, and any other value passes through unchanged.
        /// </summary>
        private static object NormalizeData(cGroupInfo group_info, object data)
        {
            object result = null;
            if (data == null)
            {
                result = null;
            }
            else if (data.GetType() == typeof(int))
            {
                result = new int[] { (int)data };
            }
            else if (data.GetType() == typeof(byte))
            {
                result = new byte[] { (byte)data };
            }
            else if (data.GetType() == typeof(int[]))
            {
                int[] data_in = (int[])data;
                byte[] data_out = new byte[data_in.Length];
                for (int i = 0; i < data_out.Length; i++)
                {
                    try
                    {
                        data_out[i] = (byte)(data_in[i] & 0xFF);
                    }
                    catch
                    {
                        data_out[i] = (byte)(0x00);
                    }
                }
                result = data_out;
            }
            else
            {
                result = data;
            }

            return result;
        }


        /// <summary>
        /// Works like AccessProperty, but a read has no type check: whatever ReadGroupData returns
        /// is normalized and stored, null included, and the method still returns true. A write
        /// returns true when WriteGroupData reports success. Only writes pass m_less_than_7bits.
        /// </summary>
        public static bool AccessGroup(cGroupRequest request)
        {
            lock (m_group_access_lock)
            {
                if (IsGroupOpened)
                {
                    if (request != null)
                    {
                        if (cEIBAInteropWrapper.GetGroupDataClassConnection(m_p_group_access) != null)
                        {
                            if (request.IsValid())
                            {
                                if (request.m_read_access)
                                {
                                    object value = cEIBAInteropWrapper.ReadGroupData(m_p_group_access, request.m_group_info.m_group_address, request.m_group_info.m_priority, request.m_group_info.m_routing_count);
                                    request.m_data = NormalizeData(request.m_group_info, value);
                                    return true;
                                }
                                else
                                {
                                    if (cEIBAInteropWrapper.WriteGroupData(m_p_group_access, request.m_group_info.m_group_address, request.m_group_info.m_priority, request.m_group_info.m_routing_count, request.m_group_info.m_less_than_7bits, request.m_data))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


        #endregion


        #region "Special commands"

        /// <summary>
        /// Creates a temporary network management object and reads the individual addresses of the
        /// devices that answer. It formats each address as three dotted numbers taken from the top
        /// four bits, the next four bits and the low byte. Duplicates are dropped and first-seen
        /// order is kept. It returns false, without touching physical_addresses, when no connection
        /// object exists, when the read returns null, or when anything throws, including an element
        /// that does not unbox as uint.
        /// </summary>
        public static bool SearchDevicesInProgrammingMode(ref string[] physical_addresses)
        {
            if (m_p_active_connection != null)
            {
                object p_network_management = null;
                try
                {
                    p_network_management = cEIBAInteropWrapper.CreateNetworkManagementClass(m_p_active_connection);
                    object addresses = cEIBAInteropWrapper.NetworkManagementClassIndividualAddressRead(p_network_management);
                    if (addresses == null)
                    {
                        return false;
                    }
                    // Cast to Array so elements can be read one at a time. Each element below is
                    // unboxed as uint.
                    Array addresses_array = (Array)addresses;

                    uint tmp = 0;
                    string tmp_address = "";

                    List<string> list = new List<string>();
                    for (int i = 0; i < addresses_array.Length; i++)
                    {
                        // For 0x1203: 0x1000 shifted right by 12 gives 1, 0x0200 shifted right by
                        // 8 gives 2, and the low byte gives 3, so the result is "1.2.3".
                        tmp = ((uint)addresses_array.GetValue(i)) & 0xF000;
                        tmp = tmp >> 12;
                        tmp_address = tmp.ToString() + ".";

                        tmp = ((uint)addresses_array.GetValue(i)) & 0x0F00;
                        tmp = tmp >> 8;
                        tmp_address = tmp_address + tmp.ToString() + ".";

                        tmp = ((uint)addresses_array.GetValue(i)) & 0x00FF;
                        tmp_address = tmp_address + tmp.ToString();

                        // A device that answers more than once appears only once in the result.
                        if (!list.Contains(tmp_address))
                        {
                            list.Add(tmp_address);
                        }
                    }

                    // Only assigned after the whole loop succeeds, so on failure the caller keeps
                    // its previous array.
                    physical_addresses = list.ToArray();
                    return true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The network management object is only needed for this search.
                    if (p_network_management != null)
                    {
                        try
                        {
                            Marshal.ReleaseComObject(p_network_management);
                        }
                        catch { }
                    }
                }
            }
            return false;
        }

        #endregion


        #region "Memory access"

        /// <summary>
        /// Memory access object built on m_p_active_connection. The lock guards AccessMemory and
        /// CloseMemoryAccess.
        /// </summary>
        private static object m_p_memory_access = null;
        private static bool m_memory_opened = false;
        private static object m_memory_access_lock = new object();


        /// <summary>
        /// Same pattern as the other Open methods: it needs a connection object, returns false if
        /// memory access already exists, and closes on exception.
        /// </summary>
        public static bool OpenMemoryAccess()
        {
            if (m_p_active_connection != null)
            {
                try
                {
                    if (m_p_memory_access == null)
                    {
                        m_p_memory_access = cEIBAInteropWrapper.CreateMemoryAccessClass(m_p_active_connection);
                        if (m_p_memory_access != null)
                        {
                            m_memory_opened = true;
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    CloseMemoryAccess();
                }
            }
            return false;
        }


        public static bool CloseMemoryAccess()
        {
            // The same lock as AccessMemory, so an in-flight memory read or write finishes before
            // the object is released. The flag is cleared first, so IsMemoryOpened turns false
            // before the COM object is released.
            lock (m_memory_access_lock)
            {
                m_memory_opened = false;
                if (m_p_memory_access != null)
                {
                    try
                    {
                        Marshal.ReleaseComObject(m_p_memory_access);
                        GC.Collect();
                    }
                    catch { }
                    m_p_memory_access = null;
                }
            }

            // Always true; errors during release are ignored.
            return true;
        }


        /// <summary>
        /// Reads ask for number_of_bytes_to_read bytes at address and put the result in value.
        /// Writes send value as it is to address. Both return true only when the interop reports
        /// success.
        /// </summary>
        public static bool AccessMemory(bool read, int address, ref object value, int number_of_bytes_to_read)
        {
            lock (m_memory_access_lock)
            {
                if (IsMemoryOpened)
                {
                    // Asks the wrapper for the connection held by the memory access object, in
                    // addition to the IsMemoryOpened flags.
                    if (cEIBAInteropWrapper.GetMemoryAccessClassConnection(m_p_memory_access) != null)
                    {
                        if (read)
                        {
                            object data = cEIBAInteropWrapper.ReadMemoryAccess(m_p_memory_access, address, number_of_bytes_to_read);
                            // value is overwritten even when the read fails, so on failure the
                            // caller's variable ends up null.
                            value = data;
                            // The wrapper gives null when the driver read failed.
                            if (data != null)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // value goes to the wrapper unchanged. Unlike the property and group
                            // paths, the memory path applies no normalization.
                            if (cEIBAInteropWrapper.WriteMemoryAccess(m_p_memory_access, address, value))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #endregion
    }
}
