/*
 * Holds the identity, version data, info counts and capability flags of one EIB gateway device and
 * exposes them through read-only properties. Nothing in the class sets its internal fields except
 * the initializers and Clear, so their values come from other code in the assembly. The public
 * getters add the rules. While m_is_valid is false, every count reads 0, every capability false
 * and the capability bit -1. Group-related capabilities also need a nonzero group count, and
 * several features of a GROUP_GATEWAY stay off until its firmware has been read from the device.
 * The version properties turn packed integers into display strings.
 */
using SupportLibrary.Numbers;
using FalconAccess;

namespace TORRILOR.Gateway
{    
    public class cEIBDevice
    {
        /// <summary>
        /// The class chooses which class-specific rules apply: GROUP_GATEWAY triggers the
        /// firmware-read check, LIGHTCONTROL_GATEWAY enables light control and sensors, and
        /// EMERGENCY_LIGHT_GATEWAY makes EmergencyLightCapable true. UNKNOWN is the value after
        /// construction and after Clear.
        /// </summary>
        public enum eDeviceClass
        {
            UNKNOWN = -1,
            GATEWAY = 0,
            GROUP_GATEWAY = 1,
            LIGHTCONTROL_GATEWAY = 2,
            EMERGENCY_LIGHT_GATEWAY = 3,
            LIGHTCONTROL_1_10V = 4, 
        }

        internal eDeviceClass m_class = eDeviceClass.UNKNOWN;

        /// <summary>
        /// PhysicalAddress returns this without checking validity, so an invalid device still shows
        /// it; Clear restores this same default.
        /// </summary>
        internal string m_physical_address = "0.0.0";
        /// <summary>
        /// -1 in these integer fields means not yet known; ECUVersion, ApplicationVersion and
        /// FWVersion test for negative values and print an empty or dash text instead of a version.
        /// </summary>
        internal int m_mask_version_id = -1;
        internal int m_manufacturer_id = -1;
        internal int m_application_manufacturer_id = -1;
        internal int m_application_device_type_id = -1;
        internal int m_application_version = -1;
        internal int m_firmware_version = -1;
        /// <summary>
        /// Set when the firmware version came from the device. FWVersion needs it, and for a
        /// GROUP_GATEWAY it also gates advanced dimming, auto addressing, ballast reset, emergency
        /// light detection and group test.
        /// </summary>
        internal bool m_firmware_readed_from_device = false;
        internal int m_ecu_class = -1;
        internal int m_ecu_version = -1;

        /// <summary>
        /// Master gate for the public getters: while false, every count reads 0, every capability
        /// false and AddToLastGroupCapableBit -1, whereas the name, address, program and version
        /// texts are not gated.
        /// </summary>
        internal bool m_is_valid = false;

        /// <summary>
        /// Property descriptors from FalconAccess kept with the device; this class only stores
        /// them, and Clear sets them to null.
        /// </summary>
        internal FalconAccess.cFalconAccess.cPropertyInfo m_handshake_property = null;
        internal FalconAccess.cFalconAccess.cPropertyInfo m_configuration_property = null;
        internal FalconAccess.cFalconAccess.cPropertyInfo m_extended_configuration_property = null;

        /// <summary>
        /// Info strings and counts start empty or zero; the strings are returned as they are, the
        /// counts only through getters that check Valid.
        /// </summary>
        internal string m_info_manufacturer_name = "";
        internal string m_info_device_name = "";
        internal int m_info_num_outputs_supported = 0;
        internal int m_info_num_ballasts_supported = 0;
        internal int m_info_num_groups_supported = 0;
        internal int m_info_num_regler_supported = 0;
        internal int m_info_num_sensors_supported = 0;
        internal string m_info_application_program = "";

        /// <summary>
        /// Raw capability flags; each public ...Capable getter combines its flag with Valid and,
        /// for some, with the group count or the device class, so callers should read them through
        /// the getters.
        /// </summary>
        internal bool m_advanced_dimming_behaviour_capable = false;
        internal bool m_ballast_brightness_status_capable = false;
        internal bool m_ballast_conflict_detection_capable = false;
        internal bool m_ballast_modifies_group_level_capable = false;
        internal bool m_knx_group_capable = false;
        internal bool m_knx_group_level_switching_capable = false;
        internal bool m_force_function_capable = false;
        internal bool m_blocking_function_capable = false;
        internal bool m_staircase_function_capable = false;
        internal bool m_slave_function = false;
        internal bool m_sequence_function_capable = false;
        internal bool m_auto_addressing_capable = false;
        internal bool m_reset_ballast_capable = false;
        internal bool m_add_to_last_group_capable = false;
        /// <summary>
        /// Bit index paired with m_add_to_last_group_capable; -1 means none, and
        /// AddToLastGroupCapableBit also returns -1 whenever the capability itself is off.
        /// </summary>
        internal int m_add_to_last_group_capable_bit = -1;
        internal bool m_add_to_multiple_groups_capable = false;
        internal bool m_gateway_knx_conversion_capable = false;
        internal bool m_gateway_selection_bypass_capable = false;
        internal bool m_using_information_command_12 = false;
        internal bool m_set_central_value_capable = false;
        internal bool m_force_unselect_channel_capable = false;
        internal bool m_emergency_light_detection_capable = false;

