/*
 * Connects to a gateway device on a KNX bus through the cFalconAccess library and exchanges
 * commands with it. Init loads the *.dsc device descriptions and starts a background access
 * thread. ConnectToDevice runs a progress thread that opens the interface, identifies the device
 * by probing object properties and matching a description, then reads every output's addresses,
 * failures, groups, controllers, sensors and emergency data into the shared m_gateway. Afterwards
 * callers queue cTORRILORAccess objects by priority with AddAccess; the access thread runs them
 * one at a time through TORRILORAccessProperty's write-then-poll handshake, hands each answer to
 * m_gateway.UpdateGateway and reports through the notify callbacks. A demo device in
 * cDemoProperties replaces the bus when its address is chosen, feeding fixed or random answers
 * through the same update path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using SupportLibrary;
using Delegates = SupportLibrary.Delegates;
using SupportLibrary.LanguageHandler;
using SupportLibrary.Time;
using SupportLibrary.Enum;
using SupportLibrary.AsyncCall;
using SupportLibrary.LogConsole;
using SupportLibrary.ConfigurationHandler;
using FalconAccess;
using FalconAccess.Connection;
using FalconAccess.EIBAInteropWrapper;
using TORRILOR.Gateway;


namespace TORRILOR
{
    /// <summary>
    /// All state is static, so there is one connection, one access thread and one set of callbacks
    /// per process. Init has to run before LoadSettings, ConnectToDevice or AddAccess, because it
    /// creates the configuration handler, loads the device descriptions and starts the access
    /// thread.
    /// </summary>
    public static class cTORRILOR
    {
        // license information for falcon
        private const string m_license = "<FALCON_LICENSE_KEY>";

        // default torrilor communication parameters
        private const int DEFAULT_POLL_TIMEOUT = 2000;          // milliseconds
        /// <summary>
        /// Used when the firmware-version read fails while connecting: m_poll_timeout is raised to
        /// this value if it was lower, so later handshakes get 10 s instead of the 2 s default.
        /// </summary>
        private const int DEFAULT_POLL_TIMEOUT_FALLBACK = 10000; // milliseconds
        /// <summary>
        /// Upper limit of 5 minutes for polling while the device keeps answering
        /// COMMAND_WIP_ENDLESS; every other in-progress status falls under m_poll_timeout instead.
        /// </summary>
        private const int ENDLESS_POLL_TIMEOUT = 5 * 60 * 1000; // milliseconds
        private const int NUM_RETRIES = 1;                      //
        /// <summary>
        /// The bus path tries to open interface and property access up to this many times and
        /// sleeps FALCON_RECONNECT_WAIT_TIME after each failed try, so a device that never answers
        /// costs about 5 s plus the time of the open calls before failure code 1 is reported.
        /// </summary>
        private const int NUM_FALCON_CONNECT_RETRIES = 5;       //
        private const int FALCON_RECONNECT_WAIT_TIME = 1000;    // milliseconds
        /// <summary>
        /// Number of language items CONNECTION_PROGRESS_TXT_0 to CONNECTION_PROGRESS_TXT_34 loaded
        /// into m_connection_progress_text; the progress thread indexes that list directly up to
        /// 34, so a lower count makes those steps throw an index exception.
        /// </summary>
        public const int NUM_CONNECTION_PROGRESS_TEXT_ITEMS = 35;
        /// <summary>
        /// Short poll timeout in ms for TORRILORAccessProperty; reset to DEFAULT_POLL_TIMEOUT and
        /// optionally overridden from the matched description on each bus connection, then raised
        /// to DEFAULT_POLL_TIMEOUT_FALLBACK if the firmware read fails.
        /// </summary>
        private static int m_poll_timeout = DEFAULT_POLL_TIMEOUT;

        //
        private static cConfigurationHandler m_config_handler = null;

        // device description list
        private static List<cConfigurationHandler> m_device_description_list = new List<cConfigurationHandler>();
        /// <summary>
        /// Memory type and four address bytes passed as the five parameters of the
        /// REQUEST_READ_MEMORY access that fetches the firmware version while connecting; in the
        /// extended layout they follow the command byte, in the standard layout they are written to
        /// the configuration property.
        /// </summary>
        internal const byte FW_VERSION_MEMORY_TYPE = 0x01;
        internal const byte FW_VERSION_ADDRESS_0 = 0x00;
        internal const byte FW_VERSION_ADDRESS_1 = 0x00;
        internal const byte FW_VERSION_ADDRESS_2 = 0x00;
        internal const byte FW_VERSION_ADDRESS_3 = 0x00;

        // setting item definitions
        private const string NAME_ITEM = "name";
        /// <summary>
        /// Keys of the settings file read by LoadSettings and written by StoreSettings; all four
        /// connection keys and all three wait keys have to be found for LoadSettings to build a
        /// connection setting.
        /// </summary>
        private const string GUID_ITEM = "guid";
        private const string PARAMETERS_ITEM = "parameters";
        private const string FLAGS_ITEM = "flags";
        /// <summary>
        /// Wait keys hold the minimum gap in ms that TORRILORAccessThread keeps between the start
        /// of the previous access and taking the next item from the low, medium or high queue; 0
        /// means no gap at all.
        /// </summary>
        private const string LOW_PRIORITY_WAIT = "low priority wait time";
        private const string MEDIUM_PRIORITY_WAIT = "medium priority wait time";
        private const string HIGH_PRIORITY_WAIT = "high priority wait time";

        // device description definitions
        private const string CLASS_ITEM = "class";
        /// <summary>
        /// Keys looked up in each *.dsc device description; after a description is matched, the
        /// required ones must all be present, otherwise the connection fails with the generic error
        /// code.
        /// </summary>
        private const string DEVICE_NAME_ITEM = "device_name";
        private const string DEVICE_OUTPUT_ITEM = "device_outputs";
        private const string DEVICE_GROUPS_ITEM = "device_groups_per_output";
        private const string DEVICE_BALLASTS_ITEM = "device_ballasts_per_output";
        private const string DEVICE_REGLER_ITEM = "device_regler_per_output";
        private const string DEVICE_SENSORS_ITEM = "device_sensors_per_output";
        /// <summary>
        /// The five identification keys mask_version_id, manufacturer_id,
        /// application_manufacturer_id, application_device_type_id and application_version are
        /// compared with the values read from the device; the first description equal in all five
        /// is chosen.
        /// </summary>
        private const string MASK_VERSION_ID_ITEM = "mask_version_id";
        private const string MANUFACTURER_ID_ITEM = "manufacturer_id";
        private const string MANUFACTURER_NAME_ITEM = "manufacturer_name";
        private const string APPLICATION_MANUFACTURER_ID_ITEM = "application_manufacturer_id";
        private const string APPLICATION_DEVICE_TYPE_ID_ITEM = "application_device_type_id";
        private const string APPLICATION_VERSION_ITEM = "application_version";
        private const string APPLICATION_NAME_ITEM = "application_name";
        private const string FIRMWARE_VERSION_ITEM = "firmware_version";
        /// <summary>
        /// Handshake and configuration keys give property id, start index and element count of the
        /// two properties through which commands and parameters travel; the object index does not
        /// come from the description but from the probe of the device.
        /// </summary>
        private const string HANDSHAKE_PROPERTY_ID_ITEM = "handshake_property_id";
        private const string HANDSHAKE_PROPERTY_START_INDEX_ITEM = "handshake_property_start_index";
        private const string HANDSHAKE_PROPERTY_SIZE_ITEM = "handshake_property_size";
        private const string CONFIGURATION_PROPERTY_ID_ITEM = "configuration_property_id";
        private const string CONFIGURATION_PROPERTY_START_INDEX_ITEM = "configuration_property_start_index";
        private const string CONFIGURATION_PROPERTY_SIZE_ITEM = "configuration_property_size";
        /// <summary>
        /// When this flag is true, an extended property is built that starts at the handshake
        /// property and spans handshake plus configuration elements, which switches
        /// TORRILORAccessProperty to its single-write layout.
        /// </summary>
        private const string EXTENDED_CONFIGURATION_PROPERTY_ITEM = "extended_configuration_property";
        /// <summary>
        /// Optional keys: their GetConfig results do not feed the success flag, so a description
        /// may leave them out.
        /// </summary>
        private const string WAIT_SYNCHRONIZE_DURATION = "wait synchronize duration";
        private const string POLL_TIMEOUT = "poll timeout";
        private const string ADVANCED_DIMMING_BEHAVIOUR_CAPABLE = "advanced dimming behaviour capable";
        private const string BALLAST_BRIGHTNESS_STATUS_CAPABLE = "ballast brightness status capable";
        private const string BALLAST_CONFLICT_DETECTION_CAPABLE = "ballast conflict detection capable";
        private const string BALLAST_MODIFIES_GROUP_LEVEL_CAPABLE = "ballast modifies group level capable";
        private const string KNX_GROUP_CAPABLE = "knx group capable";
        private const string KNX_GROUP_LEVEL_SWITCHING_CAPABLE = "knx group level switching capable";
        private const string FORCE_FUNCTION_CAPABLE = "force function capable";
        private const string BLOCKING_FUNCTION_CAPABLE = "blocking function capable";
        private const string STAIRCASE_FUNCTION_CAPABLE = "staircase function capable";
        private const string SLAVE_FUNCTION_CAPABLE = "slave function capable";
        private const string SEQUENCE_FUNCTION_CAPABLE = "sequence function capable";
        private const string AUTO_ADDRESSING_CAPABLE = "auto addressing capable";
        private const string RESET_BALLASTS_CAPABLE = "reset ballasts capable";
        private const string ADD_TO_LAST_GROUP_CAPABLE = "add to last group capable";
        /// <summary>
        /// Bit number, expected between 0 and 7, tested in the byte of property 219 to read whether
        /// add-to-last-group is active; any other value makes that step count as failed.
        /// </summary>
        private const string ADD_TO_LAST_GROUP_CAPABLE_BIT = "add to last group capable bit";
        private const string ADD_TO_MULTIPLE_GROUPS_CAPABLE = "add to multiple groups capable";
        private const string GATEWAY_KNX_CONVERSION_CAPABLE = "gateway knx conversion capable";
        private const string GATEWAY_SELECTION_BYPASS_CAPABLE = "gateway selection bypass capable";
        private const string USING_INFORMATION_COMMAND_12 = "using information command 12";
        private const string SET_CENTRAL_VALUE_CAPABLE = "set central value capable";
        private const string FORCE_UNSELECT_CHANNEL_CAPABLE = "force unselect channel capable";
        private const string EMERGENCY_LIGHT_DETECTION_CAPABLE = "emergency light detection capable";

        // demo definitions
        public class cDemoProperties
        {
            // setting item definitions
            public const string DEMO_CLASS_ITEM = "demo class";
            /// <summary>
            /// cDemoProperties simulates a gateway: static fields carry the state, and the instance
            /// properties change the same static values through m_demo_gateway. These keys belong
            /// to the separate demo file written by StoreDemoParameters and read by
            /// LoadDemoParameters.
            /// </summary>
            public const string DEMO_PHYSICAL_ADDRESS_ITEM = "demo physical address";
            public const string DEMO_ACCESS_DELAY_ITEM = "demo access delay";
            public const string DEMO_NUM_OUTPUTS_ITEM = "demo number outputs";
            public const string DEMO_NUM_BALLASTS_ITEM = "demo number ballasts";
            public const string DEMO_NUM_GROUPS_ITEM = "demo number groups";
            public const string DEMO_NUM_REGLER_ITEM = "demo number regler";
            public const string DEMO_NUM_SENSORS_ITEM = "demo number sensors";
            public const string DEMO_ADD_TO_LAST_GROUP_ITEM = "demo add to last group mode";
            public const string DEMO_AUTO_ADDRESSING_ENABLED_ITEM = "demo auto addressing enabled";

            // demo mode
            public static bool m_demo_mode = false;
            /// <summary>
            /// When set, ScanEIBBus puts the demo address at index 0 of its result, so the demo can
            /// be picked like a device found in programming mode. m_demo_mode is set only by the
            /// connection progress thread and cleared on disconnect.
            /// </summary>
            public static bool m_demo_program_button_pressed = false;

            // thread for responding demo accesses
            public static int m_demo_access_thread_sleep = 100; // milliseconds

            // standard gateway device properties
            public static cEIBDevice m_demo_device = new cEIBDevice();

            //
            public static bool m_demo_add_to_last_group = true;
            /// <summary>
            /// Demo values for the add-to-last-group and auto-addressing flags; the demo connection
            /// copies them into m_gateway instead of reading properties 219 and 220 from a device.
            /// </summary>
            public static bool m_demo_auto_addressing_enabled = true;

            // access to gateway properties (define here for show it on visual studio visual editor)
            public static cDemoProperties m_demo_gateway = new cDemoProperties();

            // demo device properties
            public static void InitDemoDevice()
            {
                // clear gateway device properties
                m_demo_device.Clear();

                // fill gateway device properties
                m_demo_device.m_is_valid = true;
                // Rebuilds the demo template from fixed values after Clear. The class is set first
                // because SetupGatewayClassFeatures, called at the end, overwrites the device name
                // and every capability flag according to that class.
                m_demo_device.m_class = cEIBDevice.eDeviceClass.GROUP_GATEWAY;
                m_demo_device.m_physical_address = "Demo";
                m_demo_device.m_mask_version_id = 0x0701;
                m_demo_device.m_manufacturer_id = 2;
                m_demo_device.m_application_manufacturer_id = 2;
                m_demo_device.m_application_device_type_id = 0xA057;
                m_demo_device.m_application_version = 16;
                m_demo_device.m_firmware_version = 16;
                m_demo_device.m_ecu_class = 0x0100;
                m_demo_device.m_ecu_version = 0x0100;
                // The demo handshake property has one element at start index 1 and the
                // configuration property nine; object index -1 never reaches the bus, because demo
                // accesses never go through TORRILORAccessProperty.
                m_demo_device.m_handshake_property = new cFalconAccess.cPropertyInfo(-1, 201, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR, 1, 1);
                // Nine configuration elements are also the limit used by the cTORRILORAccess
                // constructor, which keeps parameter arrays only up to the gateway's configuration
                // element count.
                m_demo_device.m_configuration_property = new cFalconAccess.cPropertyInfo(-1, 202, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR, 1, 9);
                m_demo_device.m_info_manufacturer_name = "DRAVEVIO";
                m_demo_device.m_info_device_name = "DG/Sx.xx Demo";
                m_demo_device.m_info_num_outputs_supported = 1;
                m_demo_device.m_info_num_ballasts_supported = 64;
                m_demo_device.m_info_num_groups_supported = 16;
                m_demo_device.m_info_num_regler_supported = 0;
                m_demo_device.m_info_num_sensors_supported = 0;
                m_demo_device.m_info_application_program = "Demo-Applikation";

                // setup gateway features
                SetupGatewayClassFeatures(m_demo_device.m_class);
            }

            // copy demo settings
            public static void CopyTo(cEIBDevice d)
            {
                // Copies the demo template into the connected gateway's device record; a null
                // target is ignored. The handshake and configuration property infos are rebuilt as
                // new instances, so the record does not share the template's objects, and the
                // extended configuration property is left as it is.
                if (d != null)
                {
                    d.m_is_valid = m_demo_device.m_is_valid;
                    d.m_class = m_demo_device.m_class;
                    d.m_physical_address = m_demo_device.m_physical_address;
                    d.m_mask_version_id = m_demo_device.m_mask_version_id;
                    d.m_manufacturer_id = m_demo_device.m_manufacturer_id;
                    d.m_application_manufacturer_id = m_demo_device.m_application_manufacturer_id;
                    d.m_application_device_type_id = m_demo_device.m_application_device_type_id;
                    d.m_application_version = m_demo_device.m_application_version;
                    d.m_firmware_version = m_demo_device.m_firmware_version;
                    d.m_ecu_class = m_demo_device.m_ecu_class;
                    d.m_ecu_version = m_demo_device.m_ecu_version;
                    d.m_handshake_property = new cFalconAccess.cPropertyInfo(
                        m_demo_device.m_handshake_property.m_object_index,
                        m_demo_device.m_handshake_property.m_property_id,
                        m_demo_device.m_handshake_property.m_property_type,
                        m_demo_device.m_handshake_property.m_start_index,
                        m_demo_device.m_handshake_property.m_num_elements);
                    d.m_configuration_property = new cFalconAccess.cPropertyInfo(
                        m_demo_device.m_configuration_property.m_object_index,
                        m_demo_device.m_configuration_property.m_property_id,
                        m_demo_device.m_configuration_property.m_property_type,
                        m_demo_device.m_configuration_property.m_start_index,
                        m_demo_device.m_configuration_property.m_num_elements);
                    d.m_info_manufacturer_name = m_demo_device.m_info_manufacturer_name;
                    d.m_info_device_name = m_demo_device.m_info_device_name;
                    d.m_info_num_outputs_supported = m_demo_device.m_info_num_outputs_supported;
                    d.m_info_num_ballasts_supported = m_demo_device.m_info_num_ballasts_supported;
                    d.m_info_num_groups_supported = m_demo_device.m_info_num_groups_supported;
                    d.m_info_num_regler_supported = m_demo_device.m_info_num_regler_supported;
                    d.m_info_num_sensors_supported = m_demo_device.m_info_num_sensors_supported;
                    d.m_info_application_program = m_demo_device.m_info_application_program;
                    d.m_advanced_dimming_behaviour_capable = m_demo_device.m_advanced_dimming_behaviour_capable;
                    d.m_ballast_brightness_status_capable = m_demo_device.m_ballast_brightness_status_capable;
                    d.m_ballast_conflict_detection_capable = m_demo_device.m_ballast_conflict_detection_capable;
                    d.m_ballast_modifies_group_level_capable = m_demo_device.m_ballast_modifies_group_level_capable;
                    d.m_knx_group_capable = m_demo_device.m_knx_group_capable;
                    d.m_knx_group_level_switching_capable = m_demo_device.m_knx_group_level_switching_capable;
                    d.m_force_function_capable = m_demo_device.m_force_function_capable;
                    d.m_blocking_function_capable = m_demo_device.m_blocking_function_capable;
                    d.m_staircase_function_capable = m_demo_device.m_staircase_function_capable;
                    d.m_slave_function = m_demo_device.m_slave_function;
                    d.m_sequence_function_capable = m_demo_device.m_sequence_function_capable;
                    d.m_auto_addressing_capable = m_demo_device.m_auto_addressing_capable;
                    d.m_reset_ballast_capable = m_demo_device.m_reset_ballast_capable;
                    d.m_add_to_last_group_capable = m_demo_device.m_add_to_last_group_capable;
                    d.m_add_to_last_group_capable_bit = m_demo_device.m_add_to_last_group_capable_bit;
                    d.m_add_to_multiple_groups_capable = m_demo_device.m_add_to_multiple_groups_capable;
                    d.m_gateway_knx_conversion_capable = m_demo_device.m_gateway_knx_conversion_capable;
                    d.m_gateway_selection_bypass_capable = m_demo_device.m_gateway_selection_bypass_capable;
                    d.m_using_information_command_12 = m_demo_device.m_using_information_command_12;
                    d.m_set_central_value_capable = m_demo_device.m_set_central_value_capable;
                    d.m_force_unselect_channel_capable = m_demo_device.m_force_unselect_channel_capable;
                    d.m_emergency_light_detection_capable = m_demo_device.m_emergency_light_detection_capable;
                }
            }

            // store
            public static void StoreDemoParameters(string cfg_file_name)
            {
                //
                cConfigurationHandler l_config_handler = new cConfigurationHandler(cfg_file_name);

                //
                l_config_handler.ModifyAddConfig(DEMO_CLASS_ITEM, m_demo_device.m_class.ToString());
                // Writes class, address, access delay, the five counts and both flags into a fresh
                // handler for cfg_file_name and stores it. Values are written with ToString, so
                // the class is stored by enum name and flags as True or False.
                l_config_handler.ModifyAddConfig(DEMO_PHYSICAL_ADDRESS_ITEM, m_demo_device.m_physical_address);

                //
                l_config_handler.ModifyAddConfig(DEMO_ACCESS_DELAY_ITEM, m_demo_access_thread_sleep.ToString());

                //
                l_config_handler.ModifyAddConfig(DEMO_NUM_OUTPUTS_ITEM, m_demo_device.m_info_num_outputs_supported.ToString());
                l_config_handler.ModifyAddConfig(DEMO_NUM_BALLASTS_ITEM, m_demo_device.m_info_num_ballasts_supported.ToString());
                l_config_handler.ModifyAddConfig(DEMO_NUM_GROUPS_ITEM, m_demo_device.m_info_num_groups_supported.ToString());
                l_config_handler.ModifyAddConfig(DEMO_NUM_REGLER_ITEM, m_demo_device.m_info_num_regler_supported.ToString());
                l_config_handler.ModifyAddConfig(DEMO_NUM_SENSORS_ITEM, m_demo_device.m_info_num_sensors_supported.ToString());

                // 
                l_config_handler.ModifyAddConfig(DEMO_ADD_TO_LAST_GROUP_ITEM, m_demo_add_to_last_group.ToString());
                l_config_handler.ModifyAddConfig(DEMO_AUTO_ADDRESSING_ENABLED_ITEM, m_demo_auto_addressing_enabled.ToString());

                // write file
                l_config_handler.Store();
            }

            // load
            public static void LoadDemoParameters(string cfg_file_name)
            {
                //
                cConfigurationHandler l_config_handler = new cConfigurationHandler(cfg_file_name);

                // load file
                l_config_handler.Load();

                //
                bool l_settings_ok = false;

                //
                string l_class_string = "";
                // Loads the demo file and applies each entry that is found. The class goes first
                // because SetupGatewayClassFeatures resets name and flags; the counts read later
                // are kept as stored rather than replaced by the per-class defaults that the Class
                // setter would apply.
                l_settings_ok = l_config_handler.GetConfig(DEMO_CLASS_ITEM, ref l_class_string);
                if (l_settings_ok)
                {
                    // get from string
                    cEIBDevice.eDeviceClass l_device_class = cEIBDevice.eDeviceClass.GROUP_GATEWAY;
                    // A class string that does not parse ends as GROUP_GATEWAY.
                    if (!cEnum.IsFromEnum<cEIBDevice.eDeviceClass>(l_class_string, true, ref l_device_class))
                    {
                        l_device_class = cEIBDevice.eDeviceClass.GROUP_GATEWAY;
                    }

                    // set
                    m_demo_device.m_class = l_device_class;

                    // setup gateway features
                    SetupGatewayClassFeatures(m_demo_device.m_class);
                }
                // These entries are read straight into the template fields through ref, bypassing
                // the property setters, so the range checks of NumOutputs, NumBallasts and
                // AccessDelayInMilliseconds are not applied to loaded values.
                l_config_handler.GetConfig(DEMO_PHYSICAL_ADDRESS_ITEM, ref m_demo_device.m_physical_address);

                //
                l_config_handler.GetConfig(DEMO_ACCESS_DELAY_ITEM, ref m_demo_access_thread_sleep);

                //
                l_config_handler.GetConfig(DEMO_NUM_OUTPUTS_ITEM, ref m_demo_device.m_info_num_outputs_supported);
                l_config_handler.GetConfig(DEMO_NUM_BALLASTS_ITEM, ref m_demo_device.m_info_num_ballasts_supported);
                l_config_handler.GetConfig(DEMO_NUM_GROUPS_ITEM, ref m_demo_device.m_info_num_groups_supported);
                l_config_handler.GetConfig(DEMO_NUM_REGLER_ITEM, ref m_demo_device.m_info_num_regler_supported);
                l_config_handler.GetConfig(DEMO_NUM_SENSORS_ITEM, ref m_demo_device.m_info_num_sensors_supported);

                //
                l_config_handler.GetConfig(DEMO_ADD_TO_LAST_GROUP_ITEM, ref m_demo_add_to_last_group);
                l_config_handler.GetConfig(DEMO_AUTO_ADDRESSING_ENABLED_ITEM, ref m_demo_auto_addressing_enabled);
            }

            //
            public static void SetupGatewayClassFeatures(cEIBDevice.eDeviceClass device_class)
            {
                //
                switch (device_class)
                {
                    // Sets device name and capability flags of the demo template for one class.
                    // Only the four listed classes change anything; any other class leaves the
                    // previous values. The add-to-last-group bit number is never set here.
                    case cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY:
                        // The emergency-light class alone has advanced dimming, KNX group,
                        // staircase, slave, sequence, auto-addressing, reset and emergency
                        // detection support, and it has both add-to-group options off.
                        m_demo_device.m_info_device_name = "DGN/Sx.xx Demo";
                        m_demo_device.m_advanced_dimming_behaviour_capable = true;
                        m_demo_device.m_ballast_brightness_status_capable = true;
                        m_demo_device.m_ballast_conflict_detection_capable = true;
                        m_demo_device.m_ballast_modifies_group_level_capable = true;
                        m_demo_device.m_knx_group_capable = true;
                        m_demo_device.m_knx_group_level_switching_capable = true;
                        m_demo_device.m_force_function_capable = false;
                        m_demo_device.m_blocking_function_capable = false;
                        m_demo_device.m_staircase_function_capable = true;
                        m_demo_device.m_slave_function = true;
                        m_demo_device.m_sequence_function_capable = true;
                        m_demo_device.m_auto_addressing_capable = true;
                        m_demo_device.m_reset_ballast_capable = true;
                        m_demo_device.m_add_to_last_group_capable = false;
                        m_demo_device.m_add_to_multiple_groups_capable = false;
                        m_demo_device.m_gateway_knx_conversion_capable = true;
                        m_demo_device.m_gateway_selection_bypass_capable = false;
                        m_demo_device.m_using_information_command_12 = false;
                        m_demo_device.m_force_unselect_channel_capable = true;
                        m_demo_device.m_set_central_value_capable = true;
                        m_demo_device.m_emergency_light_detection_capable = true;
						break;
					// LIGHTCONTROL_GATEWAY differs from GROUP_GATEWAY here only in its name and in
					// set_central_value_capable being false.
					case cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY:
						m_demo_device.m_info_device_name = "DLR/Sx.xx Demo";
						m_demo_device.m_advanced_dimming_behaviour_capable = false;
						m_demo_device.m_ballast_brightness_status_capable = true;
						m_demo_device.m_ballast_conflict_detection_capable = true;
						m_demo_device.m_ballast_modifies_group_level_capable = false;
						m_demo_device.m_knx_group_capable = false;
						m_demo_device.m_knx_group_level_switching_capable = false;
						m_demo_device.m_force_function_capable = false;
						m_demo_device.m_blocking_function_capable = false;
						m_demo_device.m_staircase_function_capable = false;
						m_demo_device.m_slave_function = false;
						m_demo_device.m_sequence_function_capable = false;
						m_demo_device.m_auto_addressing_capable = false;
						m_demo_device.m_reset_ballast_capable = false;
						m_demo_device.m_add_to_last_group_capable = true;
						m_demo_device.m_add_to_multiple_groups_capable = true;
						m_demo_device.m_gateway_knx_conversion_capable = true;
						m_demo_device.m_gateway_selection_bypass_capable = false;
						m_demo_device.m_using_information_command_12 = false;
						m_demo_device.m_force_unselect_channel_capable = true;
						m_demo_device.m_set_central_value_capable = false;
						m_demo_device.m_emergency_light_detection_capable = false;
						break;
                    case cEIBDevice.eDeviceClass.GROUP_GATEWAY:
                        m_demo_device.m_info_device_name = "DG/Sx.xx Demo";
                        m_demo_device.m_advanced_dimming_behaviour_capable = false;
                        m_demo_device.m_ballast_brightness_status_capable = true;
                        m_demo_device.m_ballast_conflict_detection_capable = true;
                        m_demo_device.m_ballast_modifies_group_level_capable = false;
                        m_demo_device.m_knx_group_capable = false;
                        m_demo_device.m_knx_group_level_switching_capable = false;
                        m_demo_device.m_force_function_capable = false;
                        m_demo_device.m_blocking_function_capable = false;
                        m_demo_device.m_staircase_function_capable = false;
                        m_demo_device.m_slave_function = false;
                        m_demo_device.m_sequence_function_capable = false;
                        m_demo_device.m_auto_addressing_capable = false;
                        m_demo_device.m_reset_ballast_capable = false;
                        m_demo_device.m_add_to_last_group_capable = true;
                        m_demo_device.m_add_to_multiple_groups_capable = true;
                        m_demo_device.m_gateway_knx_conversion_capable = true;
                        m_demo_device.m_gateway_selection_bypass_capable = false;
                        m_demo_device.m_using_information_command_12 = false;
                        m_demo_device.m_force_unselect_channel_capable = true;
                        m_demo_device.m_set_central_value_capable = true;
                        m_demo_device.m_emergency_light_detection_capable = false;
                        break;
                    // GATEWAY keeps the GROUP_GATEWAY name but has no conflict detection, no
                    // add-to-last-group or multiple-group support and no force-unselect.
                    case cEIBDevice.eDeviceClass.GATEWAY:
                        m_demo_device.m_info_device_name = "DG/Sx.xx Demo";
                        m_demo_device.m_advanced_dimming_behaviour_capable = false;
                        m_demo_device.m_ballast_brightness_status_capable = true;
                        m_demo_device.m_ballast_conflict_detection_capable = false;
                        m_demo_device.m_ballast_modifies_group_level_capable = false;
                        m_demo_device.m_knx_group_capable = false;
                        m_demo_device.m_knx_group_level_switching_capable = false;
                        m_demo_device.m_force_function_capable = false;
                        m_demo_device.m_blocking_function_capable = false;
                        m_demo_device.m_staircase_function_capable = false;
                        m_demo_device.m_slave_function = false;
                        m_demo_device.m_sequence_function_capable = false;
                        m_demo_device.m_auto_addressing_capable = false;
                        m_demo_device.m_reset_ballast_capable = false;
                        m_demo_device.m_add_to_last_group_capable = false;
                        m_demo_device.m_add_to_multiple_groups_capable = false;
                        m_demo_device.m_gateway_knx_conversion_capable = true;
                        m_demo_device.m_gateway_selection_bypass_capable = false;
                        m_demo_device.m_using_information_command_12 = false;
                        m_demo_device.m_force_unselect_channel_capable = false;
                        m_demo_device.m_set_central_value_capable = true;
                        m_demo_device.m_emergency_light_detection_capable = false;
                        break;
                }

            }

            // properties to access gateway parameters

            public cEIBDevice.eDeviceClass Class
            {
                // Class is an instance property over static demo state, so reading or writing it
                // through m_demo_gateway or any other instance changes the one shared template.
                get
                {
                    return m_demo_device.m_class;
                }
                // Setting the class first resets name and flags, then applies the default hardware
                // counts through the count setters, so any edited counts are overwritten on every
                // class change.
                set
                {
                    // set
                    m_demo_device.m_class = value;

                    // setup gateway features
                    SetupGatewayClassFeatures(m_demo_device.m_class);

					// define default hardware setup
					// in accordance to data sheets of modules
					// see function setup_sensors_and_regler in torrilor/dg.c
					// see function setup_sensors_and_regler in torrilor/dlr.c
					// see function setup_sensors_and_regler in torrilor/emg.c
                    switch (m_demo_device.m_class)
                    {
                        // Every class except GATEWAY gets 1 output, 64 ballasts and 16 groups;
                        // GATEWAY gets 2 outputs and no groups. Controllers and sensors are 0 for
                        // all classes.
                        case cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY:
                            NumOutputs = 1;
                            NumBallasts = 64;
                            NumGroups = 16;
                            NumRegler = 0;
                            NumSensors = 0;
                            break;
                        case cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY:
                            NumOutputs = 1;
                            NumBallasts = 64;
                            NumGroups = 16;
                            NumRegler = 0;
                            NumSensors = 0;
                            break;
                        case cEIBDevice.eDeviceClass.GROUP_GATEWAY:
                            NumOutputs = 1;
                            NumBallasts = 64;
                            NumGroups = 16; ;
                            NumRegler = 0;
                            NumSensors = 0;
                            break;
                        case cEIBDevice.eDeviceClass.GATEWAY:
                            NumOutputs = 2;
                            NumBallasts = 64;
                            NumGroups = 0;
                            NumRegler = 0;
                            NumSensors = 0;
                            break;
                    }
                }
            }
            /// <summary>
            /// Read-only here; the demo address changes only through InitDemoDevice or
            /// LoadDemoParameters.
            /// </summary>
            public string PhysicalAddress
            {
                get
                {
                    return m_demo_device.m_physical_address;
                }
            }
            public int AccessDelayInMilliseconds
            {
                get
                {
                    return m_demo_access_thread_sleep;
                }
                set
                {
                    // Values of 0 or less are ignored and keep the previous delay. This delay is
                    // the pause after every simulated connection step and every demo access in the
                    // access thread.
                    if (value > 0)
                    {
                        m_demo_access_thread_sleep = value;
                    }
                }
            }
            public int NumOutputs
            {
                get
                {
                    return m_demo_device.m_info_num_outputs_supported;
                }
                set
                {
                    // Fewer than 1 output is rejected; the connection progress divides the span
                    // from 50 to 95 percent by the output count.
                    if (value >= 1)
                    {
                        m_demo_device.m_info_num_outputs_supported = value;
                    }
                }
            }
            public int NumBallasts
            {
                get
                {
                    return m_demo_device.m_info_num_ballasts_supported;
                }
                set
                {
                    // Negative counts are ignored; 0 is accepted and makes the connection progress
                    // skip that kind of item, e.g. no emergency blocks for 0 ballasts.
                    if (value >= 0)
                    {
                        m_demo_device.m_info_num_ballasts_supported = value;
                    }
                }
            }
            public int NumGroups
            {
                get
                {
                    return m_demo_device.m_info_num_groups_supported;
                }
                set
                {
                    // With 0 groups, as for the GATEWAY defaults, the whole group section of the
                    // connection progress is skipped.
                    if (value >= 0)
                    {
                        m_demo_device.m_info_num_groups_supported = value;
                    }
                }
            }
            public int NumRegler
            {
                get
                {
                    return m_demo_device.m_info_num_regler_supported;
                }
                set
                {
                    if (value >= 0)
                    {
                        m_demo_device.m_info_num_regler_supported = value;
                    }
                }
            }
            public int NumSensors
            {
                get
                {
                    return m_demo_device.m_info_num_sensors_supported;
                }
                set
                {
                    if (value >= 0)
                    {
                        m_demo_device.m_info_num_sensors_supported = value;
                    }
                }
            }
            public bool AddToLastGroupEnable
            {
                get
                {
                    return m_demo_add_to_last_group;
                }
                set
                {
                    m_demo_add_to_last_group = value;
                }
            }
            public bool AutoAddressingEnabled
            {
                get
                {
                    return m_demo_auto_addressing_enabled;
                }
                set
                {
                    m_demo_auto_addressing_enabled = value;
                }
            }
            public bool IsAddress(string addr)
            {
                // Compares case-insensitively in the current culture, so an address typed in
                // different case still selects the demo; ConnectToDevice and the progress thread
                // both use this to choose the demo path.
                return this.PhysicalAddress.Equals(addr, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        //
        internal class cTORRILORAccess
        {
            // types
            public enum eCommand : int
            {
                // @ torrilor/dgcom.h
                SWITCH_ADDRESS = 0x01,
                /// <summary>
                /// Each value is the single command byte that GetCommandData writes to the
                /// handshake property, or the first byte of GetExtendedConfigurationData in the
                /// extended layout.
                /// </summary>
                NORMAL_GATEWAY_COMMAND = 0x08,
                DOUBLE_GATEWAY_COMMAND = 0x09,
                ADD_GROUP = 0x0A,
                REMOVE_GROUP = 0x0B,
                SET_DIMMING_MODE = 0x0D,

                // @ torrilor/dg.h
                REQUEST_USED_ADDRESSES = 0x02,
                REQUEST_LAMP_FAILURES = 0x03,
                REQUEST_SLAVE_FAILURES = 0x04,
                REQUEST_SLAVE_COMPARE = 0x05,
                REQUEST_SLAVE_ON_OFF = 0x06,
                REQUEST_INFORMATION = 0x07,
                REQUEST_LICHTREGLER_INFORMATION = 0x0C,

                // phantom to read out memory of gateway (GridControlManager 3.2.1)
                REQUEST_READ_MEMORY = 0x0E,
            }

            //
            public enum eReturnCommand : int
            {
                // 
                COMMAND_WIP_ENDLESS = 0x7D,
                /// <summary>
                /// Status values polled back from the device: the expected value ends the wait,
                /// COMMAND_UNKNOWN fails at once, COMMAND_WIP_ENDLESS extends the wait to
                /// ENDLESS_POLL_TIMEOUT, and anything else, COMMAND_WIP and COMMAND_IDLE included,
                /// keeps polling until m_poll_timeout.
                /// </summary>
                COMMAND_WIP = 0x7E,
                COMMAND_IDLE = 0x7F,
                COMMAND_RECEIVED = 0x80,
                COMMAND_UNKNOWN = 0x81,

                // @ torrilor/dgcom.h
                USED_ADDRESSES = 0x82,
                /// <summary>
                /// Data answers share their numeric value with the matching eInformationRequest
                /// entry, e.g. SLAVES_IN_GROUP and REQUEST_SLAVES_IN_GROUP are both 0x87; the
                /// constructor still maps them by name.
                /// </summary>
                LAMP_FAILURES = 0x83,
                SLAVE_FAILURES = 0x84,
                SLAVE_COMPARE = 0x85,
                SLAVE_ON_OFF = 0x86,
                SLAVES_IN_GROUP = 0x87,
                GROUPS_OF_SLAVE = 0x88,
                SLAVE_CONFLICT = 0x89,
                KNX_GROUP_LEVEL = 0x8B,
                KNX_GROUP_CONFIG = 0x8C,
                KNX_GROUP_STATUS = 0x8D,
                REGLER_STATUS = 0x8E,
                SENSOR_VALUES = 0x8F,
                SENSOR_STATUS = 0x90,
                EMERGENCY_CAPABLE = 0xDC,
                EMERGENCY_LEVEL = 0xDD,
                EMERGENCY_CAPABILITIES = 0xDE,
                EMERGENCY_TEST_STATUS = 0xDF,
                EMERGENCY_TEST_RESULT = 0xE0,
                EMERGENCY_CONVERTER_FAILURES = 0xE1,
                EMERGENCY_CONVERTER_MONITORED = 0xE2,

                // phantom to read out memory of gateway (GridControlManager 3.2.1)
                READ_MEMORY = 0xFF,
            }

            // @ support/torrilor/dgcom.h
            public enum eGatewayCommands : int
            {
                SET_DEVICE_VALUE = 0x85,
                SET_CHANNEL_VALUE = 0xAD,
                SEARCH_SLAVES = 0xDA,

                // extended for 1.61
                SET_CENTRAL_VALUE = 0xCB,

                // extended for 1.66
                SET_GROUP_VALUE = 0x99,
                SOLVE_CONFLICTS = 0xDB,
                KNX_GROUP_FUNCTION_ACTIVATE = 0xB4,
                KNX_GROUP_STAIRCASE_ACTIVATE = 0xB5,
                SET_KNX_GROUP_LEVEL = 0xBE,

                // extended for 1.70
                REGLER_SLAVEOFFSET_ACTIVATE = 0xB6,
                REGLER_ABGLEICH_ENABLE = 0xB7,
                REGLER_SLAVEOFFSET_SET = 0xB8,
                REGLER_SET_SOLLWERT = 0xB9,
                REGLER_KUNSTLICHTABGLEICH = 0xBA,
                REGLER_TAGESLICHTABGLEICH = 0xBB,
                REGLER_SET_DAYLIGHT_FACTOR = 0xBC,
                REGLER_SET_MAX_SOLLWERT = 0xBD,

                // extended for 1.72
                EMERGENCY_SET_LEVEL = 0xE6,
                EMERGENCY_TEST = 0xE8,
                RESET_BALLAST = 0xF0,
                START_NEW_ADDRESSING = 0xF1,
            }

            // 
            public enum eInformationRequest : int
            {
                // @ support/torrilor/dgcom.h
                REQUEST_SLAVES_IN_GROUP = 0x87,
                /// <summary>
                /// Sent as parameter byte 1 of REQUEST_INFORMATION or
                /// REQUEST_LICHTREGLER_INFORMATION; the constructor reads that byte back to pick
                /// the expected answer.
                /// </summary>
                REQUEST_GROUPS_OF_SLAVE = 0x88,
                REQUEST_SLAVE_CONFILICT = 0x89,

                // extended for 1.66
                REQUEST_KNX_GROUP_LEVEL = 0x8B,
                REQUEST_KNX_GROUP_CONFIG = 0x8C,
                REQUEST_KNX_GROUP_STATUS = 0x8D,

                // extended for 1.70
                REQUEST_REGLER_STATUS = 0x8E,
                REQUEST_SENSOR_VALUES = 0x8F,
                REQUEST_SENSOR_STATUS = 0x90,

                // extended for 1.72
                REQUEST_EMERGENCY_CAPABLE = 0xDC,
                REQUEST_EMERGENCY_LEVEL = 0xDD,
                REQUEST_EMERGENCY_CAPABILITIES = 0xDE,
                REQUEST_EMERGENCY_TEST_STATUS = 0xDF,
                REQUEST_EMERGENCY_TEST_RESULT = 0xE0,
                REQUEST_EMERGENCY_CONVERTER_FAILURES = 0xE1,
                REQUEST_EMERGENCY_CONVERTER_MONITORED = 0xE2,
            }

            //
            public enum eAccessState : int
            {
                /// <summary>
                /// TORRILORAccessProperty steps an access through these states; a completed call
                /// always leaves FINISHED_OK or FINISHED_FAILED, and WAIT_FOR_RETRY is set at the
                /// start of each repeated attempt.
                /// </summary>
                WAIT_FOR_BEGIN,
                WAIT_FOR_WRITING_PARAMS,
                WAIT_FOR_WRITING_HANDSHAKE,
                WAIT_FOR_WRITING_EXTENDED_CONFIGURATION,
                WAIT_FOR_READING_ACKNOWLEDGE,
                WAIT_FOR_READING_ANSWER,
                WAIT_FOR_RETRY,
                FINISHED_OK,
                FINISHED_FAILED,
            }

            // ctor
            public cTORRILORAccess(
                eCommand command,
                byte[] parameters,
                int retries,
                object token)
            {
                //
                m_token = token;
                // One queued exchange with the device: the constructor copies the parameters,
                // derives the expected answer code from the command, and from that code decides
                // whether the answer data is read back. It reads m_gateway, so the device
                // description has to be applied before accesses are built.
                m_command = command;
                m_retries = retries;

                //
                if (parameters != null &&
                    m_gateway.Valid &&
                    parameters.Length > 0 &&
                    parameters.Length <= m_gateway.m_device.m_configuration_property.m_num_elements)
                {
                    //
                    m_parameters = new byte[parameters.Length];
                    // Parameters are kept only when m_gateway is valid and their count lies
                    // between 1 and the configuration property's element count; otherwise
                    // m_parameters stays null and only the command byte is sent.
                    for (int i = 0; i < m_parameters.Length; i++)
                    {
                        m_parameters[i] = parameters[i];
                    }
                }

                // get expected return command from parameters
                switch (m_command)
                {
                    case eCommand.SWITCH_ADDRESS:
                        m_expected_return_command = eReturnCommand.USED_ADDRESSES;
                        break;

                    case eCommand.ADD_GROUP:
                        // For adding or removing a group, the awaited answer is whatever code the
                        // caller put in parameter byte 1, converted through cEnum.GetEnum; this
                        // reads the caller's array, which therefore needs at least two bytes.
                        m_expected_return_command = cEnum.GetEnum<eReturnCommand>(parameters[1]);
                        break;

                    case eCommand.REMOVE_GROUP:
                        m_expected_return_command = cEnum.GetEnum<eReturnCommand>(parameters[1]);
                        break;

                    case eCommand.REQUEST_USED_ADDRESSES:
                        m_expected_return_command = eReturnCommand.USED_ADDRESSES;
                        break;

                    case eCommand.REQUEST_LAMP_FAILURES:
                        m_expected_return_command = eReturnCommand.LAMP_FAILURES;
                        break;

                    case eCommand.REQUEST_SLAVE_FAILURES:
                        m_expected_return_command = eReturnCommand.SLAVE_FAILURES;
                        break;

                    case eCommand.REQUEST_SLAVE_COMPARE:
                        m_expected_return_command = eReturnCommand.SLAVE_COMPARE;
                        break;

                    case eCommand.REQUEST_SLAVE_ON_OFF:
                        m_expected_return_command = eReturnCommand.SLAVE_ON_OFF;
                        break;

                    case eCommand.SET_DIMMING_MODE:
                        m_expected_return_command = eReturnCommand.COMMAND_RECEIVED;
                        break;

                    case eCommand.REQUEST_INFORMATION:
                    case eCommand.REQUEST_LICHTREGLER_INFORMATION:
                        // Information requests carry the sub-request in parameter byte 1 of the
                        // caller's array. An unlisted sub-request expects COMMAND_UNKNOWN, which
                        // the poll then accepts as the expected answer.
                        cTORRILORAccess.eInformationRequest l_request = cEnum.GetEnum<cTORRILORAccess.eInformationRequest>(parameters[1]);
                        switch (l_request)
                        {
                            case eInformationRequest.REQUEST_SLAVES_IN_GROUP:
                                m_expected_return_command = eReturnCommand.SLAVES_IN_GROUP;
                                break;
                            case eInformationRequest.REQUEST_GROUPS_OF_SLAVE:
                                m_expected_return_command = eReturnCommand.GROUPS_OF_SLAVE;
                                break;
                            case eInformationRequest.REQUEST_SLAVE_CONFILICT:
                                m_expected_return_command = eReturnCommand.SLAVE_CONFLICT;
                                break;
                            case eInformationRequest.REQUEST_KNX_GROUP_LEVEL:
                                m_expected_return_command = eReturnCommand.KNX_GROUP_LEVEL;
                                break;
                            case eInformationRequest.REQUEST_KNX_GROUP_CONFIG:
                                m_expected_return_command = eReturnCommand.KNX_GROUP_CONFIG;
                                break;
                            case eInformationRequest.REQUEST_KNX_GROUP_STATUS:
                                m_expected_return_command = eReturnCommand.KNX_GROUP_STATUS;
                                break;
                            case eInformationRequest.REQUEST_REGLER_STATUS:
                                m_expected_return_command = eReturnCommand.REGLER_STATUS;
                                break;
                            case eInformationRequest.REQUEST_SENSOR_VALUES:
                                m_expected_return_command = eReturnCommand.SENSOR_VALUES;
                                break;
                            case eInformationRequest.REQUEST_SENSOR_STATUS:
                                m_expected_return_command = eReturnCommand.SENSOR_STATUS;
                                break;
                            case eInformationRequest.REQUEST_EMERGENCY_CAPABLE:
                                m_expected_return_command = eReturnCommand.EMERGENCY_CAPABLE;
                                break;
                            case eInformationRequest.REQUEST_EMERGENCY_LEVEL:
                                m_expected_return_command = eReturnCommand.EMERGENCY_LEVEL;
                                break;
                            case eInformationRequest.REQUEST_EMERGENCY_CAPABILITIES:
                                m_expected_return_command = eReturnCommand.EMERGENCY_CAPABILITIES;
                                break;
                            case eInformationRequest.REQUEST_EMERGENCY_TEST_STATUS:
                                m_expected_return_command = eReturnCommand.EMERGENCY_TEST_STATUS;
                                break;
                            case eInformationRequest.REQUEST_EMERGENCY_TEST_RESULT:
                                m_expected_return_command = eReturnCommand.EMERGENCY_TEST_RESULT;
                                break;
                            case eInformationRequest.REQUEST_EMERGENCY_CONVERTER_FAILURES:
                                m_expected_return_command = eReturnCommand.EMERGENCY_CONVERTER_FAILURES;
                                break;
                            case eInformationRequest.REQUEST_EMERGENCY_CONVERTER_MONITORED:
                                m_expected_return_command = eReturnCommand.EMERGENCY_CONVERTER_MONITORED;
                                break;
                            default:
                                m_expected_return_command = eReturnCommand.COMMAND_UNKNOWN;
                                break;
                        }
                        break;

                    case eCommand.NORMAL_GATEWAY_COMMAND:
                        m_expected_return_command = eReturnCommand.COMMAND_RECEIVED;
                        break;

                    case eCommand.DOUBLE_GATEWAY_COMMAND:
                        m_expected_return_command = eReturnCommand.COMMAND_RECEIVED;
                        break;

                    //
                    case eCommand.REQUEST_READ_MEMORY:
                        // READ_MEMORY is the answer code for the firmware-version read, which is
                        // classified as a read below.
                        m_expected_return_command = eReturnCommand.READ_MEMORY;
                        break;

                    default:
                        // Reached only by a command value outside the named members.
                        m_expected_return_command = eReturnCommand.COMMAND_UNKNOWN;
                        break;
                }

                // definine read or write access - even if wrong answer is received
                switch (m_expected_return_command)
                {
                    //
                    case eReturnCommand.USED_ADDRESSES:
                    // Every answer code carrying data marks the access as a read, so
                    // TORRILORAccessProperty fetches and length-checks the answer; SWITCH_ADDRESS,
                    // which expects USED_ADDRESSES, therefore counts as a read too.
                    case eReturnCommand.LAMP_FAILURES:
                    case eReturnCommand.SLAVE_FAILURES:
                    case eReturnCommand.SLAVE_COMPARE:
                    case eReturnCommand.SLAVE_ON_OFF:
                    case eReturnCommand.SLAVES_IN_GROUP:
                    case eReturnCommand.GROUPS_OF_SLAVE:
                    case eReturnCommand.SLAVE_CONFLICT:
                    case eReturnCommand.KNX_GROUP_LEVEL:
                    case eReturnCommand.KNX_GROUP_CONFIG:
                    case eReturnCommand.KNX_GROUP_STATUS:
                    case eReturnCommand.REGLER_STATUS:
                    case eReturnCommand.SENSOR_VALUES:
                    case eReturnCommand.SENSOR_STATUS:
                    case eReturnCommand.EMERGENCY_CAPABLE:
                    case eReturnCommand.EMERGENCY_LEVEL:
                    case eReturnCommand.EMERGENCY_CAPABILITIES:
                    case eReturnCommand.EMERGENCY_TEST_STATUS:
                    case eReturnCommand.EMERGENCY_TEST_RESULT:
                    case eReturnCommand.EMERGENCY_CONVERTER_FAILURES:
                    case eReturnCommand.EMERGENCY_CONVERTER_MONITORED:
                    //
                    case eReturnCommand.READ_MEMORY:
                        // m_read_data stays null until TORRILORAccessProperty stores an answer or
                        // the demo code assigns simulated bytes.
                        m_read_access = true;
                        m_read_data = null;
                        break;

                    // no answer means write access
                    case eReturnCommand.COMMAND_RECEIVED:
                    case eReturnCommand.COMMAND_UNKNOWN:
                        // Acknowledge-only answers: only the handshake status is checked and
                        // nothing is read back.
                        m_read_access = false;
                        m_read_data = null;
                        break;

                    default:
                        m_read_access = false;
                        m_read_data = null;
                        break;
                }
            }

            //
            public bool m_read_access = true;
            /// <summary>
            /// These defaults are replaced by the constructor; m_priority is set by AddAccess, and
            /// m_access_state by TORRILORAccessProperty or by the demo connection code.
            /// </summary>
            public eCommand m_command = eCommand.REQUEST_USED_ADDRESSES;
            public eReturnCommand m_expected_return_command = eReturnCommand.USED_ADDRESSES;
            public eAccessPriority m_priority = eAccessPriority.MID;
            public eAccessState m_access_state;
            public byte[] m_parameters;
            public byte[] m_read_data;
            public int m_retries;
            /// <summary>
            /// m_token is a caller object compared by reference in GetQueueInformation and passed
            /// back in the torrilor notify callback; several accesses may share one token.
            /// </summary>
            public object m_token;

            //
            public string ToString(string select)
            {
                // Builds log text for one of three selectors: command gives name, hex code and
                // parameters, e.g. REQUEST_USED_ADDRESSES (0x02) 0x00; expected gives the awaited
                // code; answer gives the read bytes. Other selectors, or answer without data, give
                // an empty string.
                string s = "";

                if (select == "command")
                {
                    s += m_command.ToString() + " (0x" + ((int)m_command).ToString("X2") + ")";
                    if (m_parameters != null)
                    {
                        for (int i = 0; i < m_parameters.Length; i++)
                        {
                            s += " 0x" + m_parameters[i].ToString("X2");
                        }
                    }
                }
                else if (select == "expected")
                {
                    s += m_expected_return_command.ToString() + " (0x" + ((int)m_expected_return_command).ToString("X2") + ")";
                }
                else if (select == "answer" && m_read_data != null)
                {
                    for (int i = 0; i < m_read_data.Length; i++)
                    {
                        s += " 0x" + m_read_data[i].ToString("X2");
                    }
                }

                //
                return s;
            }

            // get extended configuration data (prepared for convert in dependency to data type)
            public byte[] GetExtendedConfigurationData()
            {
                //
                byte[] l_data;

                //
                if (m_parameters != null)
                {
                    //
                    l_data = new byte[1 + m_parameters.Length];
                    // Extended layout: command byte first, then the parameters, e.g.
                    // REQUEST_USED_ADDRESSES for output 1 gives {0x02, 0x01}; with no parameters
                    // only the command byte is returned.
                    l_data[0] = (byte)m_command;
                    for (int i = 0; i < m_parameters.Length; i++)
                    {
                        l_data[i + 1] = m_parameters[i];
                    }

                    //
                    return l_data;
                }

                //
                return new byte[1] { (byte)m_command };
            }

            // get command data
            public byte[] GetCommandData()
            {
                // The standard layout writes only this byte to the handshake property; the
                // parameters have already gone to the configuration property in a separate write.
                return new byte[1] { (byte)m_command };
            }
        }

        //
        public class cQueueInformation
        {
            //
            public int m_num_high_queue_items;
            /// <summary>
            /// Counts taken from snapshots by GetQueueInformation; m_num_current_item is 1 while an
            /// access is dequeued and not yet finished, else 0.
            /// </summary>
            public int m_num_mid_queue_items;
            public int m_num_low_queue_items;
            public int m_num_current_item;
            //
            public int m_num_all_queue_items;
            /// <summary>
            /// m_item is the token searched for; m_all_queue_item_position is its zero-based place
            /// in execution order, 0 for the running access and -1 when no queued or running access
            /// carries it.
            /// </summary>
            public object m_item;
            public int m_all_queue_item_position = -1;

            //
            public cQueueInformation(object item)
            {
                this.m_item = item;
            }
        }

        /// <summary>
        /// Setting used to open the KNX interface; it is replaced only while disconnected, and
        /// while it is null only the demo address can be connected.
        /// </summary>
        private static cConnectionSettingTORRILOR m_current_connection_setting = null;

        /// <summary>
        /// Pause after each TORRILORAccessProperty call; 0 for the demo, otherwise from the matched
        /// description's optional wait synchronize duration.
        /// </summary>
        private static int m_wait_synchronize_duration = 0; // milliseconds
        /// <summary>
        /// Per-priority minimum gaps between accesses, replaced by SetCurrentConnectionSetting;
        /// with the defaults, low-priority items are spaced 250 ms apart while medium and high
        /// items run back to back.
        /// </summary>
        private static int m_low_priority_wait = 250; // milliseconds
        private static int m_medium_priority_wait = 0; // milliseconds
        private static int m_high_priority_wait = 0; // milliseconds

        //
        private static Delegates.dVoidMethodObjectArray m_torrilor_notify_callback = null;

        //
        private static Delegates.dVoidMethodObjectArray m_gateway_notify_callback = null;

        //
        private static Delegates.dVoidMethodObjectArray m_gateway_connection_lost_notify_callback = null;

        //
        private static bool m_connected = false;

        // general gateway information
        public static readonly cGateway m_gateway = new cGateway();

        //
        private static volatile bool m_connection_progress_active = false;
        /// <summary>
        /// Receives (percent, text) during connection, a single 100.0 on success, (100.0, code) on
        /// failure, -1.0 when DisconnectFromDevice aborts from outside and -3.0 when the progress
        /// thread notices an abort; cleared by DisconnectFromDevice.
        /// </summary>
        private static Delegates.dVoidMethodObjectArray m_connection_progress_notify_callback = null;

        //
        private static List<cEIBDevice> compatible_device_list = new List<cEIBDevice>();
        /// <summary>
        /// The connect thread, its abort flag polled by HandleConnectionProgressAbort between
        /// steps, and the texts used in its messages.
        /// </summary>
        private static Thread m_connect_to_device_thread = null;
        private static bool m_connection_progress_abort = false;
        /// <summary>
        /// Refilled at the start of every connection from the language handler, so messages follow
        /// the language active at that moment.
        /// </summary>
        private static List<string> m_connection_progress_text = new List<string>();

        //
        private static byte[] ProgammingModeLEDEnable = new byte[1] { 0x81 };
        /// <summary>
        /// ScanEIBBus writes the disable byte at memory offset ProgrammingModeFlagMemoryAccess on
        /// every device found in programming mode.
        /// </summary>
        private static byte[] ProgammingModeLEDDisable = new byte[1] { 0x00 };
        private const int ProgrammingModeFlagMemoryAccess = 96;

        // 
        public static bool LoadFalconAssembly(ref string error_msg)
        {
            // Returns the interop wrapper's load result; on failure the text comes back through
            // error_msg.
            return cEIBAInteropWrapper.LoadAssembly(ref error_msg);
        }

        // init torrilor
        public static void Init(
            string cfg_file_name,
            string device_description_path,
            Delegates.dVoidMethodObjectArray torrilor_notify_callback,
            Delegates.dVoidMethodObjectArray gateway_notify_callback,
            Delegates.dVoidMethodObjectArray gateway_connection_lost_notify_callback)
        {
            // uninit
            Uninit();

            //
            SupportLibrary.LogConsole.cLogConsole.OpenOutput(@"log.txt");

            //
            FalconAccess.cFalconAccess.Init(m_license);

            //
            m_torrilor_notify_callback = torrilor_notify_callback;
            // Uninit runs first in Init, so a second Init restarts library, thread and log. The
            // torrilor callback receives (access, result, token) after each bus access, the
            // gateway callback fires when UpdateGateway returns true, and the connection-lost
            // callback fires while m_gateway.ConnectionLostTrigger is set.
            m_gateway_notify_callback = gateway_notify_callback;
            m_gateway_connection_lost_notify_callback = gateway_connection_lost_notify_callback;

            //
            StartTORRILORAccessThread();

            // create configuration handler
            m_config_handler = new cConfigurationHandler(cfg_file_name);

            //
            DirectoryInfo l_description_folder = new DirectoryInfo(device_description_path);
            // Only *.dsc files in the given folder are considered and a file that fails to load is
            // skipped; list order decides which of several matching descriptions is used.
            FileInfo[] l_description_files = l_description_folder.GetFiles("*.dsc");
            m_device_description_list.Clear();
            if (l_description_files != null)
            {
                foreach (FileInfo l_description_file in l_description_files)
                {
                    cConfigurationHandler l_description_handler = new cConfigurationHandler(l_description_file.FullName);
                    if (l_description_handler.Load())
                    {
                        m_device_description_list.Add(l_description_handler);
                    }
                }
            }

            // init demo device
            cDemoProperties.InitDemoDevice();
        }

        // uninit torrilor
        public static void Uninit()
        {
            // disconnect
            DisconnectFromDevice();

            //
            FalconAccess.cFalconAccess.Uninit();

            //
            StopTORRILORAccessThread();

            //
            m_torrilor_notify_callback = null;
            // DisconnectFromDevice runs before the library is shut down and the access thread
            // stopped, so a running connection ends first; callbacks and the connection setting
            // are then dropped.
            m_gateway_notify_callback = null;
            m_gateway_connection_lost_notify_callback = null;
            m_current_connection_setting = null;

            //
            cLogConsole.CloseOutput();
        }

        // settings
        public static void LoadSettings()
        {
            // if the configuration handler is successfully executed
            if (m_config_handler != null)
            {
                //
                bool l_settings_ok = false;
                // Does nothing before Init. All seven entries must be found for a connection
                // setting to be built; when any is missing the setting becomes null, while the
                // wait values, as left by GetConfig, are still applied.
                m_config_handler.Load();

                //
                string l_name = "";
                l_settings_ok = m_config_handler.GetConfig(NAME_ITEM, ref l_name);

                string l_guid = "";
                l_settings_ok &= m_config_handler.GetConfig(GUID_ITEM, ref l_guid);

                string l_parameters = "";
                l_settings_ok &= m_config_handler.GetConfig(PARAMETERS_ITEM, ref l_parameters);

                string l_flags = "";
                l_settings_ok &= m_config_handler.GetConfig(FLAGS_ITEM, ref l_flags);

                //
                int low_priority_wait = 250;
                l_settings_ok &= m_config_handler.GetConfig(LOW_PRIORITY_WAIT, ref low_priority_wait);

                int medium_priority_wait = 0;
                l_settings_ok &= m_config_handler.GetConfig(MEDIUM_PRIORITY_WAIT, ref medium_priority_wait);

                int high_priority_wait = 0;
                l_settings_ok &= m_config_handler.GetConfig(HIGH_PRIORITY_WAIT, ref high_priority_wait);

                //
                if (l_settings_ok)
                {
                    // define current connection setting
                    SetCurrentConnectionSetting(
                        new cConnectionSettingTORRILOR(l_name, l_guid, l_parameters, l_flags),
                        low_priority_wait,
                        medium_priority_wait,
                        high_priority_wait);
                }
                else
                {
                    //
                    SetCurrentConnectionSetting(null, low_priority_wait, medium_priority_wait, high_priority_wait);
                }
            }
        }

        // settings
        public static void StoreSettings()
        {
            // if the configuration handler is successfully executed
            if (m_config_handler != null)
            {
                //
                m_config_handler.Clear();
                // The handler is cleared first, so with no current setting an empty file is
                // stored; wait times are written only together with a setting.
                if (m_current_connection_setting != null)
                {
                    //
                    m_config_handler.ModifyAddConfig(NAME_ITEM, m_current_connection_setting.m_setting.m_name.ToString());
                    m_config_handler.ModifyAddConfig(GUID_ITEM, m_current_connection_setting.m_setting.m_guidEdi.ToString());
                    m_config_handler.ModifyAddConfig(PARAMETERS_ITEM, m_current_connection_setting.m_setting.m_parameters.ToString());
                    m_config_handler.ModifyAddConfig(FLAGS_ITEM, m_current_connection_setting.m_setting.m_flags.ToString());

                    //
                    m_config_handler.ModifyAddConfig(LOW_PRIORITY_WAIT, m_low_priority_wait.ToString());
                    m_config_handler.ModifyAddConfig(MEDIUM_PRIORITY_WAIT, m_medium_priority_wait.ToString());
                    m_config_handler.ModifyAddConfig(HIGH_PRIORITY_WAIT, m_high_priority_wait.ToString());
                }
                m_config_handler.Store();
            }
        }

        //
        public static cConnectionSettingTORRILOR[] GetKNXInterfaces()
        {
            //
            cConnectionSetting[] settings = cFalconAccess.GetKNXInterfaces();

            //
            if (settings != null)
            {
                //
                List<cConnectionSettingTORRILOR> setting_list = new List<cConnectionSettingTORRILOR>();
                // Wraps each interface reported by the library, keeps only valid ones, and returns
                // null rather than an empty array when none remain.
                for (int i = 0; i < settings.Length; i++)
                {
                    cConnectionSettingTORRILOR l_setting = new cConnectionSettingTORRILOR(settings[i]);
                    if (l_setting.IsValid())
                    {
                        setting_list.Add(l_setting);
                    }
                }

                //
                if (setting_list.Count > 0)
                {
                    return setting_list.ToArray();
                }
            }

            //
            return null;
        }

        //
        public static cConnectionSettingTORRILOR SelectKNXInterface()
        {
            // Returns the interface picked through the library's selection, or null when nothing
            // was picked or the result is not valid.
            cConnectionSetting setting = cFalconAccess.SelectKNXInterface();
            if (setting != null)
            {
                cConnectionSettingTORRILOR l_setting = new cConnectionSettingTORRILOR(setting);
                if (l_setting.IsValid())
                {
                    return l_setting;
                }
            }
            return null;
        }

        // test falcon connection
        public static bool TestKNXInterface(cConnectionSettingTORRILOR setting)
        {
            // Returns false while connected or for a null setting without calling the library.
            return !m_connected && setting != null && cFalconAccess.TestKNXInterface(setting.m_setting);
        }

        // set connection setting
        public static bool SetCurrentConnectionSetting(cConnectionSettingTORRILOR setting, int? low_priority_wait, int? medium_priority_wait, int? high_priority_wait)
        {
            // Each wait time is replaced only when a value is given, even while connected; the
            // connection setting itself changes only while disconnected, which is what the return
            // value reports.
            if (low_priority_wait.HasValue)
            {
                m_low_priority_wait = low_priority_wait.Value;
            }

            if (medium_priority_wait.HasValue)
            {
                m_medium_priority_wait = medium_priority_wait.Value;
            }

            if (high_priority_wait.HasValue)
            {
                m_high_priority_wait = high_priority_wait.Value;
            }

            if (!m_connected)
            {
                m_current_connection_setting = setting;
                return true;
            }

            return false;
        }

        // get connection information
        public static cConnectionSettingTORRILOR GetCurrentConnectionSetting()
        {
            // Overload that discards the wait times.
            int low = 0;
            int medium = 0;
            int high = 0;
            return GetCurrentConnectionSetting(ref low, ref medium, ref high);
        }

        public static cConnectionSettingTORRILOR GetCurrentConnectionSetting(ref int low_priority_wait, ref int medium_priority_wait, ref int high_priority_wait)
        {
            //
            low_priority_wait = m_low_priority_wait;
            medium_priority_wait = m_medium_priority_wait;
            high_priority_wait = m_high_priority_wait;

            // Never returns null: with no current setting an instance built from four empty
            // strings is returned, otherwise the result of GetCopy.
            if (m_current_connection_setting != null)
            {
                return m_current_connection_setting.GetCopy();
            }
            return new cConnectionSettingTORRILOR("", "", "", "");
        }

        //
        public static bool IsProgressActive()
        {
            // True only after the connection is established while the progress thread is still
            // reading device information; during the interface open it is false.
            return m_connected && m_connection_progress_active;
        }

        //
        public static bool IsConnected()
        {
            return m_connected;
        }

        //
        public static bool ConnectToDevice(string physical_address, Delegates.dVoidMethodObjectArray callback)
        {
            //
            if (!m_connected && !m_connection_progress_active)
            {
                // 
                if (m_current_connection_setting != null || cDemoProperties.m_demo_gateway.IsAddress(physical_address))
                {
                    //
                    m_connection_progress_notify_callback = callback;
                    // Starts only when neither connected nor connecting, and when a setting exists
                    // or the address names the demo. The gateway is cleared and given the address
                    // before the thread starts, because the thread reads that address to choose
                    // the demo or bus path.
                    m_connect_to_device_thread = new Thread(new ThreadStart(ConnectToDevice_ProgressThread));
                    m_connect_to_device_thread.IsBackground = true;
                    m_connect_to_device_thread.Priority = ThreadPriority.AboveNormal;
                    m_connect_to_device_thread.Name = "Read Device Information Progress Thread";

                    //
                    m_gateway.Clear();
                    m_gateway.m_device.m_physical_address = physical_address;

                    //
                    m_connection_progress_active = true;
                    // The abort flag is reset here; a true value left from an earlier disconnect
                    // would stop the new thread at its first check.
                    m_connection_progress_abort = false;
                    m_connect_to_device_thread.Start();
                    return true;
                }
            }

            //
            return false;
        }

        //
        public static bool DisconnectFromDevice()
        {
            // Closes the interface and, if a connection is in progress, waits for and if needed
            // aborts its thread; returns whether a connection had been established.
            return DisconnectFromDevice(null, true);
        }

        //
        private static bool DisconnectFromDevice(object[] progress_result, bool close_thread)
        {
            //
            bool l_retval = m_connected;

            //
            cFalconAccess.CloseKNXInterface();

            //
            if (m_connection_progress_active)
            {
                //
                m_connection_progress_abort = true;
                // The progress thread calls this with close_thread false, so it never joins or
                // aborts itself.
                if (close_thread && m_connect_to_device_thread != null)
                {
                    //
                    try
                    {
                        // The thread gets DEFAULT_POLL_TIMEOUT (2 s) to notice the abort flag
                        // before it is aborted, also while it sleeps or waits.
                        m_connect_to_device_thread.Join(DEFAULT_POLL_TIMEOUT);
                        if (m_connect_to_device_thread.IsAlive)
                        {
                            m_connect_to_device_thread.Abort();
                        }
                    }
                    catch
                    {
                        //
                    }

                    //
                    m_connect_to_device_thread = null;
                }

                // Without a result from the caller the receiver gets -1.0, marking an abort from
                // outside the thread.
                if (progress_result == null)
                {
                    // abort
                    progress_result = new object[1] { -1.0 };
                }

                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, progress_result);
                }
            }
            // These resets run whether or not a progress was active, so repeated calls leave the
            // same state and return false.
            m_connection_progress_notify_callback = null;
            m_connection_progress_active = false;
            m_connected = false;

            // set demo mode to false
            cDemoProperties.m_demo_mode = false;

            //
            m_gateway.Clear();

            //
            return l_retval;
        }

        //
        private static bool HandleConnectionProgressAbort()
        {
            // Called by the progress thread between steps. On abort it reports -3.0;
            // DisconnectFromDevice, still seeing the progress active, sends the same result again
            // before clearing state. A true return tells the caller to end the thread at once.
            if (m_connection_progress_abort)
            {
                //
                object[] progress_result = null;
                progress_result = new object[1] { -3.0 };
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, progress_result);
                }

                //
                DisconnectFromDevice(progress_result, false);

                //
                m_connection_progress_active = false;

                //
                return true;
            }
            return false;
        }

        //
        private static void ConnectToDevice_ProgressThread()
        {
            //
            bool l_connection_progress_ok = false;
            // These flags choose the final error code. l_connection_progress_info_ok starts true
            // and becomes false at the first failed read, after which every remaining read is
            // skipped.
            bool l_connection_progress_error_settings_error = false;
            bool l_connection_progress_restart_gateway_application_error = false;
            bool l_connection_progress_error_communication = false;
            bool l_connection_progress_info_ok = true;

            // fill list of device description
            m_connection_progress_text.Clear();
            // Texts 0 to 34 are loaded per connection; text 3 is used only by the bus probe, so
            // the demo path skips it.
            for (int i = 0; i < NUM_CONNECTION_PROGRESS_TEXT_ITEMS; i++)
            {
                m_connection_progress_text.Add(cLanguageHandler.GetLanguageItem("CONNECTION_PROGRESS_TXT_" + i.ToString()));
            }

            //
            if (cDemoProperties.m_demo_gateway.IsAddress(m_gateway.m_device.m_physical_address))
            {
                //
                if (HandleConnectionProgressAbort()) { return; }
                // Demo path: the same percent steps as the bus path, with a sleep of the demo
                // access delay standing in for each bus exchange; m_demo_mode makes the access
                // thread answer later accesses without the bus.
                cDemoProperties.m_demo_mode = true;
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 5.0, m_connection_progress_text[0]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 10.0, m_connection_progress_text[1]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 15.0, m_connection_progress_text[2]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                // The demo is marked connected at 15 percent, like the bus path after its
                // interface opens, so IsProgressActive is true from here on.
                m_connected = true;

                //
                if (HandleConnectionProgressAbort()) { return; }
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 40.0, m_connection_progress_text[4]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);

                //
                if (HandleConnectionProgressAbort()) { return; }
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 42.0, m_connection_progress_text[5]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);

                //
                if (HandleConnectionProgressAbort()) { return; }
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 45.0, m_connection_progress_text[6]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);

                //
                if (HandleConnectionProgressAbort()) { return; }
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 47.0, m_connection_progress_text[7]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);

                //
                if (HandleConnectionProgressAbort()) { return; }
                // Demo identification always succeeds.
                l_connection_progress_ok = true;
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 49.0, m_connection_progress_text[8]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);

                //
                if (HandleConnectionProgressAbort()) { return; }
                // The template is copied in and m_gateway.Init runs after the device fields are
                // filled; the loops below then index its output list and per-output sub-lists.
                if (l_connection_progress_ok)
                {
                    //
                    cDemoProperties.CopyTo(m_gateway.m_device);
                    m_gateway.m_device.m_is_valid = l_connection_progress_ok;
                    m_gateway.Init();
                    // No synchronisation pause after demo accesses.
                    m_wait_synchronize_duration = 0;
                }

                //
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 50.0, m_connection_progress_text[9]);
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);

                //
                if (l_connection_progress_ok)
                {
                    //
                    double percent_start_value = 50.0;
                    // Outputs share the span from 50 to 95 percent, and each output's share is
                    // split evenly over the steps counted below, e.g. 1 output with 16 groups,
                    // brightness and conflict support only: 4 + 1 + 1 + (1 + 16 * 2) = 39 steps of
                    // 45 / 39, about 1.15 percent.
                    double percent_output = (95.0 - percent_start_value) / m_gateway.m_device.m_info_num_outputs_supported;

                    //
                    double num_max_info_texts = 4.0;

                    //
                    if (m_gateway.BallastBrightnessStatusCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    if (m_gateway.BallastConflictDetectionCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    if (m_gateway.m_device.m_info_num_groups_supported > 0)
                    {
                        // Per group one member read and one name read, plus one add-to-last-group
                        // step; with KNX groups, three reads per block of 8, e.g. 16 groups add 3
                        // * ((16 - 1) / 8 + 1) = 6 with integer division.
                        num_max_info_texts += 1 + m_gateway.m_device.m_info_num_groups_supported * 2;
                        if (m_gateway.KNXGroupCapable)
                        {
                            num_max_info_texts += 3 * ((m_gateway.m_device.m_info_num_groups_supported - 1) / 8 + 1);
                        }
                    }

                    //
                    if (m_gateway.LightcontrolCapable && m_gateway.m_device.m_info_num_regler_supported > 0)
                    {
                        num_max_info_texts += m_gateway.m_device.m_info_num_regler_supported;
                    }

                    //
                    if (m_gateway.LightsensorCapable && m_gateway.m_device.m_info_num_sensors_supported > 0)
                    {
                        // Sensors are read in blocks of 8 with two requests each, e.g. 10 sensors
                        // give 2 * ((10 - 1) / 8 + 1) = 4 steps.
                        num_max_info_texts += 2 * ((m_gateway.m_device.m_info_num_sensors_supported - 1) / 8 + 1);
                    }

                    //
                    if (m_gateway.EmergencyLightDetectionCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    if (m_gateway.EmergencyLightCapable)
                    {
                        // One converter-monitor read plus two requests per block of 4 ballasts,
                        // e.g. 64 ballasts give 1 + 2 * 16 = 33 steps.
                        num_max_info_texts += 1 + 2 * ((m_gateway.m_device.m_info_num_ballasts_supported - 1) / 4 + 1);
                    }

                    //
                    if (m_gateway.AutoAddressingCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    percent_output /= num_max_info_texts;

                    //
                    if (l_connection_progress_info_ok)
                    {
                        //
                        if (HandleConnectionProgressAbort()) { return; }
                        // The firmware read is simulated by marking the access finished and
                        // supplying fixed answer bytes, then handing it to UpdateGateway in the
                        // same way as a bus answer; this step does not advance the percent.
                        cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_READ_MEMORY, new byte[] { FW_VERSION_MEMORY_TYPE, FW_VERSION_ADDRESS_0, FW_VERSION_ADDRESS_1, FW_VERSION_ADDRESS_2, FW_VERSION_ADDRESS_3 }, 0, null);
                        l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                        l_access.m_read_data = new byte[] { 1, 0x00, 0x00, 0, 0, 1, 0, 0, 0 };
                        m_gateway.UpdateGateway(l_access);
                    }

                    //
                    Random l_random = new Random();
                    // Each simulated answer starts with the output number; Random.Next(0xFF)
                    // yields values from 0 to 254 for the varying bytes.
                    for (int cnt_output = 0; cnt_output < m_gateway.m_output_list.Count; cnt_output++)
                    {
                        //
                        byte l_output_number = (byte)m_gateway.m_output_list[cnt_output].m_number;
                        string l_output_name = m_gateway.m_output_list[cnt_output].Name;
                        // Prefix of every message for this output: text 10, the output name and a
                        // colon.
                        string l_message_output_index_text = m_connection_progress_text[10] + " " + l_output_name + ": ";

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_USED_ADDRESSES, new byte[] { l_output_number }, 0, null);
                            l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                            // Simulated used-addresses answer: output number, a fixed byte, a
                            // random byte and zeros up to nine bytes.
                            l_access.m_read_data = new byte[] { l_output_number, 0xCD, (byte)l_random.Next(0xFF), 0, 0, 0, 0, 0, 0 };
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[11]);
                            }

                            //
                            Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                        }

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_LAMP_FAILURES, new byte[] { l_output_number }, 0, null);
                            l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                            l_access.m_read_data = new byte[] { l_output_number, 0xF0, 0, 0, 0, 0, 0, 0, 0 };
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[12]);
                            }

                            //
                            Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                        }

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_SLAVE_FAILURES, new byte[] { l_output_number }, 0, null);
                            l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                            l_access.m_read_data = new byte[] { l_output_number, 0, 0, 0, 0, 0, 0, 0, 0 };
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[13]);
                            }

                            //
                            Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                        }

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_SLAVE_COMPARE, new byte[] { l_output_number }, 0, null);
                            l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                            l_access.m_read_data = new byte[] { l_output_number, 0x36, 0xF0, 0, 0, 0, 0, 0, 0 };
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[14]);
                            }

                            //
                            Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                        }

                        //
                        if (m_gateway.BallastBrightnessStatusCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_SLAVE_ON_OFF, new byte[] { l_output_number }, 0, null);
                                l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                l_access.m_read_data = new byte[] { l_output_number, 0x00, (byte)l_random.Next(0xFF), 0, 0, 0, 0, 0, 0 };
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[15]);
                                }

                                //
                                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                            }
                        }

                        //
                        if (m_gateway.BallastConflictDetectionCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SLAVE_CONFILICT }, 0, null);
                                l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                l_access.m_read_data = new byte[] { l_output_number, 0x00, 0x00, 0, 0, 0, 0, 0, 0 };
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[16]);
                                }

                                //
                                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                            }
                        }

                        if (m_gateway.m_device.m_info_num_groups_supported > 0)
                        {
                            //
                            for (int cnt_group = 0; cnt_group < m_gateway.m_device.m_info_num_groups_supported; cnt_group++)
                            {
                                //
                                byte l_group_number = (byte)m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_number;
                                // Group numbers are shown one-based in messages, e.g. group number
                                // 0 appears as 1.
                                string l_message_group_index_text = m_connection_progress_text[17] + " " + (l_group_number + 1) + " - ";

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }

                                    cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION,
                                        new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SLAVES_IN_GROUP, 0, l_group_number }, 0, null);
                                    l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                    // For the first 8 groups the member byte is 0x03 shifted by
                                    // the group index and cut to a byte, e.g. index 7 gives 0x180,
                                    // stored as 0x80; later groups get 0 there and a random byte
                                    // in the next position.
                                    if (cnt_group < 8)
                                    {
                                        // Answer byte 0 packs the output into the low nibble and
                                        // the group into the high nibble, e.g. output 1 and group
                                        // 3 give 0x31.
                                        l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_group_number << 4) & 0xF0)), (byte)(0x03 << cnt_group), 0, 0, 0, 0, 0, 0, 0 };
                                    }
                                    else
                                    {
                                        l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_group_number << 4) & 0xF0)), 0x00, (byte)l_random.Next(0xFF), 0, 0, 0, 0, 0, 0 };
                                    }
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[18]);
                                    }

                                    //
                                    Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                }

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    //
                                    m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_name = "G" + (l_group_number + 1);

                                    //
                                    percent_start_value += percent_output;
                                    // Demo group names G1 to G16 are set from the group number
                                    // plus one, in place of the name properties read on the bus.
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[19]);
                                    }

                                    //
                                    Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                }
                            }

                            //
                            if (m_gateway.AddToLastGroupCapable)
                            {
                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    // The demo flag replaces property 219; when it is on, every
                                    // ballast index is passed to RemoveFromGroup with the last
                                    // group number and false.
                                    m_gateway.m_add_to_last_group = cDemoProperties.m_demo_add_to_last_group;

                                    if (m_gateway.m_add_to_last_group)
                                    {
                                        for (int cnt = 0; cnt < m_gateway.m_device.m_info_num_ballasts_supported; cnt++)
                                        {
                                            m_gateway.m_output_list[cnt_output].RemoveFromGroup(cnt, m_gateway.LastGroupNumber, false);
                                        }
                                    }

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[20]);
                                    }

                                    //
                                    Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                }
                            }

                            //
                            if (m_gateway.KNXGroupCapable)
                            {
                                //
                                for (int cnt_group = 0; cnt_group < m_gateway.m_device.m_info_num_groups_supported; cnt_group += 8)
                                {
                                    //
                                    byte l_group_number = (byte)m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_number;
                                    // KNX group data is requested per block of 8 groups, labelled
                                    // by group numbers, e.g. 1-8 and 9-16 for 16 groups.
                                    string l_message_group_index_text = m_connection_progress_text[17] + " " + (l_group_number + 1) + "-" + (l_group_number + 8) + " - ";

                                    //
                                    cTORRILORAccess.eCommand l_command = cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                                    // Gateways flagged as using information command 12 get these
                                    // requests through REQUEST_LICHTREGLER_INFORMATION; the
                                    // constructor maps the sub-request the same way for both
                                    // commands.
                                    if (m_gateway.UsingInformationCommand12)
                                    {
                                        l_command = cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }

                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command,
                                        new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_LEVEL, 0, l_group_number }, 0, null);
                                        l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                        l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_group_number << 4) & 0xF0)), 0x00, 0x32, 0x64, 0xC8, 0xFF, 0x00, 0x00, 0x00 };
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[21]);
                                        }

                                        //
                                        Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }

                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command,
                                        new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_STATUS, 0, l_group_number }, 0, null);
                                        l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                        l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_group_number << 4) & 0xF0)), 0x10, 0x20, 0x02, 0x08, 0x00, 0x00, 0x00, 0x00 };
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[22]);
                                        }

                                        //
                                        Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }

                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command,
                                        new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_CONFIG, 0, l_group_number }, 0, null);
                                        l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                        l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_group_number << 4) & 0xF0)), 0x00, 0x01, 0x03, 0x04, 0x00, 0x01, 0x03, 0x04 };
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[23]);
                                        }

                                        //
                                        Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                    }
                                }
                            }
                        }

                        //
                        if (m_gateway.LightcontrolCapable && m_gateway.m_device.m_info_num_regler_supported > 0)
                        {
                            //
                            for (int cnt_regler = 0; cnt_regler < m_gateway.m_device.m_info_num_regler_supported; cnt_regler++)
                            {
                                //
                                byte l_regler_number = (byte)m_gateway.m_output_list[cnt_output].m_regler_list[cnt_regler].m_number;
                                string l_message_regler_index_text = m_connection_progress_text[24] + " " + (l_regler_number + 1) + " - ";

                                //
                                cTORRILORAccess.eCommand l_command = cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                                if (m_gateway.UsingInformationCommand12)
                                {
                                    l_command = cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                                }

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }

                                    cTORRILORAccess l_access = new cTORRILORAccess(l_command,
                                    new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_REGLER_STATUS, 0, l_regler_number }, 0, null);
                                    l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                    // Controller status is simulated with seven random bytes after
                                    // the packed output and controller number.
                                    l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_regler_number << 4) & 0xF0)), (byte)l_random.Next(0xFF), (byte)l_random.Next(0xFF), (byte)l_random.Next(0xFF), (byte)l_random.Next(0xFF), (byte)l_random.Next(0xFF), (byte)l_random.Next(0xFF), (byte)l_random.Next(0xFF), 0 };
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_regler_index_text + m_connection_progress_text[25]);
                                    }

                                    //
                                    Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                }
                            }
                        }

                        //
                        if (m_gateway.LightsensorCapable)
                        {
                            //
                            if (l_connection_progress_info_ok && m_gateway.m_device.m_info_num_sensors_supported > 0)
                            {
                                //
                                for (int cnt_sensor = 0; cnt_sensor < m_gateway.m_device.m_info_num_sensors_supported; cnt_sensor += 8)
                                {
                                    //
                                    byte l_sensor_number = (byte)m_gateway.m_output_list[cnt_output].m_sensor_list[cnt_sensor].m_number;
                                    // Sensor blocks are labelled by their first and eighth number,
                                    // e.g. 1-8.
                                    string l_message_sensor_index_text = m_connection_progress_text[26] + " " + (l_sensor_number + 1) + "-" + (l_sensor_number + 8) + " - ";

                                    //
                                    cTORRILORAccess.eCommand l_command = cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                                    if (m_gateway.UsingInformationCommand12)
                                    {
                                        l_command = cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }

                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command,
                                        new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SENSOR_VALUES, 0, l_sensor_number }, 0, null);
                                        l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                        l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_sensor_number << 4) & 0xF0)), 0x00, 0x32, 0x64, 0xC8, 0xFF, 0x00, 0x00, 0x00 };
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_sensor_index_text + m_connection_progress_text[27]);
                                        }

                                        //
                                        Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }

                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command,
                                        new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SENSOR_STATUS, 0, l_sensor_number }, 0, null);
                                        l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                        l_access.m_read_data = new byte[] { (byte)((l_output_number & 0x0F) | ((l_sensor_number << 4) & 0xF0)), 0x05, 0x09, 0x0E, 0x12, 0x14, 0x18, 0x1C, 0x20 };
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_sensor_index_text + m_connection_progress_text[28]);
                                        }

                                        //
                                        Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                    }
                                }
                            }
                        }

                        //
                        if (m_gateway.EmergencyLightDetectionCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CAPABLE }, 0, null);
                                l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                // Simulated emergency-capable answer: output number, a fixed byte
                                // and a random byte.
                                l_access.m_read_data = new byte[] { l_output_number, 0xCD, (byte)l_random.Next(0xFF), 0, 0, 0, 0, 0, 0 };
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[29]);
                                }

                                //
                                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                            }
                        }

                        //
                        if (m_gateway.EmergencyLightCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CONVERTER_MONITORED }, 0, null);
                                l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                // The random byte is masked with 0xF0, so only its high nibble can
                                // be set.
                                l_access.m_read_data = new byte[] { l_output_number, 0x04, (byte)(l_random.Next(0xFF) & 0xF0), 0, 0, 0, 0, 0, 0 };
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[30]);
                                }

                                //
                                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                            }

                            //
                            for (int cnt_emg = 0; cnt_emg < m_gateway.m_device.m_info_num_ballasts_supported; cnt_emg += 4)
                            {
                                //
                                byte l_emg_number = (byte)m_gateway.m_output_list[cnt_output].m_ballast_list[cnt_emg].m_number;
                                // Emergency blocks cover 4 ballasts each, labelled e.g. 1-4, and
                                // each block gets a level and a capabilities request.
                                string l_message_emg_index_text = m_connection_progress_text[31] + " " + (l_emg_number + 1) + "-" + (l_emg_number + 4) + " - ";

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_LEVEL, l_emg_number }, 0, null);
                                    l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                    l_access.m_read_data = new byte[] { l_output_number, l_emg_number, (byte)l_random.Next(0xFF), 0x32, 0x64, 0xC8, 0, 0, 0 };
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_emg_index_text + m_connection_progress_text[32]);
                                    }

                                    //
                                    Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                }
                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CAPABILITIES, l_emg_number }, 0, null);
                                    l_access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
                                    l_access.m_read_data = new byte[] { l_output_number, l_emg_number, (byte)l_random.Next(0xFF), 0x32, 0x64, 0xC8, 0, 0, 0 };
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_emg_index_text + m_connection_progress_text[33]);
                                    }

                                    //
                                    Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                                }
                            }
                        }

                        //
                        if (m_gateway.AutoAddressingCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                // Auto addressing takes the demo flag instead of reading property
                                // 220.
                                m_gateway.m_auto_addressing = cDemoProperties.m_demo_auto_addressing_enabled;

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[34]);
                                }

                                //
                                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                            }
                        }
                    }

                    //
                    l_connection_progress_ok &= l_connection_progress_info_ok;
                }

                //
                Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
            }
            else
            {
                // check connection to device (changes parameter settings of gateway while verifying)
                int l_open_connection_tries = 0;
                // Bus path: each try opens the interface to the device address, which also fills
                // the mask version through ref, then opens property access; a failure at either
                // stage closes the interface before the next try.
                while (!m_connected && l_open_connection_tries < NUM_FALCON_CONNECT_RETRIES)
                {
                    //
                    if (HandleConnectionProgressAbort()) { return; }
                    if (m_connection_progress_notify_callback != null)
                    {
                        //
                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 5.0, m_connection_progress_text[0]);
                    }

                    //
                    if (cFalconAccess.OpenKNXInterface(m_current_connection_setting.m_setting, false, m_gateway.m_device.m_physical_address, ref m_gateway.m_device.m_mask_version_id))
                    {
                        if (m_connection_progress_notify_callback != null)
                        {
                            //
                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 10.0, m_connection_progress_text[1]);
                        }

                        //
                        if (cFalconAccess.OpenPropertyAccess(1))
                        {
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 15.0, m_connection_progress_text[2]);
                            }

                            //
                            m_connected = true;
                        }
                        else
                        {
                            //
                            cFalconAccess.CloseKNXInterface();
                        }
                    }
                    else
                    {
                        //
                        cFalconAccess.CloseKNXInterface();
                    }

                    //
                    if (!m_connected)
                    {
                        //
                        l_open_connection_tries++;
                        // Waits only after a failed try; the loop ends as soon as m_connected is
                        // true.
                        Thread.Sleep(FALCON_RECONNECT_WAIT_TIME);
                    }
                }

                //
                if (!m_connected)
                {
                    // reported as a generic failure (1), so the receiver ends the progress
                    DisconnectFromDevice(new object[2] { 100.0, 1 }, false);
                    return;
                }

                // recognise supported compatible devices (none more settings made)
                int pi_handshake = -1;
                // Probes object indices 0 to 49 for property 1 read as one unsigned int,
                // remembering the first index reading 0, 3 and 50001; the handshake and extended
                // configuration indices are both taken from the first index reading 0. The loop
                // stops early once all four indices are set.
                int pi_configuration = -1;
                int pi_extended_configuration = -1;
                int pi_device_controller = -1;
                for (int i = 0; i < 50 && (pi_handshake == -1 || pi_configuration == -1 || pi_device_controller == -1 || pi_extended_configuration == -1); i++)
                {
                    //
                    if (HandleConnectionProgressAbort()) { return; }
                    // Progress runs from 15 percent at index 0 to 39.5 at index 49 by 25 * i / 50
                    // + 15, one property read per index.
                    cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, i, 1, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_INT, 1, 1);
                    if (cFalconAccess.AccessProperty(l_request))
                    {
                        //
                        int l_capabilies = -1;
                        try
                        {
                            // A successful read whose data is not an int array counts as -1 and
                            // matches no value.
                            l_capabilies = ((int[])l_request.m_data)[0];
                        }
                        catch
                        {
                            l_capabilies = -1;
                        }

                        //
                        if (l_capabilies == 0 && pi_handshake == -1)
                        {
                            //
                            pi_handshake = i;
                        }

                        //
                        if (l_capabilies == 3 && pi_configuration == -1)
                        {
                            //
                            pi_configuration = i;
                        }

                        //
                        if (l_capabilies == 50001 && pi_device_controller == -1)
                        {
                            //
                            pi_device_controller = i;
                        }

                        //
                        if (l_capabilies == 0 && pi_extended_configuration == -1)
                        {
                            //
                            pi_extended_configuration = i;
                        }
                    }

                    //
                    if (m_connection_progress_notify_callback != null)
                    {
                        //
                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 25.0 * i / 50.0 + 15.0, m_connection_progress_text[3]);
                    }
                }
                
                // set default value for device controller -> is handled like device number 5 in older firmware versions (avoid broken firmwares)
                if (pi_device_controller == -1)
                {
                    pi_device_controller = 5;
                }

                //
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 40.0, m_connection_progress_text[4]);
                }

                //
                if (HandleConnectionProgressAbort()) { return; }
                // Each identification read runs only when its index was found; otherwise the field
                // keeps its previous value.
                if (pi_handshake > -1)
                {
                    // Property 12 on the handshake index gives the manufacturer id; data of
                    // another type yields -1.
                    cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, pi_handshake, 12, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_INT, 1, 1);
                    if (cFalconAccess.AccessProperty(l_request))
                    {
                        //
                        try
                        {
                            m_gateway.m_device.m_manufacturer_id = ((int[])l_request.m_data)[0];
                        }
                        catch
                        {
                            m_gateway.m_device.m_manufacturer_id = -1;
                        }
                    }
                }

                //
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 42.0, m_connection_progress_text[5]);
                }

                //
                if (HandleConnectionProgressAbort()) { return; }
                if (pi_configuration > -1)
                {
                    // Property 13 is read as five bytes forming big-endian ids, e.g. bytes 0x12
                    // 0x34 0x56 0x78 0x10 give application manufacturer 0x1234, device type 0x5678
                    // and version 0x10; data of another type or too short sets all three to -1.
                    cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, pi_configuration, 13, cEIBAInteropWrapper.ePropertyDataType.GENERIC_03, 1, 1);
                    if (cFalconAccess.AccessProperty(l_request))
                    {
                        //
                        try
                        {
                            byte[] l_data = (byte[])l_request.m_data;
                            m_gateway.m_device.m_application_manufacturer_id = (l_data[0] << 8) | (l_data[1] << 0);
                            m_gateway.m_device.m_application_device_type_id = (l_data[2] << 8) | (l_data[3] << 0);
                            m_gateway.m_device.m_application_version = l_data[4];
                        }
                        catch
                        {
                            m_gateway.m_device.m_application_manufacturer_id = -1;
                            m_gateway.m_device.m_application_device_type_id = -1;
                            m_gateway.m_device.m_application_version = -1;
                        }
                    }
                }

                //
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 45.0, m_connection_progress_text[6]);
                }

                //
                if (HandleConnectionProgressAbort()) { return; }
                if (pi_extended_configuration > -1)
                {
                    // Property 9 on the extended index gives the ECU version from bytes 0 and 1
                    // and the class from bytes 2 and 3, big-endian; neither value is used in the
                    // description match.
                    cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, pi_extended_configuration, 9, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR, 1, 9);
                    if (cFalconAccess.AccessProperty(l_request))
                    {
                        //
                        try
                        {
                            byte[] l_data = (byte[])l_request.m_data;
                            m_gateway.m_device.m_ecu_version = (l_data[0] << 8) | (l_data[1] << 0);
                            m_gateway.m_device.m_ecu_class = (l_data[2] << 8) | (l_data[3] << 0);
                        }
                        catch
                        {
                            m_gateway.m_device.m_ecu_version = -1;
                            m_gateway.m_device.m_ecu_class = -1;
                        }
                    }
                }

                //
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 47.0, m_connection_progress_text[7]);
                }

                //
                if (HandleConnectionProgressAbort()) { return; }
                // Walks the descriptions in list order: a description lacking any of the five
                // identification keys is skipped, and the first whose values all equal the
                // device's is chosen. If none matches, or the list is empty,
                // l_connection_progress_ok ends false and the connection fails with code 1.
                cConfigurationHandler l_active_device_description = null;
                l_connection_progress_ok = false;
                foreach (cConfigurationHandler l_device_description in m_device_description_list)
                {
                    //
                    if (HandleConnectionProgressAbort()) { return; }

                    //
                    int mask_version_id = -1;
                    // l_connection_progress_ok is reused per description, so after the loop it
                    // tells whether the last examined description matched.
                    l_connection_progress_ok = l_device_description.GetConfig(MASK_VERSION_ID_ITEM, ref mask_version_id);

                    //
                    int manufacturer_id = -1;
                    l_connection_progress_ok &= l_device_description.GetConfig(MANUFACTURER_ID_ITEM, ref manufacturer_id);

                    //
                    int application_manufacturer_id = -1;
                    l_connection_progress_ok &= l_device_description.GetConfig(APPLICATION_MANUFACTURER_ID_ITEM, ref application_manufacturer_id);

                    //
                    int application_device_type_id = -1;
                    l_connection_progress_ok &= l_device_description.GetConfig(APPLICATION_DEVICE_TYPE_ID_ITEM, ref application_device_type_id);

                    //
                    int application_version = -1;
                    l_connection_progress_ok &= l_device_description.GetConfig(APPLICATION_VERSION_ITEM, ref application_version);

                    //
                    if (l_connection_progress_ok)
                    {
                        //
                        if (m_gateway.m_device.m_mask_version_id != mask_version_id)
                        {
                            l_connection_progress_ok = false;
                        }

                        if (m_gateway.m_device.m_manufacturer_id != manufacturer_id)
                        {
                            l_connection_progress_ok = false;
                        }

                        if (m_gateway.m_device.m_application_manufacturer_id != application_manufacturer_id)
                        {
                            l_connection_progress_ok = false;
                        }

                        if (m_gateway.m_device.m_application_device_type_id != application_device_type_id)
                        {
                            l_connection_progress_ok = false;
                        }

                        if (m_gateway.m_device.m_application_version != application_version)
                        {
                            l_connection_progress_ok = false;
                        }

                        //
                        if (pi_device_controller <= -1)
                        {
                            l_connection_progress_ok = false;
                        }
                    }

                    //
                    if (l_connection_progress_ok)
                    {
                        //
                        l_active_device_description = l_device_description;
                        break;
                    }
                }

                //
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 49.0, m_connection_progress_text[8]);
                }

                //
                if (HandleConnectionProgressAbort()) { return; }
                // Applies the matched layout. Handshake and configuration properties both use the
                // probed device-controller object index, and each required key must be present or
                // the connection fails with the generic code.
                if (l_connection_progress_ok && l_active_device_description != null)
                {
                    //
                    int handshake_property_id = -1;
                    int handshake_property_start_index = -1;
                    int handshake_property_size = -1;
                    l_connection_progress_ok &= l_active_device_description.GetConfig(HANDSHAKE_PROPERTY_ID_ITEM, ref handshake_property_id);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(HANDSHAKE_PROPERTY_START_INDEX_ITEM, ref handshake_property_start_index);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(HANDSHAKE_PROPERTY_SIZE_ITEM, ref handshake_property_size);
                    m_gateway.m_device.m_handshake_property = new cFalconAccess.cPropertyInfo(
                        pi_device_controller,
                        handshake_property_id,
                        cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR,
                        handshake_property_start_index,
                        handshake_property_size);

                    //
                    int configuration_property_id = -1;
                    int configuration_property_start_index = -1;
                    int configuration_property_size = -1;
                    l_connection_progress_ok &= l_active_device_description.GetConfig(CONFIGURATION_PROPERTY_ID_ITEM, ref configuration_property_id);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(CONFIGURATION_PROPERTY_START_INDEX_ITEM, ref configuration_property_start_index);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(CONFIGURATION_PROPERTY_SIZE_ITEM, ref configuration_property_size);
                    m_gateway.m_device.m_configuration_property = new cFalconAccess.cPropertyInfo(
                        pi_device_controller,
                        configuration_property_id,
                        cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR,
                        configuration_property_start_index,
                        configuration_property_size);

                    //
                    bool extended_configuration = false;
                    l_connection_progress_ok &= l_active_device_description.GetConfig(EXTENDED_CONFIGURATION_PROPERTY_ITEM, ref extended_configuration);
                    if (extended_configuration)
                    {
                    // Example: a 1-element handshake and a 9-element configuration give one
                    // 10-element property at the handshake's id and start index, carrying command
                    // and parameters in a single write.
                    m_gateway.m_device.m_extended_configuration_property = new cFalconAccess.cPropertyInfo(
                        pi_device_controller,
                        handshake_property_id,
                        cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR,
                        handshake_property_start_index,
                        handshake_property_size + configuration_property_size);
                    }

                    //
                    m_wait_synchronize_duration = 0;
                    // Both values are reset to their defaults before the optional read.
                    l_active_device_description.GetConfig(WAIT_SYNCHRONIZE_DURATION, ref m_wait_synchronize_duration);
                    m_poll_timeout = DEFAULT_POLL_TIMEOUT;
                    l_active_device_description.GetConfig(POLL_TIMEOUT, ref m_poll_timeout);

                    //
                    string gateway_class_string = "";
                    l_connection_progress_ok &= l_active_device_description.GetConfig(CLASS_ITEM, ref gateway_class_string);
                    // The class string must name an eDeviceClass member; the parsed value goes
                    // straight into the device record.
                    l_connection_progress_ok &= cEnum.IsFromEnum<cEIBDevice.eDeviceClass>(gateway_class_string, true, ref m_gateway.m_device.m_class);
                    //
                    l_connection_progress_ok &= l_active_device_description.GetConfig(MANUFACTURER_NAME_ITEM, ref m_gateway.m_device.m_info_manufacturer_name);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(DEVICE_NAME_ITEM, ref m_gateway.m_device.m_info_device_name);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(DEVICE_OUTPUT_ITEM, ref m_gateway.m_device.m_info_num_outputs_supported);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(DEVICE_BALLASTS_ITEM, ref m_gateway.m_device.m_info_num_ballasts_supported);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(DEVICE_GROUPS_ITEM, ref m_gateway.m_device.m_info_num_groups_supported);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(DEVICE_REGLER_ITEM, ref m_gateway.m_device.m_info_num_regler_supported);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(DEVICE_SENSORS_ITEM, ref m_gateway.m_device.m_info_num_sensors_supported);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(APPLICATION_NAME_ITEM, ref m_gateway.m_device.m_info_application_program);
                    // application_version is read again into the record, replacing the device
                    // value with the description's, which equals it after a match.
                    l_connection_progress_ok &= l_active_device_description.GetConfig(APPLICATION_VERSION_ITEM, ref m_gateway.m_device.m_application_version);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(FIRMWARE_VERSION_ITEM, ref m_gateway.m_device.m_firmware_version);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(ADVANCED_DIMMING_BEHAVIOUR_CAPABLE, ref m_gateway.m_device.m_advanced_dimming_behaviour_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(BALLAST_BRIGHTNESS_STATUS_CAPABLE, ref m_gateway.m_device.m_ballast_brightness_status_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(BALLAST_CONFLICT_DETECTION_CAPABLE, ref m_gateway.m_device.m_ballast_conflict_detection_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(BALLAST_MODIFIES_GROUP_LEVEL_CAPABLE, ref m_gateway.m_device.m_ballast_modifies_group_level_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(KNX_GROUP_CAPABLE, ref m_gateway.m_device.m_knx_group_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(KNX_GROUP_LEVEL_SWITCHING_CAPABLE, ref m_gateway.m_device.m_knx_group_level_switching_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(FORCE_FUNCTION_CAPABLE, ref m_gateway.m_device.m_force_function_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(BLOCKING_FUNCTION_CAPABLE, ref m_gateway.m_device.m_blocking_function_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(STAIRCASE_FUNCTION_CAPABLE, ref m_gateway.m_device.m_staircase_function_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(SLAVE_FUNCTION_CAPABLE, ref m_gateway.m_device.m_slave_function);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(SEQUENCE_FUNCTION_CAPABLE, ref m_gateway.m_device.m_sequence_function_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(AUTO_ADDRESSING_CAPABLE, ref m_gateway.m_device.m_auto_addressing_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(RESET_BALLASTS_CAPABLE, ref m_gateway.m_device.m_reset_ballast_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(ADD_TO_LAST_GROUP_CAPABLE, ref m_gateway.m_device.m_add_to_last_group_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(ADD_TO_LAST_GROUP_CAPABLE_BIT, ref m_gateway.m_device.m_add_to_last_group_capable_bit);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(ADD_TO_MULTIPLE_GROUPS_CAPABLE, ref m_gateway.m_device.m_add_to_multiple_groups_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(GATEWAY_KNX_CONVERSION_CAPABLE, ref m_gateway.m_device.m_gateway_knx_conversion_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(GATEWAY_SELECTION_BYPASS_CAPABLE, ref m_gateway.m_device.m_gateway_selection_bypass_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(USING_INFORMATION_COMMAND_12, ref m_gateway.m_device.m_using_information_command_12);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(SET_CENTRAL_VALUE_CAPABLE, ref m_gateway.m_device.m_set_central_value_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(FORCE_UNSELECT_CHANNEL_CAPABLE, ref m_gateway.m_device.m_force_unselect_channel_capable);
                    l_connection_progress_ok &= l_active_device_description.GetConfig(EMERGENCY_LIGHT_DETECTION_CAPABLE, ref m_gateway.m_device.m_emergency_light_detection_capable);
                    //
                    if (l_connection_progress_ok && m_gateway.m_device.m_class == cEIBDevice.eDeviceClass.UNKNOWN)
                    {
                        //
                        l_connection_progress_ok = false;
                        // A description naming the UNKNOWN class is the only case reported as
                        // settings error 2.
                        l_connection_progress_error_settings_error = true;
                    }

                    //
                    m_gateway.m_device.m_is_valid = l_connection_progress_ok;
                    // m_is_valid takes the overall result before m_gateway.Init runs.
                    m_gateway.Init();
                }

                //
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 50.0, m_connection_progress_text[9]);
                }

                //
                if (HandleConnectionProgressAbort()) { return; }
                if (l_connection_progress_ok)
                {
                    //
                    double percent_start_value = 50.0;
                    // Same step counting as the demo path, so both report progress the same way.
                    double percent_output = (95.0 - percent_start_value) / m_gateway.m_device.m_info_num_outputs_supported;

                    //
                    double num_max_info_texts = 4.0;

                    //
                    if (m_gateway.BallastBrightnessStatusCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    if (m_gateway.BallastConflictDetectionCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    if (m_gateway.m_device.m_info_num_groups_supported > 0)
                    {
                        num_max_info_texts += 1 + m_gateway.m_device.m_info_num_groups_supported * 2;
                        if (m_gateway.KNXGroupCapable)
                        {
                            num_max_info_texts += 3 * ((m_gateway.m_device.m_info_num_groups_supported - 1) / 8 + 1);
                        }
                    }

                    //
                    if (m_gateway.LightcontrolCapable && m_gateway.m_device.m_info_num_regler_supported > 0)
                    {
                        num_max_info_texts += m_gateway.m_device.m_info_num_regler_supported;
                    }

                    //
                    if (m_gateway.LightsensorCapable && m_gateway.m_device.m_info_num_sensors_supported > 0)
                    {
                        num_max_info_texts += 2 * ((m_gateway.m_device.m_info_num_sensors_supported - 1) / 8 + 1);
                    }

                    //
                    if (m_gateway.EmergencyLightDetectionCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    if (m_gateway.EmergencyLightCapable)
                    {
                        num_max_info_texts += 1 + 2 * ((m_gateway.m_device.m_info_num_ballasts_supported - 1) / 4 + 1);
                    }

                    //
                    if (m_gateway.AutoAddressingCapable)
                    {
                        num_max_info_texts += 1;
                    }

                    //
                    percent_output /= num_max_info_texts;

                    //
                    if (l_connection_progress_info_ok)
                    {
                        //
                        if (HandleConnectionProgressAbort()) { return; }
                        cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_READ_MEMORY, new byte[] { FW_VERSION_MEMORY_TYPE, FW_VERSION_ADDRESS_0, FW_VERSION_ADDRESS_1, FW_VERSION_ADDRESS_2, FW_VERSION_ADDRESS_3 }, 0, null);
                        // The firmware read is the first real handshake. A failure does not fail
                        // the connection but raises m_poll_timeout to at least
                        // DEFAULT_POLL_TIMEOUT_FALLBACK for every later access; this step does not
                        // advance the percent.
                        bool l_firmware_read_ok = TORRILORAccessProperty(l_access);
                        if (l_firmware_read_ok)
                        {
                            m_gateway.UpdateGateway(l_access);
                        }
                        else
                        {
                            if (m_poll_timeout < DEFAULT_POLL_TIMEOUT_FALLBACK)
                            {
                                m_poll_timeout = DEFAULT_POLL_TIMEOUT_FALLBACK;
                            }
                        }
                    }

                    //
                    for (int cnt_output = 0; cnt_output < m_gateway.m_output_list.Count; cnt_output++)
                    {
                        //
                        byte l_output_number = (byte)m_gateway.m_output_list[cnt_output].m_number;
                        string l_output_name = m_gateway.m_output_list[cnt_output].Name;
                        // Prefix of every message for this output: text 10, the output name and a
                        // colon.
                        string l_message_output_index_text = m_connection_progress_text[10] + " " + l_output_name + ": ";

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_USED_ADDRESSES, new byte[] { l_output_number }, 0, null);
                            // Each read ANDs its result into l_connection_progress_info_ok;
                            // UpdateGateway still gets the access after a failure, with
                            // m_access_state set to FINISHED_FAILED.
                            l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[11]);
                            }
                        }

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_LAMP_FAILURES, new byte[] { l_output_number }, 0, null);
                            l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[12]);
                            }
                        }

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_SLAVE_FAILURES, new byte[] { l_output_number }, 0, null);
                            l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[13]);
                            }
                        }

                        //
                        if (l_connection_progress_info_ok)
                        {
                            //
                            if (HandleConnectionProgressAbort()) { return; }
                            cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_SLAVE_COMPARE, new byte[] { l_output_number }, 0, null);
                            l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                            m_gateway.UpdateGateway(l_access);

                            //
                            percent_start_value += percent_output;
                            // A failed slave compare on the plain GATEWAY class is reported as
                            // error 4 instead of a communication error.
                            if (!l_connection_progress_info_ok && m_gateway.m_device.m_class == cEIBDevice.eDeviceClass.GATEWAY)
                            {
                                //
                                l_connection_progress_restart_gateway_application_error = true;
                            }

                            //
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[14]);
                            }
                        }

                        //
                        if (m_gateway.BallastBrightnessStatusCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_SLAVE_ON_OFF, new byte[] { l_output_number }, 0, null);
                                l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[15]);
                                }
                            }
                        }

                        //
                        if (m_gateway.BallastConflictDetectionCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SLAVE_CONFILICT }, 0, null);
                                l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[16]);
                                }
                            }
                        }

                        // The group section is skipped when the device reports no groups.
                        if (m_gateway.m_device.m_info_num_groups_supported > 0)
                        {
                            //
                            for (int cnt_group = 0; cnt_group < m_gateway.m_device.m_info_num_groups_supported; cnt_group++)
                            {
                                //
                                byte l_group_number = (byte)m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_number;
                                string l_message_group_index_text = m_connection_progress_text[17] + " " + (l_group_number + 1) + " - ";

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SLAVES_IN_GROUP, 0, l_group_number }, 0, null);
                                    l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[18]);
                                    }
                                }

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    //
                                    cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, m_gateway.m_device.m_handshake_property.m_object_index, 203 + cnt_group, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR, 1, 40);
                                    // Group names come from properties 203 upward on the
                                    // handshake's object index, one per group, e.g. group 0 at 203
                                    // and group 15 at 218, each read as 40 elements.
                                    if (cFalconAccess.AccessProperty(l_request))
                                    {
                                        //
                                        byte[] l_data = null;
                                        try
                                        {
                                            l_data = (byte[])l_request.m_data;
                                        }
                                        catch
                                        {
                                            l_data = null;
                                        }

                                        //
                                        if (l_data != null)
                                        {
                                            // The bytes are decoded as UTF-7, null characters
                                            // removed and the result trimmed, so a padded 40-byte
                                            // field yields just the visible name.
                                            m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_name = Encoding.UTF7.GetString(l_data).Replace("\0", "");

                                            // trim
                                            m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_name = m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_name.Trim();

                                            //
                                            l_connection_progress_info_ok &= l_connection_progress_info_ok;
                                        }
                                        else
                                        {
                                            //
                                            l_connection_progress_info_ok = false;
                                        }
                                    }
                                    else
                                    {
                                        //
                                        l_connection_progress_info_ok = false;
                                    }

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[19]);
                                    }
                                }
                            }

                            //
                            if (m_gateway.AddToLastGroupCapable)
                            {
                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    // Property 219 holds the add-to-last-group state in the bit
                                    // named by the description, e.g. bit 2 and byte 0x24 give 0x24
                                    // & 0x04 = 4, so the option is on.
                                    cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, m_gateway.m_device.m_handshake_property.m_object_index, 219, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR, 1, 1);
                                    if (cFalconAccess.AccessProperty(l_request))
                                    {
                                        //
                                        int value = -1;
                                        int bit_number = m_gateway.m_device.m_add_to_last_group_capable_bit;
                                        if (bit_number >= 0 && bit_number < 8)
                                        {
                                            try
                                            {
                                                value = ((byte[])l_request.m_data)[0] & (0x01 << bit_number);
                                            }
                                            catch
                                            {
                                                value = -1;
                                            }
                                        }

                                        //
                                        if (value > -1)
                                        {
                                            m_gateway.m_add_to_last_group = !(value == 0);

                                            //
                                            l_connection_progress_info_ok &= l_connection_progress_info_ok;
                                        }
                                        else
                                        {
                                            //
                                            l_connection_progress_info_ok = false;
                                        }
                                    }
                                    else
                                    {
                                        //
                                        l_connection_progress_info_ok = false;
                                    }
                                }

                                //
                                percent_start_value += percent_output;
                                // The percent advances for this step even when the read was
                                // skipped after an earlier failure.
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[20]);
                                }
                            }

                            //
                            if (m_gateway.KNXGroupCapable)
                            {
                                //
                                for (int cnt_group = 0; cnt_group < m_gateway.m_device.m_info_num_groups_supported; cnt_group += 8)
                                {
                                    //
                                    byte l_group_number = (byte)m_gateway.m_output_list[cnt_output].m_group_list[cnt_group].m_number;
                                    // KNX group blocks are labelled by first and eighth group
                                    // number, e.g. 9-16.
                                    string l_message_group_index_text = m_connection_progress_text[17] + " " + (l_group_number + 1) + "-" + (l_group_number + 8) + " - ";

                                    //
                                    cTORRILORAccess.eCommand l_command = cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                                    if (m_gateway.UsingInformationCommand12)
                                    {
                                        l_command = cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }
                                        // Parameters are output, sub-request and the block's first
                                        // group number.
                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_LEVEL, l_group_number }, 0, null);
                                        l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[21]);
                                        }
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }
                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_STATUS, l_group_number }, 0, null);
                                        l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[22]);
                                        }
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }
                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_CONFIG, l_group_number }, 0, null);
                                        l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_group_index_text + m_connection_progress_text[23]);
                                        }
                                    }
                                }
                            }
                        }

                        //
                        if (m_gateway.LightcontrolCapable && m_gateway.m_device.m_info_num_regler_supported > 0)
                        {
                            //
                            for (int cnt_regler = 0; cnt_regler < m_gateway.m_device.m_info_num_regler_supported; cnt_regler++)
                            {
                                //
                                byte l_regler_number = (byte)m_gateway.m_output_list[cnt_output].m_regler_list[cnt_regler].m_number;
                                // Controllers are read one by one, labelled one-based.
                                string l_message_regler_index_text = m_connection_progress_text[24] + " " + (l_regler_number + 1) + " - ";

                                //
                                cTORRILORAccess.eCommand l_command = cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                                if (m_gateway.UsingInformationCommand12)
                                {
                                    l_command = cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                                }

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    // Parameters are output, sub-request and controller number.
                                    cTORRILORAccess l_access = new cTORRILORAccess(l_command, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_REGLER_STATUS, l_regler_number }, 0, null);
                                    l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_regler_index_text + m_connection_progress_text[25]);
                                    }
                                }
                            }
                        }

                        //
                        if (m_gateway.LightsensorCapable)
                        {
                            //
                            if (l_connection_progress_info_ok && m_gateway.m_device.m_info_num_sensors_supported > 0)
                            {
                                //
                                for (int cnt_sensor = 0; cnt_sensor < m_gateway.m_device.m_info_num_sensors_supported; cnt_sensor += 8)
                                {
                                    //
                                    byte l_sensor_number = (byte)m_gateway.m_output_list[cnt_output].m_sensor_list[cnt_sensor].m_number;
                                    // Sensors are requested per block of 8, labelled e.g. 1-8.
                                    string l_message_sensor_index_text = m_connection_progress_text[26] + " " + (l_sensor_number + 1) + "-" + (l_sensor_number + 8) + " - ";

                                    //
                                    cTORRILORAccess.eCommand l_command = cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                                    if (m_gateway.UsingInformationCommand12)
                                    {
                                        l_command = cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }
                                        // Parameters are output, sub-request and the block's first
                                        // sensor number.
                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SENSOR_VALUES, l_sensor_number }, 0, null);
                                        l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_sensor_index_text + m_connection_progress_text[27]);
                                        }
                                    }

                                    //
                                    if (l_connection_progress_info_ok)
                                    {
                                        //
                                        if (HandleConnectionProgressAbort()) { return; }
                                        cTORRILORAccess l_access = new cTORRILORAccess(l_command, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_SENSOR_STATUS, l_sensor_number }, 0, null);
                                        l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                        m_gateway.UpdateGateway(l_access);

                                        //
                                        percent_start_value += percent_output;
                                        if (m_connection_progress_notify_callback != null)
                                        {
                                            //
                                            cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_sensor_index_text + m_connection_progress_text[28]);
                                        }
                                    }
                                }
                            }
                        }

                        //
                        if (m_gateway.EmergencyLightDetectionCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                // Emergency detection is one request per output.
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CAPABLE }, 0, null);
                                l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[29]);
                                }
                            }
                        }

                        //
                        if (m_gateway.EmergencyLightCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                // Converter monitoring is one request per output before the
                                // per-block reads.
                                cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CONVERTER_MONITORED }, 0, null);
                                l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                m_gateway.UpdateGateway(l_access);

                                //
                                percent_start_value += percent_output;
                                if (m_connection_progress_notify_callback != null)
                                {
                                    //
                                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[30]);
                                }
                            }

                            //
                            for (int cnt_emg = 0; cnt_emg < m_gateway.m_device.m_info_num_ballasts_supported; cnt_emg += 4)
                            {
                                //
                                byte l_emg_number = (byte)m_gateway.m_output_list[cnt_output].m_ballast_list[cnt_emg].m_number;
                                // Emergency blocks cover 4 ballasts, labelled e.g. 1-4.
                                string l_message_emg_index_text = m_connection_progress_text[31] + " " + (l_emg_number + 1) + "-" + (l_emg_number + 4) + " - ";

                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    // Level and capabilities are requested per block, starting at
                                    // the block's first ballast number.
                                    cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_LEVEL, l_emg_number }, 0, null);
                                    l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_emg_index_text + m_connection_progress_text[32]);
                                    }
                                }
                                //
                                if (l_connection_progress_info_ok)
                                {
                                    //
                                    if (HandleConnectionProgressAbort()) { return; }
                                    cTORRILORAccess l_access = new cTORRILORAccess(cTORRILORAccess.eCommand.REQUEST_INFORMATION, new byte[] { l_output_number, (byte)cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CAPABILITIES, l_emg_number }, 0, null);
                                    l_connection_progress_info_ok &= TORRILORAccessProperty(l_access);
                                    m_gateway.UpdateGateway(l_access);

                                    //
                                    percent_start_value += percent_output;
                                    if (m_connection_progress_notify_callback != null)
                                    {
                                        //
                                        cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + l_message_emg_index_text + m_connection_progress_text[33]);
                                    }
                                }
                            }
                        }

                        //
                        if (m_gateway.AutoAddressingCapable)
                        {
                            //
                            if (l_connection_progress_info_ok)
                            {
                                //
                                if (HandleConnectionProgressAbort()) { return; }
                                // Auto addressing state is bit 0 of property 220 on the handshake
                                // object index.
                                cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, m_gateway.m_device.m_handshake_property.m_object_index, 220, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR, 1, 1);
                                if (cFalconAccess.AccessProperty(l_request))
                                {
                                    //
                                    int value = -1;
                                    try
                                    {
                                        value = ((byte[])l_request.m_data)[0] & 0x01;
                                    }
                                    catch
                                    {
                                        value = -1;
                                    }

                                    //
                                    if (value > -1)
                                    {
                                        // Any nonzero bit value means auto addressing is on.
                                        m_gateway.m_auto_addressing = !(value == 0);

                                        //
                                        l_connection_progress_info_ok &= l_connection_progress_info_ok;
                                    }
                                    else
                                    {
                                        //
                                        l_connection_progress_info_ok = false;
                                    }
                                }
                                else
                                {
                                    //
                                    l_connection_progress_info_ok = false;
                                }
                            }

                            //
                            percent_start_value += percent_output;
                            if (m_connection_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, percent_start_value, l_message_output_index_text + m_connection_progress_text[34]);
                            }
                        }
                    }

                    //
                    if (!l_connection_progress_info_ok)
                    {
                        //
                        l_connection_progress_error_communication = true;
                    }
                }
            }

            // error or success
            if (!l_connection_progress_ok || !l_connection_progress_info_ok)
            {
                //
                object[] progress_result = null;
                // The last matching flag wins: restart error 4 over communication 3 over settings
                // 2; with none set the code stays 1, e.g. when no description matched.
                int error_code = 1;
                if (l_connection_progress_error_settings_error)
                {
                    error_code = 2;
                }
                if (l_connection_progress_error_communication)
                {
                    error_code = 3;
                }
                if (l_connection_progress_restart_gateway_application_error)
                {
                    error_code = 4;
                }
                progress_result = new object[2] { 100.0, error_code };
                // The failure result is sent here and, because progress is still flagged active,
                // again by DisconnectFromDevice, which also closes the connection.
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, progress_result);
                }

                //
                DisconnectFromDevice(progress_result, false);
            }
            else
            {
                // Success is a single 100.0 and the connection stays open; clearing
                // m_connection_progress_active afterwards lets the access thread start running
                // queued accesses.
                if (m_connection_progress_notify_callback != null)
                {
                    //
                    cAsyncCall.BeginInvoke(m_connection_progress_notify_callback, 100.0);
                }
            }
            m_connection_progress_active = false;
        }

        //
        public static string[] ScanEIBBus()
        {
            //
            string[] l_physical_address_list = null;

            //
            if (!m_connected && m_current_connection_setting != null)
            {
                // request devices that are in programming mode
                if (cFalconAccess.OpenKNXInterface(m_current_connection_setting.m_setting, true, null))
                {
                    // Runs only while disconnected and with a setting: the interface is opened in
                    // search mode to list devices in programming mode, and a failed search gives
                    // null.
                    if (!cFalconAccess.SearchDevicesInProgrammingMode(ref l_physical_address_list))
                    {
                        l_physical_address_list = null;
                    }
                    // The interface is closed before the per-device loop, which opens a separate
                    // connection to each address.
                    cFalconAccess.CloseKNXInterface();
                }

                //
                if (l_physical_address_list != null)
                {
                    // disable led on devices that are in programming mode
                    foreach (string l_physical_address in l_physical_address_list)
                    {
                        //
                        if (cFalconAccess.OpenKNXInterface(m_current_connection_setting.m_setting, false, l_physical_address))
                        {
                            //
                            cFalconAccess.OpenMemoryAccess();
                            // Writes ProgammingModeLEDDisable at memory offset
                            // ProgrammingModeFlagMemoryAccess with 0 as last argument; the results
                            // of these calls are not checked.
                            object value = ProgammingModeLEDDisable;
                            cFalconAccess.AccessMemory(false, ProgrammingModeFlagMemoryAccess, ref value, 0);
                            cFalconAccess.CloseMemoryAccess();

                            //
                            cFalconAccess.CloseKNXInterface();
                        }
                    }
                }
            }

            // 
            if (cDemoProperties.m_demo_program_button_pressed)
            {
                //
                int cnt = 0;
                // The demo address is prepended at index 0, e.g. two found devices give three
                // entries with the demo first; with none found the result holds only the demo
                // address.
                if (l_physical_address_list != null)
                {
                    cnt = l_physical_address_list.Length;
                }
                string[] l_physical_address_list_new = new string[cnt + 1];

                if (l_physical_address_list != null)
                {
                    l_physical_address_list.CopyTo(l_physical_address_list_new, 1);
                }

                l_physical_address_list_new[0] = cDemoProperties.m_demo_device.PhysicalAddress;

                l_physical_address_list = l_physical_address_list_new;
            }

            //
            return l_physical_address_list;
        }

        //
        private static Queue<cTORRILORAccess> m_low_priority_access_queue = new Queue<cTORRILORAccess>();
        /// <summary>
        /// Three FIFO queues by priority. Where both locks are needed, m_queue_access_lock is taken
        /// before m_current_access_lock, and the access thread takes the gateway state lock before
        /// m_queue_access_lock.
        /// </summary>
        private static Queue<cTORRILORAccess> m_mid_priority_access_queue = new Queue<cTORRILORAccess>();
        private static Queue<cTORRILORAccess> m_high_priority_access_queue = new Queue<cTORRILORAccess>();
        private static cTORRILORAccess m_current_access = null;
        private static Thread m_access_thread = null;
        private static volatile bool m_access_thread_active = false;
        private static object m_queue_access_lock = new object();
        private static object m_current_access_lock = new object();
        /// <summary>
        /// Reused by TORRILORAccessProperty for the extended write, the extended poll and the
        /// parameter write; CopyValues refreshes it before each use.
        /// </summary>
        private static cFalconAccess.cPropertyInfo m_property_info = new cFalconAccess.cPropertyInfo(0, 0, cEIBAInteropWrapper.ePropertyDataType.UNSIGNED_CHAR, 1, 1);

        //
        internal static void AddAccess(cTORRILORAccess access, eAccessPriority priority)
        {
            //
            access.m_priority = priority;

            // add to queue
            switch (priority)
            {
                // The priority is stored on the access before it is queued. HIGH and HIGH_UPDATE
                // share the high queue and differ only in how the access thread applies the
                // result.
                case eAccessPriority.HIGH:
                case eAccessPriority.HIGH_UPDATE:
                    lock (m_queue_access_lock)
                    {
                        m_high_priority_access_queue.Enqueue(access);
                    }
                    break;

                case eAccessPriority.MID:
                    lock (m_queue_access_lock)
                    {
                        m_mid_priority_access_queue.Enqueue(access);
                    }
                    break;

                case eAccessPriority.LOW:
                    lock (m_queue_access_lock)
                    {
                        m_low_priority_access_queue.Enqueue(access);
                    }
                    break;

                //
                default:
                    lock (m_mid_priority_access_queue)
                    {
                        m_mid_priority_access_queue.Enqueue(access);
                    }
                    break;
            }
        }

        //
        public enum eAccessPriority : int
        {
            //
            LOW,

            //
            MID,

            //
            HIGH,

            //
            HIGH_UPDATE,
        }

        //
        private static void StartTORRILORAccessThread()
        {
            // Creates the access thread once; a call while it exists does nothing.
            // m_access_thread_active is set before Start so the loop runs from its first check.
            if (m_access_thread == null)
            {
                //
                m_access_thread = new Thread(new ThreadStart(TORRILORAccessThread));
                m_access_thread.IsBackground = true;
                m_access_thread.Priority = ThreadPriority.AboveNormal;
                m_access_thread.Name = "TORRILOR Access Thread";
                m_access_thread_active = true;
                m_access_thread.Start();
            }
        }

        //
        private static void StopTORRILORAccessThread()
        {
            if (m_access_thread != null)
            {
                //
                try
                {
                    // Clears the loop flag, gives the thread up to 5 s to leave its loop, then
                    // calls Abort; any exception is swallowed.
                    m_access_thread_active = false;
                    m_access_thread.Join(5000);
                    m_access_thread.Abort();
                }
                catch
                {
                    //
                }
                m_access_thread = null;
            }
        }

        //
        private static void TORRILORAccessThread()
        {
            //
            long l_current_access_started_time = 0;

            //
            while (m_access_thread_active)
            {
                //
                if (m_current_access == null)
                {
                    // Takes the next access only when none is pending. The high queue is checked
                    // first and the medium and low queues only when the higher ones are empty, so
                    // a non-empty queue whose wait has not passed blocks the lower queues that
                    // round; e.g. with 250 ms low wait and the last access started 100 ms ago, a
                    // low item waits about 150 ms more.
                    lock (m_queue_access_lock)
                    {
                        lock (m_current_access_lock)
                        {
                            if (m_high_priority_access_queue.Count > 0)
                            {
                                if (cTime.GetDelta(cTime.eDeltaFormat.MILLISECOND, l_current_access_started_time) >= m_high_priority_wait || m_high_priority_wait == 0)
                                {
                                    m_current_access = m_high_priority_access_queue.Dequeue();
                                }
                            }
                            else if (m_mid_priority_access_queue.Count > 0)
                            {
                                if (cTime.GetDelta(cTime.eDeltaFormat.MILLISECOND, l_current_access_started_time) >= m_medium_priority_wait || m_medium_priority_wait == 0)
                                {
                                    m_current_access = m_mid_priority_access_queue.Dequeue();
                                }
                            }
                            else if (m_low_priority_access_queue.Count > 0)
                            {
                                if (cTime.GetDelta(cTime.eDeltaFormat.MILLISECOND, l_current_access_started_time) >= m_low_priority_wait || m_low_priority_wait == 0)
                                {
                                    m_current_access = m_low_priority_access_queue.Dequeue();
                                }
                            }
                        }
                    }
                }

                //
                if (m_gateway != null && !m_gateway.Valid)
                {
                    //
                    lock (m_current_access_lock)
                    {
                        // While the gateway is not valid, a pending access is dropped without
                        // execution or callback.
                        m_current_access = null;
                    }
                }

                //
                if (m_current_access != null && !m_connection_progress_active)
                {
                    //
                    l_current_access_started_time = cTime.GetNow(cTime.eDeltaFormat.MILLISECOND);
                    // Accesses run only when no connection progress is active; otherwise the
                    // pending access stays in m_current_access until the progress ends.
                    bool l_access_result = false;

                    // try to access TORRILOR
                    if (cDemoProperties.m_demo_mode)
                    {
                        // Demo mode succeeds after the demo delay, without bus traffic, gateway
                        // update or any notify callback.
                        l_access_result = true;
                        Thread.Sleep(cDemoProperties.m_demo_access_thread_sleep);
                    }
                    else
                    {
                        // Under the gateway state lock and queue lock, UpdateGateway runs when the
                        // high queue is empty, or for HIGH_UPDATE accesses even when more high
                        // items wait; in every other case the result is not applied.
                        l_access_result = TORRILORAccessProperty(m_current_access);

                        //
                        bool l_access_of_queue = false;
                        lock (m_gateway.m_gateway_state_change_lock)
                        {
                            lock (m_queue_access_lock)
                            {
                                if (m_high_priority_access_queue.Count == 0)
                                {
                                    l_access_of_queue = m_gateway.UpdateGateway(m_current_access);
                                }
                                else if (m_current_access.m_priority == eAccessPriority.HIGH_UPDATE)
                                {
                                    // UpdateGateway's return value decides whether the gateway
                                    // callback fires; the connection-lost callback fires while
                                    // ConnectionLostTrigger is set, and the torrilor callback
                                    // always gets the access, its result and its token.
                                    l_access_of_queue = m_gateway.UpdateGateway(m_current_access);
                                }
                            }
                        }

                        //
                        if (l_access_of_queue && m_gateway_notify_callback != null)
                        {
                            //
                            cAsyncCall.BeginInvoke(m_gateway_notify_callback, null);
                        }

                        //
                        if (m_gateway.ConnectionLostTrigger && m_gateway_connection_lost_notify_callback != null)
                        {
                            //
                            cAsyncCall.BeginInvoke(m_gateway_connection_lost_notify_callback, null);
                        }

                        //
                        if (m_torrilor_notify_callback != null)
                        {
                            //
                            cAsyncCall.BeginInvoke(m_torrilor_notify_callback, m_current_access, l_access_result, m_current_access.m_token);
                        }
                    }

                    //
                    lock (m_current_access_lock)
                    {
                        // Clearing m_current_access under its lock makes GetQueueInformation count
                        // the access as finished; the loop then sleeps 1 ms.
                        m_current_access = null;
                    }
                }

                //
                Thread.Sleep(MIN_SLEEP_TORRILOR_ACCESS_THREAD);
            }
        }

        // low level procedure to access torrilor settings and systems
        private static bool TORRILORAccessProperty(cTORRILORAccess access)
        {
            //
            bool l_access_ok = false;
            // Makes m_retries + 1 attempts, e.g. 0 retries give one. A failed write or failed
            // answer read leaves the retry loop through break, while a failed or timed-out poll
            // ends only the poll loop, so another attempt follows.
            for (int i = 0; i <= access.m_retries && !l_access_ok; i++)
            {
                //
                if (!l_access_ok && i > 0)
                {
                    //
                    cLogConsole.Output("Wait for retry.");
                    access.m_access_state = cTORRILORAccess.eAccessState.WAIT_FOR_RETRY;
                }

                //
                l_access_ok = true;

                // write extended parameters
                if (m_gateway.m_device.m_extended_configuration_property != null)
                {
                    //
                    if (l_access_ok)
                    {
                        //
                        access.m_access_state = cTORRILORAccess.eAccessState.WAIT_FOR_WRITING_EXTENDED_CONFIGURATION;
                        // Extended layout: command and parameters go out in one write sized to the
                        // data, e.g. {0x02, 0x01} is written as two elements.
                        byte[] data = access.GetExtendedConfigurationData();
                        m_property_info.CopyValues(m_gateway.m_device.m_extended_configuration_property, data.Length);
                        //
                        cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetWriteRequest(null, null, null, m_property_info, true, data);
                        if (!cFalconAccess.AccessProperty(l_request))
                        {
                            //
                            cLogConsole.Output(string.Concat("Failed to access falcon for writing extended configuration object. ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                            l_access_ok = false;
                            break;
                        }
                    }

                    //
                    if (l_access_ok)
                    {
                        //
                        access.m_access_state = cTORRILORAccess.eAccessState.WAIT_FOR_READING_ACKNOWLEDGE;
                        // For reads the whole extended property is polled, so the answer arrives
                        // together with the status byte; for writes only its first element is
                        // polled.
                        if (access.m_read_access)
                        {
                            //
                            m_property_info.CopyValues(m_gateway.m_device.m_extended_configuration_property);
                        }
                        else
                        {
                            //
                            m_property_info.CopyValues(m_gateway.m_device.m_extended_configuration_property, 1);
                        }
                        //
                        cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, m_property_info);
                        //
                        bool l_waiting = true;
                        // The timer starts once before the loop, so m_poll_timeout limits the
                        // whole wait rather than each read.
                        long l_start_ticks = cTime.GetNow(cTime.eDeltaFormat.MILLISECOND);
                        while (l_waiting)
                        {
                            //
                            if (!cFalconAccess.AccessProperty(l_request))
                            {
                                //
                                cLogConsole.Output(string.Concat("Failed to access falcon for reading command and parameter object. ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                l_waiting = false;
                                l_access_ok = false;
                                break;
                            }

                            //
                            int value = -1;
                            try
                            {
                                value = ((byte[])l_request.m_data)[0];
                            }
                            catch
                            {
                                value = -1;
                            }

                            //
                            if (value > -1)
                            {
                                //
                                if (value == (byte)access.m_expected_return_command)
                                {
                                    //
                                    l_waiting = false;
                                    // Byte 0 is the status and the rest is the answer, which must
                                    // be exactly extended minus handshake elements long, e.g. 10 -
                                    // 1 = 9 bytes; a mismatch fails this attempt but allows a
                                    // retry.
                                    if (access.m_read_access)
                                    {
                                        //
                                        byte[] read_data = null;
                                        try
                                        {
                                            //
                                            byte[] source_data = (byte[])l_request.m_data;
                                            // A single-byte read gives no answer data and fails
                                            // the attempt.
                                            if (source_data.Length > 1)
                                            {
                                                read_data = new byte[source_data.Length - 1];
                                                for (int j = 0; j < read_data.Length; j++)
                                                {
                                                    read_data[j] = source_data[j + 1];
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            read_data = null;
                                        }

                                        //
                                        if (read_data != null)
                                        {
                                            //
                                            access.m_read_data = read_data;

                                            //
                                            try
                                            {
                                                if (read_data.Length != m_gateway.m_device.m_extended_configuration_property.m_num_elements - m_gateway.m_device.m_handshake_property.m_num_elements)
                                                {
                                                    cLogConsole.Output(string.Concat("Readed data size is not matching. ", access.ToString("command"), " / expected: ", access.ToString("expected"), " / readed: ", access.ToString("answer")));
                                                    l_access_ok = false;
                                                }
                                            }
                                            catch
                                            {
                                                // ignore
                                            }
                                        }
                                        else
                                        {
                                            l_access_ok = false;
                                        }
                                    }
                                }
                                else if (value == (byte)cTORRILORAccess.eReturnCommand.COMMAND_UNKNOWN)
                                {
                                    cLogConsole.Output(string.Concat("Unknown command received. ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                    l_waiting = false;
                                    l_access_ok = false;
                                }
                                else if (value == (byte)cTORRILORAccess.eReturnCommand.COMMAND_WIP_ENDLESS)
                                {
                                    // COMMAND_WIP_ENDLESS allows up to ENDLESS_POLL_TIMEOUT; until
                                    // then the loop polls again with no pause between reads.
                                    if (cTime.GetDelta(cTime.eDeltaFormat.MILLISECOND, l_start_ticks) > ENDLESS_POLL_TIMEOUT)
                                    {
                                        cLogConsole.Output(string.Concat("Timeout (long). ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                        l_waiting = false;
                                        l_access_ok = false;
                                    }
                                }
                                else
                                {
                                    // Any other status, including COMMAND_RECEIVED while a data
                                    // answer is expected, keeps polling until m_poll_timeout
                                    // passes.
                                    if (cTime.GetDelta(cTime.eDeltaFormat.MILLISECOND, l_start_ticks) > m_poll_timeout)
                                    {
                                        cLogConsole.Output(string.Concat("Timeout (short). ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                        l_waiting = false;
                                        l_access_ok = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // A poll without usable data ends this attempt.
                                l_waiting = false;
                                l_access_ok = false;
                                break;
                            }
                        }
                    }
                }

                // standard 
                else
                {
                    // write parameters
                    if (l_access_ok && access.m_parameters != null && access.m_parameters.Length > 0)
                    {
                        //
                        access.m_access_state = cTORRILORAccess.eAccessState.WAIT_FOR_WRITING_PARAMS;
                        // Standard layout, step one: the parameters are written to the
                        // configuration property sized to their count; without parameters this
                        // write is skipped.
                        m_property_info.CopyValues(m_gateway.m_device.m_configuration_property, access.m_parameters.Length);
                        //
                        cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetWriteRequest(null, null, null, m_property_info, true, access.m_parameters);
                        if (!cFalconAccess.AccessProperty(l_request))
                        {
                            //
                            cLogConsole.Output(string.Concat("Failed to access falcon for writing parameter object. ", access.ToString("command")));
                            l_access_ok = false;
                            break;
                        }
                    }

                    //
                    if (l_access_ok)
                    {
                        //
                        access.m_access_state = cTORRILORAccess.eAccessState.WAIT_FOR_WRITING_HANDSHAKE;
                        // Step two writes the command byte to the handshake property, through
                        // which the device then reports its status.
                        byte[] data = access.GetCommandData();
                        //
                        cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetWriteRequest(null, null, null, m_gateway.m_device.m_handshake_property, true, data);
                        if (!cFalconAccess.AccessProperty(l_request))
                        {
                            //
                            cLogConsole.Output(string.Concat("Failed to access falcon for writing command object. ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                            l_access_ok = false;
                            break;
                        }
                    }

                    //
                    if (l_access_ok)
                    {
                        //
                        access.m_access_state = cTORRILORAccess.eAccessState.WAIT_FOR_READING_ACKNOWLEDGE;
                        // Step three polls the handshake property with the same status rules as
                        // the extended layout.
                        cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, m_gateway.m_device.m_handshake_property);
                        //
                        bool l_waiting = true;
                        long l_start_ticks = cTime.GetNow(cTime.eDeltaFormat.MILLISECOND);
                        while (l_waiting)
                        {
                            //
                            if (!cFalconAccess.AccessProperty(l_request))
                            {
                                //
                                cLogConsole.Output(string.Concat("Failed to access falcon for reading command object. ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                l_waiting = false;
                                l_access_ok = false;
                                break;
                            }

                            //
                            int value = -1;
                            try
                            {
                                value = ((byte[])l_request.m_data)[0];
                            }
                            catch
                            {
                                value = -1;
                            }

                            //
                            if (value > -1)
                            {
                                //
                                if (value == (byte)access.m_expected_return_command)
                                {
                                    //
                                    l_waiting = false;
                                }
                                else if (value == (byte)cTORRILORAccess.eReturnCommand.COMMAND_UNKNOWN)
                                {
                                    cLogConsole.Output(string.Concat("Unknown command received. ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                    l_waiting = false;
                                    l_access_ok = false;
                                }
                                else if (value == (byte)cTORRILORAccess.eReturnCommand.COMMAND_WIP_ENDLESS)
                                {
                                    if (cTime.GetDelta(cTime.eDeltaFormat.MILLISECOND, l_start_ticks) > ENDLESS_POLL_TIMEOUT)
                                    {
                                        cLogConsole.Output(string.Concat("Timeout (long). ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                        l_waiting = false;
                                        l_access_ok = false;
                                    }
                                }
                                else
                                {
                                    if (cTime.GetDelta(cTime.eDeltaFormat.MILLISECOND, l_start_ticks) > m_poll_timeout)
                                    {
                                        cLogConsole.Output(string.Concat("Timeout (short). ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                                        l_waiting = false;
                                        l_access_ok = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                l_waiting = false;
                                l_access_ok = false;
                                break;
                            }
                        }
                    }

                    // read output
                    if (l_access_ok && access.m_read_access)
                    {
                        //
                        access.m_access_state = cTORRILORAccess.eAccessState.WAIT_FOR_READING_ANSWER;
                        // Step four, reads only: the full configuration property is read and must
                        // have exactly its declared element count; a failed read leaves the retry
                        // loop, while a size mismatch allows a retry.
                        cFalconAccess.cPropertyRequest l_request = cFalconAccess.cPropertyRequest.GetReadRequest(null, null, null, m_gateway.m_device.m_configuration_property);
                        if (!cFalconAccess.AccessProperty(l_request))
                        {
                            //
                            cLogConsole.Output(string.Concat("Failed to access falcon for reading parameter object. ", access.ToString("command"), " / expected: ", access.ToString("expected")));
                            l_access_ok = false;
                            break;
                        }

                        //
                        byte[] read_data = null;
                        try
                        {
                            read_data = (byte[])l_request.m_data;
                        }
                        catch
                        {
                            read_data = null;
                        }

                        //
                        if (read_data != null)
                        {
                            //
                            access.m_read_data = read_data;

                            //
                            if (read_data.Length != m_gateway.m_device.m_configuration_property.m_num_elements)
                            {
                                cLogConsole.Output(string.Concat("Readed data size is not matching. ", access.ToString("command"), " / expected: ", access.ToString("expected"), " / readed: ", access.ToString("answer")));
                                l_access_ok = false;
                            }
                        }
                        else
                        {
                            l_access_ok = false;
                        }
                    }
                }
            }

            // wait synchronize
            if (m_wait_synchronize_duration > 0)
            {
                // Runs once after all attempts rather than between retries, whether the access
                // succeeded or not.
                Thread.Sleep(m_wait_synchronize_duration);
            }

            //
            if (l_access_ok)
            {
                // The final state reflects the last attempt.
                access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_OK;
            }
            else
            {
                access.m_access_state = cTORRILORAccess.eAccessState.FINISHED_FAILED;
            }

            //
            return l_access_ok;
        }

        //
        public static cQueueInformation GetQueueInformation(object token)
        {
            //
            cQueueInformation l_queue_information = new cQueueInformation(token);

            //
            cTORRILORAccess[] l_high_priority_access_queue;
            // Copies all queues and the current access under both locks, then counts and searches
            // the copies without holding the locks.
            cTORRILORAccess[] l_mid_priority_access_queue;
            cTORRILORAccess[] l_low_priority_access_queue;
            cTORRILORAccess l_current_access;

            //
            lock (m_queue_access_lock)
            {
                lock (m_current_access_lock)
                {
                    l_high_priority_access_queue = m_high_priority_access_queue.ToArray();
                    l_mid_priority_access_queue = m_mid_priority_access_queue.ToArray();
                    l_low_priority_access_queue = m_low_priority_access_queue.ToArray();
                    l_current_access = m_current_access;
                }
            }

            //
            if (l_high_priority_access_queue != null)
            {
                l_queue_information.m_num_high_queue_items = l_high_priority_access_queue.Length;
            }
            if (l_mid_priority_access_queue != null)
            {
                l_queue_information.m_num_mid_queue_items = l_mid_priority_access_queue.Length;
            }
            if (l_low_priority_access_queue != null)
            {
                l_queue_information.m_num_low_queue_items = l_low_priority_access_queue.Length;
            }
            if (l_current_access != null)
            {
                l_queue_information.m_num_current_item = 1;
            }

            //
            l_queue_information.m_num_all_queue_items =
                l_queue_information.m_num_high_queue_items +
                l_queue_information.m_num_mid_queue_items +
                l_queue_information.m_num_low_queue_items +
                l_queue_information.m_num_current_item;

            //
            l_queue_information.m_all_queue_item_position = -1;
            bool l_found = false;
            // Searches from the low queue's tail toward the running access, so the token's last
            // access in execution order is reported. The position counts the items ahead, e.g. one
            // running, 2 high, 3 mid and the token at low index 1 give 1 + 2 + 3 + 1 = 7.
            for (int i = l_low_priority_access_queue.Length - 1; i > -1 && !l_found; i--)
            {
                l_found = l_low_priority_access_queue[i].m_token == token;
                if (l_found)
                {
                    l_queue_information.m_all_queue_item_position = l_queue_information.m_num_current_item + l_queue_information.m_num_high_queue_items + l_queue_information.m_num_mid_queue_items + i;
                }
            }
            for (int i = l_mid_priority_access_queue.Length - 1; i > -1 && !l_found; i--)
            {
                l_found = l_mid_priority_access_queue[i].m_token == token;
                if (l_found)
                {
                    l_queue_information.m_all_queue_item_position = l_queue_information.m_num_current_item + l_queue_information.m_num_high_queue_items + i;
                }
            }
            for (int i = l_high_priority_access_queue.Length - 1; i > -1 && !l_found; i--)
            {
                l_found = l_high_priority_access_queue[i].m_token == token;
                if (l_found)
                {
                    l_queue_information.m_all_queue_item_position = l_queue_information.m_num_current_item + i;
                }
            }
            // A running access with the token is position 0, found only when no queued access
            // carries it.
            if (l_current_access != null && !l_found)
            {
                l_found = l_current_access.m_token == token;
                if (l_found)
                {
                    l_queue_information.m_all_queue_item_position = 0;
                }
            }

            //
            if (!l_found)
            {
                l_queue_information.m_all_queue_item_position = -1;
            }

            //
            return l_queue_information;
        }

        //
        public static bool AnyQueueItemOpen(object token)
        {
            //
            cQueueInformation l_queue_information = GetQueueInformation(token);

            //
            if (l_queue_information.m_all_queue_item_position >= 0)
            {
                // True while any queued or running access carries the token; a null token matches
                // accesses created with a null token.
                return true;
            }

            //
            return false;
        }

        //
        public static void ClearQueue(eAccessPriority priority)
        {
            //
            lock (m_queue_access_lock)
            {
                lock (m_current_access_lock)
                {
                    // Drops the waiting items of one queue; HIGH and HIGH_UPDATE both clear the
                    // shared high queue, and the running access is not affected.
                    switch (priority)
                    {
                        //
                        case eAccessPriority.HIGH:
                        case eAccessPriority.HIGH_UPDATE:
                            m_high_priority_access_queue.Clear();
                            break;

                        //
                        case eAccessPriority.MID:
                            m_mid_priority_access_queue.Clear();
                            break;

                        //
                        case eAccessPriority.LOW:
                            m_low_priority_access_queue.Clear();
                            break;
                    }
                }
            }
        }

        // check state of torrilor access and report as progress
        private static volatile bool m_token_progress_active = false;
        /// <summary>
        /// State of the single token-progress thread; only one wait can run at a time.
        /// </summary>
        private static Delegates.dVoidMethodObjectArray m_token_progress_notify_callback = null;
        private static Thread m_token_progress_thread = null;
        private static cQueueInformation m_token_start_state = null;
        /// <summary>
        /// The access thread sleeps 1 ms per loop round; the token-progress thread waits 200 ms
        /// between updates.
        /// </summary>
        private const int MIN_SLEEP_TORRILOR_ACCESS_THREAD = 1;
        private const int MIN_SLEEP_TOKEN_PROGRESS_THREAD = 200; // ms

        //
        public static bool WaitForToken(object token, Delegates.dVoidMethodObjectArray callback)
        {
            //
            if (m_connected && !m_token_progress_active)
            {
                //
                m_token_progress_notify_callback = callback;
                // Starts only while connected and no other wait runs; the start snapshot is taken
                // before the thread starts, so progress is measured from the queue state at call
                // time.
                m_token_progress_thread = new Thread(new ThreadStart(WaitForToken_ProgressThread));
                m_token_progress_thread.IsBackground = true;
                m_token_progress_thread.Priority = ThreadPriority.Normal;
                m_token_progress_thread.Name = "Wait For Token Progress Thread";

                //
                m_token_progress_active = true;
                m_token_start_state = cTORRILOR.GetQueueInformation(token);
                m_token_progress_thread.Start();
                return true;
            }

            //
            return false;
        }

        //
        private static void WaitForToken_ProgressThread()
        {
            //
            bool l_finish = false;
            // A non-null token with no open access finishes after one 200 ms pause; a null token
            // tracks the total number of open items instead of one position. A final 100.0 is
            // always sent before the flag is cleared.
            double l_percent = 0;

            //
            if (m_token_start_state.m_item != null && m_token_start_state.m_all_queue_item_position < 0)
            {
                //
                l_finish = true;
                l_percent = 100;

                //
                Thread.Sleep(MIN_SLEEP_TOKEN_PROGRESS_THREAD);
            }
            else
            {
                //
                while (!l_finish)
                {
                    //
                    cQueueInformation l_queue_information = GetQueueInformation(m_token_start_state.m_item);

                    //
                    if (m_token_start_state.m_item != null)
                    {
                        if (l_queue_information.m_all_queue_item_position < 0)
                        {
                            //
                            l_finish = true;
                            l_percent = 100;
                        }
                        else
                        {
                            //
                            double delta = m_token_start_state.m_all_queue_item_position - l_queue_information.m_all_queue_item_position;
                            // Percent is the distance moved toward the front over start position
                            // plus one, e.g. start 9 and now 4 give 5 * 100 / 10 = 50.
                            l_percent = delta * 100 / (m_token_start_state.m_all_queue_item_position + 1);

                            //
                            if (m_token_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_token_progress_notify_callback, l_percent);
                            }
                        }
                    }
                    //
                    else
                    {
                        //
                        if (l_queue_information.m_num_all_queue_items == 0)
                        {
                            //
                            l_finish = true;
                            // Null token: done once all queues and the current slot are empty.
                            l_percent = 100;
                        }
                        else
                        {
                            //
                            double delta = m_token_start_state.m_num_all_queue_items - l_queue_information.m_num_all_queue_items;
                            // E.g. 9 items at start and 3 now give 6 * 100 / 10 = 60; if more
                            // items were queued since the start, the value is negative.
                            l_percent = delta * 100 / (m_token_start_state.m_num_all_queue_items + 1);

                            //
                            if (m_token_progress_notify_callback != null)
                            {
                                //
                                cAsyncCall.BeginInvoke(m_token_progress_notify_callback, l_percent);
                            }
                        }
                    }

                    //
                    Thread.Sleep(MIN_SLEEP_TOKEN_PROGRESS_THREAD);
                }
            }

            //
            if (m_token_progress_notify_callback != null)
            {
                //
                cAsyncCall.BeginInvoke(m_token_progress_notify_callback, 100.0);
            }

            //
            m_token_progress_active = false;
        }
    }
}