        public bool Valid
        {
            get
            {
                return m_is_valid;
            }
        }

        public string PhysicalAddress
        {
            get { return m_physical_address; }
        }

        public string ManufacturerName
        {
            get { return m_info_manufacturer_name; }
        }

        public string DeviceName
        {
            get { return m_info_device_name; }
        }

        public int NumOutputsSupported
        {
            get
            {
                // Counts read 0 for an invalid device, the same as for a device that supports
                // none.
                if (!Valid)
                {
                    return 0;
                }

                return m_info_num_outputs_supported;
            }
        }

        public int NumBallastsSupported
        {
            get
            {

                if (!Valid)
                {
                    return 0;
                }

                return m_info_num_ballasts_supported;
            }
        }

        public int NumGroupsSupported
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return m_info_num_groups_supported;
            }
        }

        public int NumReglerSupported
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return m_info_num_regler_supported;
            }
        }

        public int NumSensorsSupported
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return m_info_num_sensors_supported;
            }
        }

        public string ApplicationProgram
        {
            get { return m_info_application_program; }
        }

        public string ECUVersion
        {
            get
            {
                // Both values must be known; a single negative value yields an empty string rather
                // than a partial text.
                if ((m_ecu_class < 0) || (m_ecu_version < 0))
                {
                    return "";
                }

                // The low 16 bits of each value hold two bytes printed high byte first, e.g.
                // m_ecu_class 0x0102 and m_ecu_version 0x0305 give "ECU1.2 v3.5"; the masks drop
                // any bits above 16.
                int ecu_class_1 = ((m_ecu_class >> 8) & 0xFF);
                int ecu_class_2 = ((m_ecu_class >> 0) & 0xFF);

                int ecu_version_1 = ((m_ecu_version >> 8) & 0xFF);
                int ecu_version_2 = ((m_ecu_version >> 0) & 0xFF);

                return "ECU" + ecu_class_1 + "." + ecu_class_2 + " v" + ecu_version_1 + "." + ecu_version_2;
            }
        }

        public string ApplicationVersion
        {
            get
            {
                if (m_application_version < 0)
                {
                    return "-";
                }

                // Only the low byte is used, split into two nibbles printed in decimal, e.g. 0x23
                // gives "v2.3" and 0x1A gives "v1.10".
                int app_version_1 = ((m_application_version >> 4) & 0x0F);
                int app_version_2 = ((m_application_version >> 0) & 0x0F);

                return "v" + app_version_1 + "." + app_version_2;
            }
        }

        public string FWVersion
        {
            get
            {
                // A firmware number is shown only when it was read from the device; a value
                // present without that flag still prints "-".
                if (m_firmware_readed_from_device && m_firmware_version >= 0)
                {
                    // D4 pads to at least four digits, e.g. 12 becomes "V0012"; longer numbers
                    // print in full.
                    return "V" + m_firmware_version.ToString("D4"); 
                }

                return "-";
            }
        }

        public bool AdvancedDimmingBehaviourCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                // For a group gateway the flag alone is not enough: without a firmware read the
                // feature is reported as missing.
                if (m_class == eDeviceClass.GROUP_GATEWAY)
                {
                    if (m_firmware_readed_from_device == false)
                    {
                        return false;
                    }
                }

                return m_advanced_dimming_behaviour_capable;
            }
        }

        public bool BallastBrightnessStatusCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_ballast_brightness_status_capable;
            }
        }

        public bool BallastConflictDetectionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_ballast_conflict_detection_capable;
            }
        }

        public bool BallastModifiesGroupLevelCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                // Group-based features also need NumGroupsSupported above 0, so a device reporting
                // no groups answers false even with the flag set; the KNX group, add-to-last-group
                // and add-to-multiple-groups getters follow the same rule.
                return ((NumGroupsSupported > 0) && (m_ballast_modifies_group_level_capable));
            }
        }

        public bool KNXGroupCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return ((NumGroupsSupported > 0) && (m_knx_group_capable));
            }
        }

        public bool KNXGroupLevelSwitchingCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return ((NumGroupsSupported > 0) && (m_knx_group_level_switching_capable));
            }
        }

        public bool ForceFunctionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_force_function_capable;
            }
        }

        public bool BlockingFunctionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_blocking_function_capable;
            }
        }

        public bool StaircaseFunctionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_staircase_function_capable;
            }
        }

        public bool SlaveFunctionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_slave_function;
            }
        }

        public bool SequenceFunctionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_sequence_function_capable;
            }
        }

        public bool AutoAddressingCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                // Same firmware-read condition as AdvancedDimmingBehaviourCapable;
                // ResetBallastsCapable, EmergencyLightDetectionCapable and GroupTestCapable apply
                // it too.
                if (m_class == eDeviceClass.GROUP_GATEWAY)
                {
                    if (m_firmware_readed_from_device == false)
                    {
                        return false;
                    }
                }

                return m_auto_addressing_capable;
            }
        }

        public bool ResetBallastsCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                if (m_class == eDeviceClass.GROUP_GATEWAY)
                {
                    if (m_firmware_readed_from_device == false)
                    {
                        return false;
                    }
                }

                return m_reset_ballast_capable;
            }
        }

        public bool AddToLastGroupCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return ((NumGroupsSupported > 0) && (m_add_to_last_group_capable));
            }
        }

        public int AddToLastGroupCapableBit
        {
            get
            {
                if (!Valid)
                {
                    return -1;
                }

                // Going through AddToLastGroupCapable ties the bit to the group count as well:
                // with zero groups the stored bit is hidden and -1 is returned.
                if (!AddToLastGroupCapable)
                {
                    return -1;
                }

                return m_add_to_last_group_capable_bit;
            }
        }

        public bool AddToMultipleGroupsCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return ((NumGroupsSupported > 0) && (m_add_to_multiple_groups_capable));
            }
        }

        public bool GatewayKNXConversionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_gateway_knx_conversion_capable;
            }
        }

        public bool GatewaySelectionBypassCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_gateway_selection_bypass_capable;
            }
        }

        public bool UsingInformationCommand12
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }
                return m_using_information_command_12;
            }
        }

        public bool SetCentralValueCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_set_central_value_capable;
            }
        }

        public bool ForceUnselectChannelCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return m_force_unselect_channel_capable;
            }
        }

        public bool EmergencyLightDetectionCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                if (m_class == eDeviceClass.GROUP_GATEWAY)
                {
                    if (m_firmware_readed_from_device == false)
                    {
                        return false;
                    }
                }

                // Also true for any emergency light gateway through EmergencyLightCapable, even
                // when m_emergency_light_detection_capable is false; a group gateway never gets
                // true from that path because its class is not EMERGENCY_LIGHT_GATEWAY.
                return (m_emergency_light_detection_capable || EmergencyLightCapable);
            }
        }

        public bool LightcontrolCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                // Requires both NumReglerSupported above 0 and the LIGHTCONTROL_GATEWAY class; a
                // LIGHTCONTROL_1_10V device, for example, answers false here whatever its count.
                return ((NumReglerSupported > 0) && (m_class == eDeviceClass.LIGHTCONTROL_GATEWAY));
            }
        }

        public bool LightsensorCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                // Same pairing for sensors: NumSensorsSupported above 0 and the
                // LIGHTCONTROL_GATEWAY class.
                return ((NumSensorsSupported > 0) && (m_class == eDeviceClass.LIGHTCONTROL_GATEWAY));
            }
        }

        public bool EmergencyLightCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                return (m_class == eDeviceClass.EMERGENCY_LIGHT_GATEWAY);
            }
        }

        public bool GroupTestCapable
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }

                // Ältere Firmware-Stände, welche noch nicht die komplette Geräteinformation laden,
                // dürfen auch keinen Gruppentest durchführen
                if (m_class == eDeviceClass.GROUP_GATEWAY)
                {
                    if (m_firmware_readed_from_device == false)
                    {
                        return false;
                    }
                }

                // Every other valid device, including class UNKNOWN, reports group test
                // capability.
                return true;
            }
        }

        /// <summary>
        /// Sets m_is_valid false first, then returns identity, versions, properties and info to
        /// their construction values. ApplicationVersion and FWVersion then read "-" and ECUVersion
        /// reads "". The capability flags and m_add_to_last_group_capable_bit keep their values,
        /// but all gated getters report false, 0 or -1 while invalid.
        /// </summary>
        internal void Clear()
        {
            m_is_valid = false;

            m_class = eDeviceClass.UNKNOWN;
            m_physical_address = "0.0.0";
            m_mask_version_id = -1;
            m_manufacturer_id = -1;
            m_application_manufacturer_id = -1;
            m_application_device_type_id = -1;
            m_application_version = -1;
            m_firmware_version = -1;
            m_firmware_readed_from_device = false;
            m_ecu_class = -1;
            m_ecu_version = -1;

            m_handshake_property = null;
            m_configuration_property = null;
            m_extended_configuration_property = null;
            
            m_info_manufacturer_name = "";
            m_info_device_name = "";
            m_info_num_outputs_supported = 0;
            m_info_num_ballasts_supported = 0;
            m_info_num_groups_supported = 0;
            m_info_num_regler_supported = 0;
            m_info_num_sensors_supported = 0;
            m_info_application_program = "";
        }

        /// <summary>
        /// Same value as the Valid property, for internal callers.
        /// </summary>
        internal bool IsValid()
        {
            return m_is_valid;
        }
    }
}
