/*
 * Keeps an in-memory model of one lighting gateway and turns user actions into queued gateway
 * accesses. Command methods such as SelectBallast, AddToGroup or SetTargetValue first check Valid,
 * configuration mode and the selected output. They then change the local model under
 * m_gateway_state_change_lock and hand a byte packet to cTORRILOR.AddAccess, without waiting for
 * the device. The Request*Updates methods queue read requests, and each finished access comes back
 * through UpdateGateway. UpdateGateway decodes the nine-byte reply into ballast, group, regler and
 * sensor slots and reports whether anything changed. A Windows Forms timer repeats those requests,
 * and failed accesses feed a counter that marks the connection as lost.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SupportLibrary.Numbers;

namespace TORRILOR.Gateway
{
    /// <summary>
    /// Model of one gateway. It holds one cOutput per output the device reports, tracks which
    /// output is selected and counts failed accesses to detect a lost connection. Commands are
    /// queued through cTORRILOR rather than sent directly, and UpdateGateway applies the gateway's
    /// replies.
    /// </summary>
    public class cGateway
    {
        /// <summary>
        /// Device description and capability flags. Every ...Capable and Num...Supported property
        /// below reads straight through to it, and Valid mirrors its m_is_valid flag. As a result,
        /// most public methods do nothing while the device is not valid.
        /// </summary>
        public cEIBDevice m_device = new cEIBDevice();
        /// <summary>
        /// The command methods take this lock around the local model change and the queueing of the
        /// matching access, so both happen inside one critical section. UpdateGateway and the
        /// Request*Updates methods do not take it. Helpers such as ClearGroupMemberships take it
        /// once per nested RemoveFromGroup call rather than around their whole loop.
        /// </summary>
        internal object m_gateway_state_change_lock = new object();
        /// <summary>
        /// One cOutput per output reported by the device, built by Init in number order. Lookups go
        /// by cOutput.m_number, not by list index.
        /// </summary>
        internal List<cOutput> m_output_list = new List<cOutput>();
        /// <summary>
        /// Number of the selected output, or -1 when none. SelectOutput keeps it either at a number
        /// present in m_output_list or at -1. The parameterless RequestUpdates passes it on
        /// unchecked.
        /// </summary>
        internal int m_selected_output = -1;
        /// <summary>
        /// Lower bound in milliseconds for the periodic update timer. StartPeriodicUpdateRequests
        /// raises any shorter interval, such as 250, to this value.
        /// </summary>
        const int MIN_PERIODIC_UPDATE_INTERVAL = 1000;
        Timer m_periodic_update_timer;
        /// <summary>
        /// Number of failed accesses tolerated. With a value of 1, ConnectionLost turns true on the
        /// second failure counted by UpdateGateway, and the one-shot trigger fires at that same
        /// moment.
        /// </summary>
        const int CONNECTION_LOST_THRESHOLD = 1;
        /// <summary>
        /// Select and unselect levels last passed to SetDimmingMode, kept as the caller gave them,
        /// before AsDALI conversion.
        /// </summary>
        internal int m_current_select_value;
        internal int m_current_unselect_value;
        /// <summary>
        /// Count of failed accesses since Init. UpdateGateway only ever increments it, so once the
        /// threshold is passed ConnectionLost stays true until Init runs again.
        /// </summary>
        internal int m_connection_lost_counter;
        /// <summary>
        /// Set when the failure counter reaches threshold plus one, and cleared by reading
        /// ConnectionLostTrigger. A consumer therefore sees the loss once until Init resets the
        /// counter.
        /// </summary>
        internal bool m_connection_lost_trigger;
        /// <summary>
        /// Gate for nearly every command method. When it is false those methods return early and
        /// queue nothing; some return true and some return false.
        /// </summary>
        internal bool m_config_mode_enabled;
        /// <summary>
        /// Raw user choices. AddToLastGroupModeEnabled and AutoAddressingEnabled combine them with
        /// validity and device capability, so reading these fields directly skips those conditions.
        /// </summary>
        internal bool m_add_to_last_group;
        internal bool m_auto_addressing;

        /// <summary>
        /// Static, so shared by every cGateway. UpdateGateway increments it when a KNX group status
        /// access finishes without success, and nothing in this class reads or resets it.
        /// </summary>
        public static int num_unknown_cmds;

        public bool Valid { get { return m_device.m_is_valid; } }
        /// <summary>
        /// True after more than CONNECTION_LOST_THRESHOLD failed accesses, e.g. a counter of 2
        /// against a threshold of 1.
        /// </summary>
        public bool ConnectionLost { get { return m_connection_lost_counter > CONNECTION_LOST_THRESHOLD; } }
        /// <summary>
        /// Read-and-clear: the getter returns the pending flag and resets it. A second read returns
        /// false until UpdateGateway sets the flag again, so each consumer poll should read it only
        /// once.
        /// </summary>
        internal bool ConnectionLostTrigger
        {
            get
            {
                bool ret = m_connection_lost_trigger;
                m_connection_lost_trigger = false;
                return ret;
            }
        }

        /// <summary>
        /// True only for a valid gateway whose device can detect ballast conflicts and where some
        /// output reports a positive NumBallastsConflict. The scan stops at the first such output.
        /// </summary>
        public bool AnyBallastConflicts
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }
                if (BallastConflictDetectionCapable)
                {
                    for (int i = 0; i < m_output_list.Count; i++)
                    {
                        if (m_output_list[i].NumBallastsConflict > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Plain flag with no validity or capability check; the command methods read
        /// m_config_mode_enabled directly.
        /// </summary>
        public bool ConfigModeEnabled
        {
            get
            {
                return m_config_mode_enabled;
            }
            set
            {
                m_config_mode_enabled = value;
            }
        }

        /// <summary>
        /// Requires all of: a valid gateway, the user flag, at least one group and the device
        /// capability. A device reporting zero groups never enables this mode, even when the flag
        /// is set.
        /// </summary>
        public bool AddToLastGroupModeEnabled
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }
                return (m_add_to_last_group && NumGroupsSupported > 0 && AddToLastGroupCapable);
            }
        }
        /// <summary>
        /// Index of the highest group, taken from the gateway held in cTORRILOR.m_gateway rather
        /// than from this instance's device. 16 groups give 15, and zero groups give -1. No Valid
        /// check is made.
        /// </summary>
        public int LastGroupNumber
        {
            get
            {
                return cTORRILOR.m_gateway.m_device.m_info_num_groups_supported - 1;
            }
        }

        /// <summary>
        /// Both the user flag and the device capability must be set, on a valid gateway.
        /// </summary>
        public bool AutoAddressingEnabled
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }
                return (m_auto_addressing && AutoAddressingCapable);
            }
        }

        /// <summary>
        /// Capability flags pass straight through to m_device without a Valid check, so they
        /// reflect whatever the device object currently holds.
        /// </summary>
        public bool AdvancedDimmingBehaviourCapable { get { return m_device.AdvancedDimmingBehaviourCapable; } }
        public bool BallastBrightnessStatusCapable { get { return m_device.BallastBrightnessStatusCapable; } }
        public bool BallastConflictDetectionCapable { get { return m_device.BallastConflictDetectionCapable; } }
        public bool BallastModifiesGroupLevelCapable { get { return m_device.BallastModifiesGroupLevelCapable; } }
        public bool KNXGroupCapable { get { return m_device.KNXGroupCapable; } }
        public bool KNXGroupLevelSwitchingCapable { get { return m_device.KNXGroupLevelSwitchingCapable; } }
        public bool ForceFunctionCapable { get { return m_device.ForceFunctionCapable; } }
        public bool BlockingFunctionCapable { get { return m_device.BlockingFunctionCapable; } }
        public bool StaircaseFunctionCapable { get { return m_device.StaircaseFunctionCapable; } }
        public bool SlaveFunctionCapable { get { return m_device.SlaveFunctionCapable; } }
        public bool SequenceFunctionCapable { get { return m_device.SequenceFunctionCapable; } }
        public bool AutoAddressingCapable { get { return m_device.AutoAddressingCapable; } }
        public bool ResetBallastsCapable { get { return m_device.ResetBallastsCapable; } }
        public bool AddToLastGroupCapable { get { return m_device.AddToLastGroupCapable; } }
        public bool AddToMultipleGroupsCapable { get { return m_device.AddToMultipleGroupsCapable; } }
        public bool GatewayKNXConversionCapable { get { return m_device.GatewayKNXConversionCapable; } }
        /// <summary>
        /// Passed, together with BallastModifiesGroupLevelCapable, into the cOutput selection and
        /// unselection calls made by the command methods.
        /// </summary>
        public bool GatewaySelectionBypassCapable { get { return m_device.GatewaySelectionBypassCapable; } }

        /// <summary>
        /// Chooses which command the group, regler and sensor read requests use. When set, they use
        /// REQUEST_LICHTREGLER_INFORMATION instead of REQUEST_INFORMATION.
        /// </summary>
        public bool UsingInformationCommand12 { get { return m_device.UsingInformationCommand12; } }

        public bool SetCentralValueCapable { get { return m_device.SetCentralValueCapable; } }

        public bool ForceUnselectChannelCapable { get { return m_device.ForceUnselectChannelCapable; } }

        public bool EmergencyLightDetectionCapable { get { return m_device.EmergencyLightDetectionCapable; } }

        /// <summary>
        /// Group tests additionally need at least one group, so a capable device that reports zero
        /// groups reads as not capable.
        /// </summary>
        public bool GroupTestCapable { get { return m_device.GroupTestCapable && NumGroupsSupported > 0; } }

        public bool LightcontrolCapable { get { return m_device.LightcontrolCapable; } }
        public bool LightsensorCapable { get { return m_device.LightsensorCapable; } }

        public bool EmergencyLightCapable { get { return m_device.EmergencyLightCapable; } }

        /// <summary>
        /// Counts come from m_device. Init reads the device's m_info_num_outputs_supported field
        /// directly, while the request methods loop over these properties.
        /// </summary>
        public int NumOutputsSupported { get { return m_device.NumOutputsSupported; } }
        public int NumGroupsSupported { get { return m_device.NumGroupsSupported; } }
        public int NumBallastsSupported { get { return m_device.NumBallastsSupported; } }
        public int NumReglerSupported { get { return m_device.NumReglerSupported; } }
        public int NumSensorsSupported { get { return m_device.NumSensorsSupported; } }

        /// <summary>
        /// Resolves m_selected_output through GetOutput, so -1 or a number no longer in the list
        /// yields null.
        /// </summary>
        public cOutput SelectedOutput
        {
            get
            {
                if (!Valid)
                {
                    return null;
                }
                return GetOutput(m_selected_output);
            }
        }

        /// <summary>
        /// Follows the gateway selection to the output's selection. Null when the gateway is
        /// invalid, no output is selected, or GetBallast finds nothing for the output's
        /// SelectedBallast.
        /// </summary>
        public cBallastSlot SelectedBallast
        {
            get
            {
                if (!Valid)
                {
                    return null;
                }
                cOutput output = this.SelectedOutput;
                if (output != null)
                {
                    return output.GetBallast(output.SelectedBallast);
                }
                return null;
            }
        }

        /// <summary>
        /// Same chain as SelectedBallast, ending in the output's selected group instead.
        /// </summary>
        public cGroupSlot SelectedGroup
        {
            get
            {
                if (!Valid)
                {
                    return null;
                }
                cOutput output = this.SelectedOutput;
                if (output != null)
                {
                    return output.GetGroup(output.SelectedGroup);
                }
                return null;
            }
        }

        internal cGateway()
        {
        }

        /// <summary>
        /// Resets only the device object. The output list, the selection and the failure counter
        /// stay as they are until Init runs.
        /// </summary>
        internal void Clear()
        {
            m_device.Clear();
        }
        /// <summary>
        /// Rebuilds the outputs from the device's reported count, numbered 0 to n-1, so a count of
        /// 2 gives outputs 0 and 1. It also clears the selection and resets connection-loss
        /// tracking. The list reflects the count at the time of the call, so Init must follow
        /// whatever fills that device field. References to earlier cOutput objects are no longer
        /// part of the model afterwards.
        /// </summary>
        internal void Init()
        {
            if (m_device != null)
            {
                m_output_list.Clear();
                for (int i = 0; i < m_device.m_info_num_outputs_supported; i++)
                {
                    m_output_list.Add(new cOutput( i, m_device));
                }
                m_selected_output = -1;
            }
            // Counter and trigger are reset even when m_device is null, so the model starts
            // without a pending loss.
            m_connection_lost_counter = 0;
            m_connection_lost_trigger = false;
        }

        /// <summary>
        /// Applies one finished access to the model. The failure counter is updated first. Then the
        /// switch on m_expected_return_command decodes m_read_data; every case expects exactly nine
        /// bytes, with the output number in byte 0 (the whole byte or its low nibble). Replies of
        /// any other length, or accesses that did not finish OK, change nothing but the counter.
        /// Each field is written only when it differs, and the result is true when at least one
        /// field changed.
        /// </summary>
        internal bool UpdateGateway(cTORRILOR.cTORRILORAccess access)
        {
            // Stays false unless some decoded value differs from the stored one.
            bool trigger = false;
            // Every failed access counts, whatever command it carried.
            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_FAILED)
            {
                m_connection_lost_counter++;
                // Equality rather than greater-than makes the trigger fire once, on the step from
                // threshold to threshold plus one, and not again on later failures.
                if (m_connection_lost_counter == CONNECTION_LOST_THRESHOLD + 1)
                {
                    m_connection_lost_trigger = true;
                }
            }
            if (access != null)
            {
                switch (access.m_expected_return_command)
                {
                    // Existence bitmap. Bytes 1 to 8 hold one bit per ballast address, most
                    // significant bit first, so at most 64 addresses fit.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.USED_ADDRESSES:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        // Eight data bytes give 64 bits; addresses past 63 have no
                                        // bit and are left untouched.
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true; ;

                                            // Only a change sets trigger, so an unchanged bitmap
                                            // reports no update.
                                            if (value != ballast.m_ballast.m_is_existent)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_is_existent = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Lamp-failure bitmap with the same layout as USED_ADDRESSES, stored on the
                    // wrapped ballast object.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.LAMP_FAILURES:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true; ;

                                            if (value != ballast.m_ballast.m_has_lamp_failure)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_has_lamp_failure = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Same bitmap layout, but the result goes to the slot's own
                    // m_has_monitor_failure rather than to the wrapped m_ballast.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.SLAVE_FAILURES:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true; ;

                                            if (value != ballast.m_has_monitor_failure)
                                            {
                                                trigger = true;
                                                ballast.m_has_monitor_failure = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Bitmap of monitored ballasts, written to the slot's m_is_monitored.
                    // DetectBallasts sets this same field locally before it starts a search.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.SLAVE_COMPARE:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true; ;

                                            if (value != ballast.m_is_monitored)
                                            {
                                                trigger = true;
                                                ballast.m_is_monitored = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // On/off bitmap turned into a brightness: a clear bit becomes 0 and a set bit
                    // becomes 255.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.SLAVE_ON_OFF:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            byte value = (byte)((access.m_read_data[j] >> shift) & 1);
                                            value = (byte)(value * 255);

                                            // An off bit overwrites any nonzero or unknown (null)
                                            // brightness with 0.
                                            if (value == 0 && (ballast.m_ballast.m_brightness != 0 || ballast.m_ballast.m_brightness == null))
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_brightness = value;
                                                continue;
                                            }
                                            // An on bit replaces only a stored 0 with 255. A known
                                            // level such as 128 is kept, and a null brightness
                                            // stays null, so a single on bit never overwrites a
                                            // finer stored level.
                                            if (value != 0 && ballast.m_ballast.m_brightness == 0)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_brightness = value;
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Membership bitmap for one group, using the usual ballast bit layout in bytes
                    // 1 to 8.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.SLAVES_IN_GROUP:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                // Byte 0 packs the output in its low nibble and the group in its
                                // high nibble, so 0x31 means group 3 on output 1.
                                cOutput output = this.GetOutput(access.m_read_data[0] & 0xF);
                                if (output != null)
                                {
                                    cGroupSlot group = output.GetGroup((access.m_read_data[0] >> 4) & 0xF);

                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = (i / 8) + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true;

                                            // Differences go through cOutput.AddToGroup and
                                            // RemoveFromGroup rather than direct field writes.
                                            // Unlike the public wrappers of the same name, nothing
                                            // is queued here, since the change comes from the
                                            // device.
                                            if (value != ballast.IsGroupMember(group.m_number))
                                            {
                                                trigger = true;
                                                if (value)
                                                {
                                                    output.AddToGroup(ballast.m_number, group.m_number, null);
                                                }
                                                else
                                                {
                                                    output.RemoveFromGroup(ballast.m_number, group.m_number, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Conflict bitmap written to the ballast's m_has_conflict. It is requested
                    // only when the device reports conflict detection.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.SLAVE_CONFLICT:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true; ;

                                            if (value != ballast.m_ballast.m_has_conflict)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_has_conflict = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Levels for a block of up to eight groups. The high nibble of byte 0 is the
                    // first group, and group i sits in byte i - start + 1. With start 8 and 16
                    // groups, group 10 comes from byte 3.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.KNX_GROUP_LEVEL:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0] & 0xF);
                                if (output != null)
                                {
                                    int start = (access.m_read_data[0] >> 4) & 0xF;

                                    // Stops at the group count or after eight groups, whichever
                                    // comes first.
                                    for (int i = start; i < output.NumGroupsSupported; i++)
                                    {
                                        if (i >= start + 8)
                                        {
                                            break;
                                        }
                                        cGroupSlot group = output.GetGroup(i);
                                        byte value = access.m_read_data[i - start + 1];

                                        if (group != null && group.m_brightness != value)
                                        {
                                            trigger = true;
                                            group.m_brightness = value;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Group configuration block with the same layout as KNX_GROUP_LEVEL. Bits 0-1
                    // of each byte choose the Zusatzfunktion and bit 2 sets the Treppenlicht flag;
                    // higher bits are ignored. For example, 0x06 gives SEQUENCE with Treppenlicht
                    // set.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.KNX_GROUP_CONFIG:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0] & 0xF);
                                if (output != null)
                                {
                                    int start = (access.m_read_data[0] >> 4) & 0xF;

                                    for (int i = start; i < output.NumGroupsSupported; i++)
                                    {
                                        if (i >= start + 8)
                                        {
                                            break;
                                        }
                                        cGroupSlot group = output.GetGroup(i);
                                        byte value = access.m_read_data[i - start + 1];

                                        cGroupSlot.eZusatzfunktion function;
                                        switch (value & 3)
                                        {
                                            case 0: function = cGroupSlot.eZusatzfunktion.NONE; break;
                                            case 1: function = cGroupSlot.eZusatzfunktion.SLAVE; break;
                                            case 2: function = cGroupSlot.eZusatzfunktion.SEQUENCE; break;
                                            case 3: function = cGroupSlot.eZusatzfunktion.LICHTREGLER; break;
                                            // Cannot be reached for a two-bit value, but without
                                            // it the compiler would not treat function as
                                            // definitely assigned.
                                            default: function = cGroupSlot.eZusatzfunktion.NONE; break;
                                        }

                                        bool staircase = false;
                                        if ((value & 4) != 0)
                                        {
                                            staircase = true;
                                        }

                                        if (group != null)
                                        {
                                            if (group.m_zusatzfunktion != function)
                                            {
                                                trigger = true;
                                                group.m_zusatzfunktion = function;
                                            }
                                            if (group.m_treppenlicht != staircase)
                                            {
                                                trigger = true;
                                                group.m_treppenlicht = staircase;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Status block with the same group layout. Bits 0-1 hold the Zusatzfunktion
                    // status (code 3 falls back to INACTIVE), bits 2-3 the Treppenlicht status,
                    // bit 4 the sperren status and bit 5 the zwangsfuehrung status. For example,
                    // 0x36 decodes to ACTIVE, STANDBY, ACTIVE and ACTIVE.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.KNX_GROUP_STATUS:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK)
                            {
                                if (access.m_read_data.Length == 9)
                                {
                                    cOutput output = this.GetOutput(access.m_read_data[0] & 0xF);
                                    if (output != null)
                                    {
                                        int start = (access.m_read_data[0] >> 4) & 0xF;

                                        for (int i = start; i < output.NumGroupsSupported; i++)
                                        {
                                            if (i >= start + 8)
                                            {
                                                break;
                                            }
                                            cGroupSlot group = output.GetGroup(i);
                                            byte value = access.m_read_data[i - start + 1];

                                            cGroupSlot.eZusatzfunktionStatus zusatzfunktion_status;
                                            switch (value & 3)
                                            {
                                                case 0: zusatzfunktion_status = cGroupSlot.eZusatzfunktionStatus.INACTIVE; break;
                                                case 1: zusatzfunktion_status = cGroupSlot.eZusatzfunktionStatus.STANDBY; break;
                                                case 2: zusatzfunktion_status = cGroupSlot.eZusatzfunktionStatus.ACTIVE; break;
                                                default: zusatzfunktion_status = cGroupSlot.eZusatzfunktionStatus.INACTIVE; break;
                                            }

                                            cGroupSlot.eTreppenlichtStatus treppenlicht_status;
                                            switch ((value >> 2) & 3)
                                            {
                                                case 0: treppenlicht_status = cGroupSlot.eTreppenlichtStatus.INACTIVE; break;
                                                case 1: treppenlicht_status = cGroupSlot.eTreppenlichtStatus.STANDBY; break;
                                                case 2: treppenlicht_status = cGroupSlot.eTreppenlichtStatus.ACTIVE; break;
                                                case 3: treppenlicht_status = cGroupSlot.eTreppenlichtStatus.BASIC_BRIGHTNESS; break;
                                                default: treppenlicht_status = cGroupSlot.eTreppenlichtStatus.INACTIVE; break;
                                            }

                                            cGroupSlot.eStatus sperren_status;
                                            switch ((value >> 4) & 1)
                                            {
                                                case 0: sperren_status = cGroupSlot.eStatus.INACTIVE; break;
                                                case 1: sperren_status = cGroupSlot.eStatus.ACTIVE; break;
                                                default: sperren_status = cGroupSlot.eStatus.INACTIVE; break;
                                            }

                                            cGroupSlot.eStatus zwangsfuehrung_status;
                                            switch ((value >> 5) & 1)
                                            {
                                                case 0: zwangsfuehrung_status = cGroupSlot.eStatus.INACTIVE; break;
                                                case 1: zwangsfuehrung_status = cGroupSlot.eStatus.ACTIVE; break;
                                                default: zwangsfuehrung_status = cGroupSlot.eStatus.INACTIVE; break;
                                            }

                                            if (group != null)
                                            {
                                                if (group.m_zusatzfunktion_status != zusatzfunktion_status)
                                                {
                                                    trigger = true;
                                                    group.m_zusatzfunktion_status = zusatzfunktion_status;
                                                }
                                                if (group.m_treppenlicht_status != treppenlicht_status)
                                                {
                                                    trigger = true;
                                                    group.m_treppenlicht_status = treppenlicht_status;
                                                }
                                                if (group.m_sperren_status != sperren_status)
                                                {
                                                    trigger = true;
                                                    group.m_sperren_status = sperren_status;
                                                }
                                                if (group.m_zwangsfuehrung_status != zwangsfuehrung_status)
                                                {
                                                    trigger = true;
                                                    group.m_zwangsfuehrung_status = zwangsfuehrung_status;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Unlike the other cases, an access that did not finish OK is
                                // counted in the static num_unknown_cmds. A reply with the wrong
                                // length is not counted.
                                num_unknown_cmds++;
                            }
                        }
                        break;
                    // Status of one regler. The high nibble of byte 0 names both the regler and
                    // the group with the same number, and the reply is applied only if that
                    // group's m_regler is that regler. Byte 1 packs amplifying factor, slave
                    // offset and actual value mode. Byte 2 holds the daylight factor and
                    // calibration flag, bytes 3 to 7 hold five raw values, and bit 0 of byte 8
                    // holds the slave offset status.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.REGLER_STATUS:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0] & 0xF);
                                if (output != null)
                                {
                                    int number = (access.m_read_data[0] >> 4) & 0xF;
                                    cRegler regler = output.GetRegler(number);
                                    cGroupSlot group = output.GetGroup(number);

                                    byte value = access.m_read_data[1];

                                    // For byte 1 = 0x5A: factor code 2 gives HIGH, offset code
                                    // (0x5A>>2)&15 = 6 gives PLUS_20, and mode code 1 gives
                                    // LOWEST. Factor code 3 also maps to HIGH.
                                    cRegler.eAmplifyingFactor amplifying_factor;
                                    switch (value & 3)
                                    {
                                        case 0: amplifying_factor = cRegler.eAmplifyingFactor.LOW; break;
                                        case 1: amplifying_factor = cRegler.eAmplifyingFactor.MIDDLE; break;
                                        case 2: amplifying_factor = cRegler.eAmplifyingFactor.HIGH; break;
                                        default: amplifying_factor = cRegler.eAmplifyingFactor.HIGH; break;
                                    }

                                    // Codes 0 to 10 step from MINUS_100 to PLUS_100 in twenties;
                                    // codes 11 to 15 fall back to PLUS_0.
                                    cRegler.eSlaveOffsets slave_offset;
                                    switch ((value >> 2) & 15)
                                    {
                                        case 0: slave_offset = cRegler.eSlaveOffsets.MINUS_100; break;
                                        case 1: slave_offset = cRegler.eSlaveOffsets.MINUS_80; break;
                                        case 2: slave_offset = cRegler.eSlaveOffsets.MINUS_60; break;
                                        case 3: slave_offset = cRegler.eSlaveOffsets.MINUS_40; break;
                                        case 4: slave_offset = cRegler.eSlaveOffsets.MINUS_20; break;
                                        case 5: slave_offset = cRegler.eSlaveOffsets.PLUS_0; break;
                                        case 6: slave_offset = cRegler.eSlaveOffsets.PLUS_20; break;
                                        case 7: slave_offset = cRegler.eSlaveOffsets.PLUS_40; break;
                                        case 8: slave_offset = cRegler.eSlaveOffsets.PLUS_60; break;
                                        case 9: slave_offset = cRegler.eSlaveOffsets.PLUS_80; break;
                                        case 10: slave_offset = cRegler.eSlaveOffsets.PLUS_100; break;
                                        default: slave_offset = cRegler.eSlaveOffsets.PLUS_0; break;
                                    }

                                    // Mode code 0 has no case of its own and, like anything
                                    // unmatched, reads as AVERAGE.
                                    cRegler.eActualValueMode actual_value_mode;
                                    switch ((value >> 6) & 3)
                                    {
                                        case 1: actual_value_mode = cRegler.eActualValueMode.LOWEST; break;
                                        case 2: actual_value_mode = cRegler.eActualValueMode.AVERAGE; break;
                                        case 3: actual_value_mode = cRegler.eActualValueMode.HIGHEST; break;
                                        default: actual_value_mode = cRegler.eActualValueMode.AVERAGE; break;
                                    }

                                    // The low seven bits are capped at 99. A byte of 0xE4 yields
                                    // 100, which is stored as 99, and its top bit sets
                                    // calibration_active.
                                    byte daylight_comp = (byte)(access.m_read_data[2] & 0x7F);
                                    if (daylight_comp > 99)
                                    {
                                        daylight_comp = 99;
                                    }

                                    bool calibration_active = ((access.m_read_data[2] & 0x80) == 0) ? false : true;

                                    byte target_value;
                                    byte current_target_value;
                                    byte actual_value;
                                    byte set_value;
                                    byte calibrated_value_for_daylight;

                                    target_value = access.m_read_data[3];
                                    current_target_value = access.m_read_data[4];
                                    actual_value = access.m_read_data[5];
                                    set_value = access.m_read_data[6];
                                    calibrated_value_for_daylight = access.m_read_data[7];

                                    value = access.m_read_data[8];

                                    cRegler.eStatus slave_offset_status;
                                    switch (value & 1)
                                    {
                                        case 0: slave_offset_status = cRegler.eStatus.INACTIVE; break;
                                        case 1: slave_offset_status = cRegler.eStatus.ACTIVE; break;
                                        default: slave_offset_status = cRegler.eStatus.INACTIVE; break;
                                    }

                                    // Decoding happens first, but nothing is stored unless the
                                    // regler and the group both exist and are paired. The break
                                    // here leaves the whole switch, so trigger stays false.
                                    if (regler == null || group == null || regler != group.m_regler)
                                    {
                                        break;
                                    }

                                    if (regler.m_amplifying_factor != amplifying_factor)
                                    {
                                        trigger = true;
                                        regler.m_amplifying_factor = amplifying_factor;
                                    }
                                    if (regler.m_slave_offset != slave_offset)
                                    {
                                        trigger = true;
                                        regler.m_slave_offset = slave_offset;
                                    }
                                    if (regler.m_actual_value_mode != actual_value_mode)
                                    {
                                        trigger = true;
                                        regler.m_actual_value_mode = actual_value_mode;
                                    }

                                    if (regler.m_daylight_compensation_factor != daylight_comp)
                                    {
                                        trigger = true;
                                        regler.m_daylight_compensation_factor = daylight_comp;
                                    }
                                    if (regler.m_calibration_active != calibration_active)
                                    {
                                        trigger = true;
                                        regler.m_calibration_active = calibration_active;
                                    }
                                    if (regler.m_target_value != target_value)
                                    {
                                        trigger = true;
                                        regler.m_target_value = target_value;
                                    }
                                    if (regler.m_current_target_value != current_target_value)
                                    {
                                        trigger = true;
                                        regler.m_current_target_value = current_target_value;
                                    }
                                    if (regler.m_actual_value != actual_value)
                                    {
                                        trigger = true;
                                        regler.m_actual_value = actual_value;
                                    }
                                    if (regler.m_set_value != set_value)
                                    {
                                        trigger = true;
                                        regler.m_set_value = set_value;
                                    }
                                    if (regler.m_calibrated_dayvalue != calibrated_value_for_daylight)
                                    {
                                        trigger = true;
                                        regler.m_calibrated_dayvalue = calibrated_value_for_daylight;
                                    }
                                    if (regler.m_slave_offset_status != slave_offset_status)
                                    {
                                        trigger = true;
                                        regler.m_slave_offset_status = slave_offset_status;
                                    }
                                }
                            }
                        }
                        break;
                    // Each sensor's value byte is stored raw on its cSensor; only changes set
                    // trigger.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.SENSOR_VALUES:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0] & 0xF);
                                if (output != null)
                                {
                                    // The high nibble of byte 0 is the first sensor of the block,
                                    // and bytes 1 to 8 cover sensors start to start + 7.
                                    int start = (access.m_read_data[0] >> 4) & 0xF;
                                    for (int i = start; i < output.NumSensorsSupported; i++)
                                    {
                                        if (i >= start + 8)
                                        {
                                            break;
                                        }
                                        cSensor sensor = output.GetSensor(i);
                                        byte value = access.m_read_data[i - start + 1];

                                        if (sensor != null && sensor.m_value != value)
                                        {
                                            trigger = true;
                                            sensor.m_value = value;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Sensor status block. Bits 0-1 hold the amplifying factor (code 3 reads as
                    // HIGH). Bits 2-5 hold the regler assignment: code 0 means none, 1 to 8 mean
                    // regler 0 to 7, and 9 to 15 also mean none. For example, 0x0D gives MIDDLE
                    // and regler 2.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.SENSOR_STATUS:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0] & 0xF);
                                if (output != null)
                                {
                                    int start = (access.m_read_data[0] >> 4) & 0xF;
                                    for (int i = start; i < output.NumSensorsSupported; i++)
                                    {
                                        if (i >= start + 8)
                                        {
                                            break;
                                        }
                                        cSensor sensor = output.GetSensor(i);
                                        byte value = access.m_read_data[i - start + 1];

                                        cSensor.eAmplifyingFactor amplifying_factor;
                                        switch (value & 3)
                                        {
                                            case 0: amplifying_factor = cSensor.eAmplifyingFactor.LOW; break;
                                            case 1: amplifying_factor = cSensor.eAmplifyingFactor.MIDDLE; break;
                                            case 2: amplifying_factor = cSensor.eAmplifyingFactor.HIGH; break;
                                            default: amplifying_factor = cSensor.eAmplifyingFactor.HIGH; break;
                                        }

                                        byte? regler_assignment;
                                        switch ((value >> 2) & 15)
                                        {
                                            case 0: regler_assignment = null; break;
                                            case 1: regler_assignment = 0; break;
                                            case 2: regler_assignment = 1; break;
                                            case 3: regler_assignment = 2; break;
                                            case 4: regler_assignment = 3; break;
                                            case 5: regler_assignment = 4; break;
                                            case 6: regler_assignment = 5; break;
                                            case 7: regler_assignment = 6; break;
                                            case 8: regler_assignment = 7; break;
                                            default: regler_assignment = null; break;
                                        }

                                        if (sensor != null)
                                        {
                                            if (sensor.m_amplifying_factor != amplifying_factor)
                                            {
                                                trigger = true;
                                                sensor.m_amplifying_factor = amplifying_factor;
                                            }
                                            // The comparison is on nullable bytes, where null
                                            // against null counts as equal, so a sensor that stays
                                            // unassigned raises no trigger.
                                            if (sensor.m_regler_assignment != regler_assignment)
                                            {
                                                trigger = true;
                                                sensor.m_regler_assignment = regler_assignment;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Bitmap of emergency-capable ballasts in the usual 64-bit layout, stored on
                    // the wrapped ballast object.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.EMERGENCY_CAPABLE:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true;

                                            if (value != ballast.m_ballast.m_emergency_capable)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_emergency_capable = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Emergency levels for four ballasts. Byte 1 is the first ballast number and
                    // bytes 2 to 5 hold the levels, so with start 4, ballast 6 reads byte 6-4+2 =
                    // 4. RequestEmergencyLightUpdates asks in matching steps of four.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.EMERGENCY_LEVEL:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    int start = access.m_read_data[1];

                                    for (int i = start; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= start + 4)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        byte value = access.m_read_data[i - start + 2];

                                        if (ballast != null && ballast.m_ballast.m_emergency_level != value)
                                        {
                                            trigger = true;
                                            ballast.m_ballast.m_emergency_level = value;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Same four-ballast block. Bit 3 of each byte marks automatic test support and
                    // bit 4 an adjustable emergency level; the other bits are ignored.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.EMERGENCY_CAPABILITIES:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    int start = access.m_read_data[1];

                                    for (int i = start; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= start + 4)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        byte value = access.m_read_data[i - start + 2];

                                        bool emergency_auto_test = ((value & 8) == 0) ? false : true;
                                        bool emergency_level_adjustable = ((value & 16) == 0) ? false : true;

                                        if (ballast != null)
                                        {
                                            if (ballast.m_ballast.m_emergency_auto_test != emergency_auto_test)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_emergency_auto_test = emergency_auto_test;
                                            }
                                            if (ballast.m_ballast.m_emergency_level_adjustable != emergency_level_adjustable)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_emergency_level_adjustable = emergency_level_adjustable;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Four-ballast block. Bit 5 flags a manual test. Bits 3-4 count as active only
                    // when exactly one of them is set (mask result 8 or 16, not 0 or 24). Bits 0-2
                    // give the test type. For example, 0x2A gives manual, active and type 2.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.EMERGENCY_TEST_STATUS:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    int start = access.m_read_data[1];

                                    for (int i = start; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= start + 4)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        byte value = access.m_read_data[i - start + 2];

                                        bool manual_test_active = ((value & 32) == 0) ? false : true;
                                        bool emergency_test_active = (((value & 24) != 0) && ((value & 24) != 24)) ? true : false;
                                        int emergency_test_type = value & 7;

                                        if (ballast != null)
                                        {
                                            if (ballast.m_ballast.m_emergency_test_manual != manual_test_active)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_emergency_test_manual = manual_test_active;
                                            }
                                            if (ballast.m_ballast.m_emergency_test_active != emergency_test_active)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_emergency_test_active = emergency_test_active;
                                            }
                                            if (ballast.m_ballast.m_emergency_test_type != emergency_test_type)
                                            {
                                                trigger = true;
                                                ballast.m_ballast.m_emergency_test_type = emergency_test_type;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Result for the single ballast named in byte 1. Bytes 2 to 5 are passed to
                    // UpdateResults, whose return value becomes trigger. A ballast number at or
                    // above the output's count leaves the switch without any change.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.EMERGENCY_TEST_RESULT:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    int ballast_number = access.m_read_data[1];

                                    if (ballast_number >= output.NumBallastsSupported)
                                    {
                                        break;
                                    }

                                    cBallastSlot ballast = output.GetBallast(ballast_number);
                                    byte result1 = access.m_read_data[2];
                                    byte result2 = access.m_read_data[3];
                                    byte result3 = access.m_read_data[4];
                                    byte result4 = access.m_read_data[5];

                                    if (ballast != null)
                                    {
                                        // The results object is created on first use, so a ballast
                                        // has none until its first result arrives.
                                        if (ballast.m_ballast.m_emergency_test_results == null)
                                        {
                                            ballast.m_ballast.m_emergency_test_results = new cBallast.cEmergencyTestResults();
                                        }
                                        trigger = ballast.m_ballast.m_emergency_test_results.UpdateResults(result1, result2, result3, result4);
                                    }
                                }
                            }
                        }
                        break;
                    // Converter failure bitmap, written to the slot's
                    // m_has_converter_monitor_failure.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.EMERGENCY_CONVERTER_FAILURES:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true;

                                            if (value != ballast.m_has_converter_monitor_failure)
                                            {
                                                trigger = true;
                                                ballast.m_has_converter_monitor_failure = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Converter monitoring bitmap, written to the slot's m_is_converter_monitored,
                    // which DetectBallasts also sets locally.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.EMERGENCY_CONVERTER_MONITORED:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                cOutput output = this.GetOutput(access.m_read_data[0]);
                                if (output != null)
                                {
                                    for (int i = 0; i < output.NumBallastsSupported; i++)
                                    {
                                        if (i >= 64)
                                        {
                                            break;
                                        }
                                        cBallastSlot ballast = output.GetBallast(i);
                                        if (ballast != null)
                                        {
                                            // get value from read byte
                                            int j = i / 8 + 1;
                                            int shift = 7 - i % 8;
                                            bool value = ((access.m_read_data[j] >> shift) & 1) == 0 ? false : true;

                                            if (value != ballast.m_is_converter_monitored)
                                            {
                                                trigger = true;
                                                ballast.m_is_converter_monitored = value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Memory read reply. Only the version form is recognised, and other memory
                    // replies are ignored without setting trigger.
                    case cTORRILOR.cTORRILORAccess.eReturnCommand.READ_MEMORY:
                        {
                            if (access.m_access_state == cTORRILOR.cTORRILORAccess.eAccessState.FINISHED_OK && access.m_read_data.Length == 9)
                            {
                                byte request_type = access.m_read_data[0];
                                byte adress_lsb = access.m_read_data[1];
                                byte adress_msb = access.m_read_data[2];
                                byte wished_bytes = access.m_read_data[3];
                                byte returned_bytes = access.m_read_data[4];

                                // The version form is identified by the firmware memory type
                                // together with zero address bytes and zero byte counts.
                                if (request_type == cTORRILOR.FW_VERSION_MEMORY_TYPE && adress_lsb == 0x00 && adress_msb == 0x00 && wished_bytes == 0x00 && returned_bytes == 0x00)
                                {
                                    // version request
                                    m_device.m_firmware_version = Convert.ToInt32(access.m_read_data[6]) << 8 | ((int)access.m_read_data[5]);
                                    // The version update leaves trigger unchanged; this flag
                                    // records that a value arrived from the device.
                                    m_device.m_firmware_readed_from_device = true;
                                }
                            }
                        }
                        break;
                }
            }

            return trigger;
        }

        /// <summary>
        /// Converts a 0-255 user level to the byte sent to the gateway. When the gateway converts
        /// KNX values itself, the level is only clipped to 0-255. Otherwise it is scaled by
        /// 254/255, rounded with cNumbers.Round and clipped to 0-254. So 255 becomes 254, 128 gives
        /// 127.498 and becomes 127, and 0 stays 0.
        /// </summary>
        private byte AsDALI(int value)
        {
            if (GatewayKNXConversionCapable)
            {
                cNumbers.Clip(ref value, 255, 0);
                return Convert.ToByte(value);
            }
            else
            {
                double v = value * 254d / 255d;
                v = cNumbers.Round(v);
                cNumbers.Clip(ref v, 254, 0);
                return Convert.ToByte(v);
            }
        }

        /// <summary>
        /// Returns a new list holding the same cOutput objects. Adding or removing items does not
        /// touch m_output_list, but changes made to an output are shared.
        /// </summary>
        public List<cOutput> GetOutputList()
        {
            List<cOutput> list = new List<cOutput>();
            foreach (var item in m_output_list)
            {
                list.Add(item);
            }
            return list;
        }
        /// <summary>
        /// Linear search by cOutput.m_number. Returns null for an invalid gateway or an unknown
        /// number, including -1.
        /// </summary>
        public cOutput GetOutput(int output_number)
        {
            if (!Valid)
            {
                return null;
            }
            for (int i = 0; i < m_output_list.Count; i++)
            {
                if (m_output_list[i].m_number == output_number)
                {
                    return m_output_list[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Two-step lookup that returns null at either step. It works on any output, not just the
        /// selected one.
        /// </summary>
        public cBallastSlot GetBallast(int output_number, int ballast_number)
        {
            if (!Valid)
            {
                return null;
            }
            cOutput output = GetOutput(output_number);
            if (output != null)
            {
                return output.GetBallast(ballast_number);
            }
            return null;
        }
        public cGroupSlot GetGroup(int output_number, int group_number)
        {
            if (!Valid)
            {
                return null;
            }
            cOutput output = GetOutput(output_number);
            if (output != null)
            {
                return output.GetGroup(group_number);
            }
            return null;
        }

        /// <summary>
        /// Accepts only numbers present in the list; any other number clears the selection to -1.
        /// An invalid gateway keeps the old selection.
        /// </summary>
        public void SelectOutput(int output_number)
        {
            if (!Valid)
            {
                return;
            }
            for (int i = 0; i < m_output_list.Count; i++)
            {
                if (m_output_list[i].m_number == output_number)
                {
                    m_selected_output = output_number;
                    return;
                }
            }
            m_selected_output = -1;
        }

        /// <summary>
        /// Swaps two ballast addresses on the selected output in the model. Only if cOutput.Swap
        /// succeeds does it queue SWITCH_ADDRESS with the output and both addresses. Unlike the
        /// selection commands, it returns false outside configuration mode.
        /// </summary>
        public bool Swap(int ballast_number_1, int ballast_number_2, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (output.Swap(ballast_number_1, ballast_number_2))
                {
                    byte[] data = new byte[3];
                    data[0] = (byte)output.m_number;
                    data[1] = (byte)ballast_number_1;
                    data[2] = (byte)ballast_number_2;

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.SWITCH_ADDRESS, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Selects a ballast: cOutput.SelectBallast updates the model, then one packet sets the new
        /// ballast to select_value and, where needed, the previous target to unselect_value.
        /// Outside configuration mode it reports success without doing anything. Packets are built
        /// from 4-byte commands [command, output, address, value], chosen in this order: forced
        /// channel unselect, previous ballast, previous group, or a plain select.
        /// </summary>
        public bool SelectBallast(int ballast_number, int select_value, int unselect_value, bool force_unselect_channel, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }

            // Captured before the model changes. cOutput.SelectBallast can move these fields (the
            // new selection is read back from them below), and the packet must still address the
            // old target.
            int selected_ballast_old = output.m_selected_ballast;
            int selected_group_old = output.m_selected_group;

            lock (m_gateway_state_change_lock)
            {
                if (output.SelectBallast(ballast_number, select_value, unselect_value, m_config_mode_enabled, GatewaySelectionBypassCapable, BallastModifiesGroupLevelCapable))
                {
                    cBallastSlot ballast = output.GetBallast(output.m_selected_ballast);

                    if (ballast != null)
                    {
                        // Used only when requested and supported. The whole channel is set to
                        // unselect_value first, then the chosen ballast to select_value, both in
                        // one DOUBLE_GATEWAY_COMMAND access. The address byte of the channel
                        // command stays 0.
                        if (force_unselect_channel && ForceUnselectChannelCapable)
                        {
                            // force unselect
                            byte[] data = new byte[8];
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_CHANNEL_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[3] = AsDALI(unselect_value); // unselect_value

                            data[4] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_DEVICE_VALUE;
                            data[5] = (byte)output.m_number; // output
                            data[6] = (byte)ballast.m_number; // ballast address
                            data[7] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.DOUBLE_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                        else if (selected_ballast_old > -1 && selected_ballast_old < output.m_ballast_list.Count)
                        {
                            // we selected a ballast before
                            // to push him to unselect, we have to "re-select" him
                            byte[] data = new byte[8];
                            // The old ballast number is checked against m_ballast_list.Count
                            // before it is written into a byte. A value of -1 means nothing was
                            // selected, and the code then falls through to the group test.
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_DEVICE_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[2] = (byte)selected_ballast_old; // ballast
                            data[3] = AsDALI(unselect_value); // unselect_value

                            data[4] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_DEVICE_VALUE;
                            data[5] = (byte)output.m_number; // output
                            data[6] = (byte)ballast.m_number; // ballast address
                            data[7] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.DOUBLE_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                        else if (selected_group_old > -1 && selected_group_old < output.m_group_list.Count)
                        {
                            // we selected a group before
                            // to push him to unselect, we have to "re-select" him
                            byte[] data = new byte[8];
                            // Same pattern for a previously selected group: its group address gets
                            // unselect_value while the new ballast gets select_value.
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_GROUP_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[2] = (byte)selected_group_old; // group
                            data[3] = AsDALI(unselect_value); // unselect_value

                            data[4] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_DEVICE_VALUE;
                            data[5] = (byte)output.m_number; // output
                            data[6] = (byte)ballast.m_number; // ballast address
                            data[7] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.DOUBLE_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                        else
                        {
                            // normal mode
                            byte[] data = new byte[4];
                            // With no earlier target and no forced unselect, a single 4-byte
                            // command is enough.
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_DEVICE_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[2] = (byte)ballast.m_number; // ballast address
                            data[3] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                    }
                    else
                    {
                        // no ballast
                        byte[] data = new byte[4];
                        // When GetBallast finds no slot for the new selection, the channel is
                        // simply set to unselect_value.
                        data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_CHANNEL_VALUE;
                        data[1] = (byte)output.m_number; // output
                        data[3] = AsDALI(unselect_value); // unselect_value

                        cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                        cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                    }
                    // True means the model changed and a packet was queued. False means
                    // cOutput.SelectBallast refused the change and nothing was sent.
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Clears ballast and group selection on the selected output. If cOutput.UnselectAll
        /// reports success, it sets the whole channel to unselect_value.
        /// </summary>
        public bool UnselectOutput(int unselect_value, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }

            lock (m_gateway_state_change_lock)
            {
                if (output.UnselectAll(unselect_value, m_config_mode_enabled, GatewaySelectionBypassCapable, BallastModifiesGroupLevelCapable))
                {
                    byte[] data = new byte[4];
                    data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_CHANNEL_VALUE;
                    data[1] = (byte)output.m_number; // output
                    data[3] = AsDALI(unselect_value); // unselect_value

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Unselects on every output. success combines the UnselectAll results, but the unselect
        /// packet is queued either way. That is one SET_CENTRAL_VALUE when supported, otherwise one
        /// SET_CHANNEL_VALUE per output, for example two accesses for two outputs.
        /// </summary>
        public bool UnselectAllOutputs(int unselect_value, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }

            bool success = true;
            lock (m_gateway_state_change_lock)
            {
                foreach (var output in m_output_list)
                {
                    // &= evaluates UnselectAll on every output even after an earlier one returned
                    // false.
                    success &= output.UnselectAll(unselect_value, m_config_mode_enabled, GatewaySelectionBypassCapable, BallastModifiesGroupLevelCapable);
                }
                if (SetCentralValueCapable)
                {
                    // set central value
                    byte[] data = new byte[4];
                    data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_CENTRAL_VALUE;
                    data[3] = AsDALI(unselect_value); // unselect_value

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                }
                else
                {
                    // unselect ballasts
                    foreach (var output in m_output_list)
                    {
                        byte[] data = new byte[4];
                        data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_CHANNEL_VALUE;
                        data[1] = (byte)output.m_number; // output
                        data[3] = AsDALI(unselect_value); // unselect_value

                        cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                        cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                    }
                }
            }

            return success;
        }
        /// <summary>
        /// Prepares monitoring flags on all outputs, then queues a slave search for the selected
        /// output only. Each existing ballast becomes monitored, and converter-monitored only if it
        /// is also emergency capable. These local values stand until SLAVE_COMPARE and
        /// EMERGENCY_CONVERTER_MONITORED replies overwrite them in UpdateGateway.
        /// </summary>
        public bool DetectBallasts(object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                foreach (var o in m_output_list)
                {
                    foreach (var b in o.m_ballast_list)
                    {
                        b.m_is_monitored = b.Exist;
                        // The non-short-circuit & on bools reads both properties; the result is
                        // true only if both are.
                        b.m_is_converter_monitored = b.Exist & b.EmergencyCapable;
                    }
                }

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SEARCH_SLAVES;
                data[1] = (byte)output.m_number; // output
                data[3] = 1; // mode "add mode" (or "config_mode")

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
            }
            return true;
        }
        /// <summary>
        /// Group counterpart of SelectBallast with the same four packet shapes. The second command
        /// is now SET_GROUP_VALUE for the new group, and the same early returns apply.
        /// </summary>
        public bool SelectGroup(int group_number, int select_value, int unselect_value, bool force_unselect_channel, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }

            int selected_ballast_old = output.m_selected_ballast;
            int selected_group_old = output.m_selected_group;

            lock (m_gateway_state_change_lock)
            {
                if (output.SelectGroup(group_number, select_value, unselect_value, m_config_mode_enabled, GatewaySelectionBypassCapable, BallastModifiesGroupLevelCapable))
                {
                    cGroupSlot group = output.GetGroup(output.m_selected_group);

                    if (group != null)
                    {
                        // group should be selected
                        if (force_unselect_channel && ForceUnselectChannelCapable)
                        {
                            // force unselect
                            byte[] data = new byte[8];
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_CHANNEL_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[3] = AsDALI(unselect_value); // unselect_value

                            data[4] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_GROUP_VALUE;
                            data[5] = (byte)output.m_number; // output
                            data[6] = (byte)group.m_number; // group address
                            data[7] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.DOUBLE_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                        else if (selected_ballast_old > -1 && selected_ballast_old < output.m_ballast_list.Count)
                        {
                            // we selected a ballast before
                            // to push him to unselect, we have to "re-select" him
                            byte[] data = new byte[8];
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_DEVICE_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[2] = (byte)selected_ballast_old; // ballast
                            data[3] = AsDALI(unselect_value); // unselect_value

                            data[4] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_GROUP_VALUE;
                            data[5] = (byte)output.m_number; // output
                            data[6] = (byte)group.m_number; // group address
                            data[7] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.DOUBLE_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                        else if (selected_group_old > -1 && selected_group_old < output.m_group_list.Count)
                        {
                            // we selected a group before
                            // to push him to unselect, we have to "re-select" him
                            byte[] data = new byte[8];
                            // Both halves use SET_GROUP_VALUE here: the old group is set to
                            // unselect_value and the new one to select_value.
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_GROUP_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[2] = (byte)selected_group_old; // group
                            data[3] = AsDALI(unselect_value); // unselect_value

                            data[4] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_GROUP_VALUE;
                            data[5] = (byte)output.m_number; // output
                            data[6] = (byte)group.m_number; // group address
                            data[7] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.DOUBLE_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                        else
                        {
                            // normal mode
                            byte[] data = new byte[4];
                            data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_GROUP_VALUE;
                            data[1] = (byte)output.m_number; // output
                            data[2] = (byte)group.m_number; // group address
                            data[3] = AsDALI(select_value); // select_value

                            cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                            cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                        }
                    }
                    else
                    {
                        // no group
                        byte[] data = new byte[4];
                        // No group resolved after the model change, so the channel is set to
                        // unselect_value alone.
                        data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_CHANNEL_VALUE;
                        data[1] = (byte)output.m_number; // output
                        data[3] = AsDALI(unselect_value); // unselect_value

                        cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                        cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Queues SOLVE_CONFLICTS for the selected output without changing the model. Conflict
        /// flags update only when a later SLAVE_CONFLICT reply arrives.
        /// </summary>
        public bool SolveConflicts(bool use_ballast_settings, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                // A flag of 1 selects the ballast-settings mode and 0 the default mode.
                byte tmp = 0;
                if (use_ballast_settings)
                {
                    tmp = 1;
                }
                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SOLVE_CONFLICTS;
                data[1] = (byte)output.m_number; // output
                data[3] = tmp; // solve mode (0: brightest, 1: use ballast settings)

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
            }
            return true;
        }
        /// <summary>
        /// Model first, then device. cOutput.AddToGroup receives !AddToMultipleGroupsCapable as its
        /// third argument, and the ADD_GROUP access is queued only if that call succeeds. The
        /// packet is output, 0x80, ballast, group.
        /// </summary>
        public bool AddToGroup(int ballast_number, int group_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (output.AddToGroup(ballast_number, group_number, !AddToMultipleGroupsCapable))
                {
                    byte[] data = new byte[4];
                    data[0] = (byte)output.m_number;
                    data[1] = 0x80;
                    data[2] = (byte)ballast_number;
                    data[3] = (byte)group_number;

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.ADD_GROUP, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Mirror of AddToGroup using REMOVE_GROUP. The third argument to cOutput.RemoveFromGroup
        /// is false here, as in UpdateGateway.
        /// </summary>
        public bool RemoveFromGroup(int ballast_number, int group_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (output.RemoveFromGroup(ballast_number, group_number, false))
                {
                    byte[] data = new byte[4];
                    data[0] = (byte)output.m_number;
                    data[1] = 0x80;
                    data[2] = (byte)ballast_number;
                    data[3] = (byte)group_number;

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REMOVE_GROUP, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes a ballast from each group it belongs to, calling RemoveFromGroup once per
        /// membership counted up front. Index 0 is read every time because each successful removal
        /// shortens m_group_memberships. Three memberships give three calls, each queuing its own
        /// REMOVE_GROUP. The result is true once the ballast is found, whatever the individual
        /// removals return.
        /// </summary>
        public bool ClearGroupMemberships(int ballast_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cBallastSlot ballast = output.GetBallast(ballast_number);
            if (ballast == null)
            {
                return false;
            }

            int n = ballast.m_group_memberships.Count;
            for (int i = 0; i < n; i++)
            {
                RemoveFromGroup(ballast.Number, ballast.m_group_memberships[0].Number, token);
            }
            return true;
        }

        /// <summary>
        /// Same up-front count and index-0 pattern, applied to the group's m_ballast_members.
        /// </summary>
        public bool ClearGroup(int group_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(group_number);
            if (group == null)
            {
                return false;
            }

            int n = group.m_ballast_members.Count;
            for (int i = 0; i < n; i++)
            {
                RemoveFromGroup(group.m_ballast_members[0].Number, group.Number, token);
            }
            return true;
        }

        /// <summary>
        /// Applies the ClearGroupMemberships pattern to every ballast of the selected output,
        /// queuing one REMOVE_GROUP per membership.
        /// </summary>
        public bool ClearAllGroupMemberships(object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            foreach (var ballast in output.m_ballast_list)
            {
                int n = ballast.m_group_memberships.Count;
                for (int i = 0; i < n; i++)
                {
                    RemoveFromGroup(ballast.Number, ballast.m_group_memberships[0].Number, token);
                }

            }
            return true;
        }

        /// <summary>
        /// Works only for a group whose Zusatzfunktion is set and not NONE; other groups return
        /// false. The local status becomes ACTIVE or INACTIVE at once, before the gateway confirms,
        /// and KNX_GROUP_FUNCTION_ACTIVATE is queued with 1 or 0. A later KNX_GROUP_STATUS reply
        /// overwrites the local value with what the device reports.
        /// </summary>
        public bool SetZusatzfunktionStatus(int group_number, bool activate, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(group_number);
            if (group == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (group.Zusatzfunktion != null && group.Zusatzfunktion != cGroupSlot.eZusatzfunktion.NONE)
                {
                    cGroupSlot.eZusatzfunktionStatus new_status = cGroupSlot.eZusatzfunktionStatus.INACTIVE;
                    if (activate)
                    {
                        new_status = cGroupSlot.eZusatzfunktionStatus.ACTIVE;
                    }

                    // update state
                    group.m_zusatzfunktion_status = new_status;

                    // send command
                    byte tmp = 0;
                    if (activate)
                    {
                        tmp = 1;
                    }
                    byte[] data = new byte[4];
                    data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.KNX_GROUP_FUNCTION_ACTIVATE;
                    data[1] = (byte)output.m_number; // output_number
                    data[2] = (byte)group_number; // group_number
                    data[3] = tmp; // active

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Toggles the status: ACTIVE is switched off, while INACTIVE, STANDBY or a null status are
        /// switched on. The result comes from SetZusatzfunktionStatus, so a group without a
        /// function still returns false.
        /// </summary>
        public bool CycleThroughZusatzfunktionStatus(int group_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(group_number);
            if (group == null)
            {
                return false;
            }

            var value = group.ZusatzfunktionStatus;
            if (value != null)
            {
                switch (value)
                {
                    case cGroupSlot.eZusatzfunktionStatus.ACTIVE: return SetZusatzfunktionStatus(group.Number, false, token);
                    case cGroupSlot.eZusatzfunktionStatus.INACTIVE: return SetZusatzfunktionStatus(group.Number, true, token);
                    case cGroupSlot.eZusatzfunktionStatus.STANDBY: return SetZusatzfunktionStatus(group.Number, true, token);
                }
            }
            return SetZusatzfunktionStatus(group.Number, true, token);
        }
        /// <summary>
        /// Like SetZusatzfunktionStatus, but only for groups whose Treppenlicht is true; a false or
        /// null flag returns false and sends nothing.
        /// </summary>
        public bool SetTreppenlichtStatus(int group_number, bool activate, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(group_number);
            if (group == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (group.Treppenlicht == true)
                {
                    cGroupSlot.eTreppenlichtStatus new_status = cGroupSlot.eTreppenlichtStatus.INACTIVE;
                    if (activate)
                    {
                        new_status = cGroupSlot.eTreppenlichtStatus.ACTIVE;
                    }

                    // update state
                    group.m_treppenlicht_status = new_status;

                    // send command
                    byte tmp = 0;
                    if (activate)
                    {
                        tmp = 1;
                    }
                    byte[] data = new byte[4];
                    data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.KNX_GROUP_STAIRCASE_ACTIVATE;
                    data[1] = (byte)output.m_number; // output_number
                    data[2] = (byte)group_number; // group_number
                    data[3] = tmp; // active

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ACTIVE is switched off; INACTIVE, STANDBY, BASIC_BRIGHTNESS and null are all switched
        /// on.
        /// </summary>
        public bool CycleThroughTreppenlichtStatus(int group_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(group_number);
            if (group == null)
            {
                return false;
            }

            var value = group.TreppenlichtStatus;
            if (value != null)
            {
                switch (value)
                {
                    case cGroupSlot.eTreppenlichtStatus.ACTIVE: return SetTreppenlichtStatus(group.Number, false, token);
                    case cGroupSlot.eTreppenlichtStatus.INACTIVE: return SetTreppenlichtStatus(group.Number, true, token);
                    case cGroupSlot.eTreppenlichtStatus.STANDBY: return SetTreppenlichtStatus(group.Number, true, token);
                    case cGroupSlot.eTreppenlichtStatus.BASIC_BRIGHTNESS: return SetTreppenlichtStatus(group.Number, true, token);
                }
            }
            return SetTreppenlichtStatus(group.Number, true, token);
        }
        /// <summary>
        /// Stores the level through cOutput.SetGroupBrightness, then sends it. Gateways with KNX
        /// level switching get a 5-byte SET_KNX_GROUP_LEVEL that carries the switching flag. Other
        /// gateways get a plain SET_GROUP_VALUE, and switching is dropped. Both paths pass the
        /// level through AsDALI.
        /// </summary>
        public bool SetKNXGroupLevel(int group_number, int value, bool switching, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (output.SetGroupBrightness(group_number, value, false))
                {
                    if (KNXGroupLevelSwitchingCapable)
                    {
                        byte tmp = 0;
                        if (switching)
                        {
                            tmp = 1;
                        }

                        byte[] data = new byte[5];
                        data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_KNX_GROUP_LEVEL;
                        data[1] = (byte)output.m_number; // output_number
                        data[2] = (byte)group_number; // group_number
                        data[3] = AsDALI(value); // value
                        data[4] = tmp; // switching

                        cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                        cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                    }
                    else
                    {
                        byte[] data = new byte[4];
                        data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.SET_GROUP_VALUE;
                        data[1] = (byte)output.m_number; // output_number
                        data[2] = (byte)group_number; // group_number
                        data[3] = AsDALI(value); // value

                        cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                        cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
                    }

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Packs dimming behaviour into one byte: bits 6-7 blink period, bit 4 blink mode, bits 0-3
        /// dimming speed. Blink period 2, speed 5 and blink on give 128 | 16 | 5 = 149 (0x95).
        /// Out-of-range inputs are masked, so a speed of 17 becomes 1.
        /// </summary>
        public bool SetDimmingMode(int select_value, int unselect_value, int dimming_speed, bool blink_mode, int blink_period, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            if (!AdvancedDimmingBehaviourCapable)
            {
                return false;
            }

            lock (m_gateway_state_change_lock)
            {
                // The raw levels are remembered before conversion, while the packet carries the
                // AsDALI forms.
                m_current_select_value = select_value;
                m_current_unselect_value = unselect_value;

                int value;

                value = (blink_period & 3) << 6;
                value |= dimming_speed & 15;

                if (blink_mode)
                {
                    value |= 16;
                }

                byte[] data = new byte[3];
                data[0] = AsDALI(select_value); // select_value
                data[1] = AsDALI(unselect_value); // unselect_value
                data[2] = (byte)value;

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.SET_DIMMING_MODE, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);
            }
            return true;
        }
        /// <summary>
        /// Needs the regler and the group of the same number to be paired, and the group's
        /// Zusatzfunktion to be LICHTREGLER; otherwise it returns false. The local status is set
        /// before the REGLER_SLAVEOFFSET_ACTIVATE access is queued.
        /// </summary>
        public bool SetSlaveOffsetStatus(int regler_number, bool activate, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(regler_number);
            if (group == null)
            {
                return false;
            }
            if (group.Regler != regler)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (group.Zusatzfunktion == cGroupSlot.eZusatzfunktion.LICHTREGLER)
                {
                    cRegler.eStatus new_status = cRegler.eStatus.INACTIVE;
                    if (activate)
                    {
                        new_status = cRegler.eStatus.ACTIVE;
                    }

                    // update state
                    regler.m_slave_offset_status = new_status;

                    // send command
                    byte tmp = 0;
                    if (activate)
                    {
                        tmp = 1;
                    }
                    byte[] data = new byte[4];
                    data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.REGLER_SLAVEOFFSET_ACTIVATE;
                    data[1] = (byte)output.m_number; // output_number
                    data[2] = (byte)regler_number; // group_number
                    data[3] = tmp; // active

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ACTIVE is switched off; INACTIVE or null is switched on. The pairing is checked here as
        /// well as in SetSlaveOffsetStatus.
        /// </summary>
        public bool CycleThroughSlaveOffsetStatus(int regler_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(regler_number);
            if (group == null)
            {
                return false;
            }
            if (group.Regler != regler)
            {
                return false;
            }

            var value = regler.SlaveOffsetStatus;
            if (value != null)
            {
                switch (value)
                {
                    case cRegler.eStatus.ACTIVE: return SetSlaveOffsetStatus(regler.Number, false, token);
                    case cRegler.eStatus.INACTIVE: return SetSlaveOffsetStatus(regler.Number, true, token);
                }
            }
            return SetSlaveOffsetStatus(regler.Number, true, token);
        }
        /// <summary>
        /// Stores the offset locally and sends the enum's numeric value as the fourth byte. Unlike
        /// SetSlaveOffsetStatus, it does not check the group's Zusatzfunktion.
        /// </summary>
        public bool SetSlaveOffset(int regler_number, cRegler.eSlaveOffsets slave_offset, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(regler_number);
            if (group == null)
            {
                return false;
            }
            if (group.Regler != regler)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                regler.m_slave_offset = slave_offset;

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.REGLER_SLAVEOFFSET_SET;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)regler_number; // regler_number
                data[3] = (byte)slave_offset; // Slave Offsets

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }
        /// <summary>
        /// Queues REGLER_ABGLEICH_ENABLE with 1 or 0 at MID priority rather than HIGH. It checks
        /// only that the regler exists, not its group pairing, and does not change the model.
        /// </summary>
        public bool ReleaseBlockCalibration(int regler_number, bool release, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                byte tmp = 0;
                if (release)
                {
                    tmp = 1;
                }

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.REGLER_ABGLEICH_ENABLE;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)regler_number; // group_number
                data[3] = tmp; // release

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.MID);

                return true;
            }
        }
        /// <summary>
        /// Marks calibration active locally, then queues the artificial-light calibration. A later
        /// REGLER_STATUS reply replaces the flag with bit 7 of its byte 2.
        /// </summary>
        public bool StartArtificialLightCalibration(int regler_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                regler.m_calibration_active = true;

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.REGLER_KUNSTLICHTABGLEICH;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)regler_number; // group_number
                data[3] = 1; // light calibration

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }
        /// <summary>
        /// Daylight counterpart that sets the same local flag. Neither calibration method checks
        /// the group pairing.
        /// </summary>
        public bool StartDaylightCalibration(int regler_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                regler.m_calibration_active = true;

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.REGLER_TAGESLICHTABGLEICH;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)regler_number; // group_number
                data[3] = 1; // daylight calibration

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }
        /// <summary>
        /// Stores the target value, then queues REGLER_SET_SOLLWERT. The byte is sent as given,
        /// without AsDALI.
        /// </summary>
        public bool SetTargetValue(int regler_number, byte target_value, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(regler_number);
            if (group == null)
            {
                return false;
            }
            if (group.Regler != regler)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                regler.m_target_value = target_value;

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.REGLER_SET_SOLLWERT;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)regler_number; // group_number
                data[3] = target_value; // target_value

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }
        /// <summary>
        /// The factor is stored and sent as given; the REGLER_STATUS decoder caps incoming values
        /// at 99.
        /// </summary>
        public bool SetDayLightCompensationFactor(int regler_number, byte daylight_compensation_factor, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cRegler regler = output.GetRegler(regler_number);
            if (regler == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(regler_number);
            if (group == null)
            {
                return false;
            }
            if (group.Regler != regler)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                regler.m_daylight_compensation_factor = daylight_compensation_factor;

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.REGLER_SET_DAYLIGHT_FACTOR;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)regler_number; // group_number
                data[3] = daylight_compensation_factor; // value

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }

        /// <summary>
        /// Queues START_NEW_ADDRESSING for the selected output in a 2-byte packet. The model stays
        /// as it is until fresh USED_ADDRESSES replies arrive.
        /// </summary>
        public bool StartNewAddressing(object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                byte[] data = new byte[2];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.START_NEW_ADDRESSING;
                data[1] = (byte)output.m_number; // output

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }

        /// <summary>
        /// Records the test type locally and marks the test active for any type above 0, so a type
        /// of 0 stops it in the model. The type is then sent as its low byte.
        /// </summary>
        public bool StartEmergencyTest(int ballast_number, int test_type, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cBallastSlot ballast = output.GetBallast(ballast_number);
            if (ballast == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                ballast.m_ballast.m_emergency_test_type = test_type;
                if (test_type > 0)
                {
                    ballast.m_ballast.m_emergency_test_active = true;
                }
                else
                {
                    ballast.m_ballast.m_emergency_test_active = false;
                }

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.EMERGENCY_TEST;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)ballast_number; // ballast_number
                data[3] = (byte)test_type; // value

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }
        /// <summary>
        /// Stores and sends the level; a later EMERGENCY_LEVEL reply replaces it with the device's
        /// value.
        /// </summary>
        public bool SetEmergencyLevel(int ballast_number, byte emergency_level, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cBallastSlot ballast = output.GetBallast(ballast_number);
            if (ballast == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                ballast.m_ballast.m_emergency_level = emergency_level;

                byte[] data = new byte[4];
                data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.EMERGENCY_SET_LEVEL;
                data[1] = (byte)output.m_number; // output_number
                data[2] = (byte)ballast_number; // ballast_number
                data[3] = emergency_level; // value

                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                return true;
            }
        }

        /// <summary>
        /// Resets one ballast in the model through cOutput.ResetBallast and queues RESET_BALLAST
        /// only if that succeeds. complete_reset selects type 1, otherwise type 0.
        /// </summary>
        public bool ResetBallast(int ballast_number, bool complete_reset, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return true;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cBallastSlot ballast = output.GetBallast(ballast_number);
            if (ballast == null)
            {
                return false;
            }
            lock (m_gateway_state_change_lock)
            {
                if (output.ResetBallast(ballast_number, complete_reset))
                {
                    byte tmp = 0;
                    if (complete_reset)
                    {
                        tmp = 1;
                    }

                    byte[] data = new byte[4];
                    data[0] = (byte)cTORRILOR.cTORRILORAccess.eGatewayCommands.RESET_BALLAST;
                    data[1] = (byte)output.m_number; // output_number
                    data[2] = (byte)ballast_number; // ballast_number
                    data[3] = tmp; // reset_type (0: config reset, 1: complete reset)

                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.NORMAL_GATEWAY_COMMAND, data, 0, token);
                    cTORRILOR.AddAccess(access, cTORRILOR.eAccessPriority.HIGH);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Resets each member of a group, each with its own RESET_BALLAST access. The result is
        /// true once the group is found, whatever the individual resets return. Unlike
        /// ResetBallast, it returns false outside configuration mode.
        /// </summary>
        public bool ResetGroup(int group_number, bool complete_reset, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cGroupSlot group = output.GetGroup(group_number);
            if (group == null)
            {
                return false;
            }
            // The array is a fixed snapshot, so the loop is unaffected by any change ResetBallast
            // makes to the member list.
            cBallastSlot[] members = group.m_ballast_members.ToArray();
            foreach (var m in members)
            {
                ResetBallast(m.Number, complete_reset, token);
            }
            return true;
        }
        /// <summary>
        /// Resets every ballast slot of the selected output, queuing one access per successful
        /// reset.
        /// </summary>
        public bool ResetAllBallasts(bool complete_reset, object token)
        {
            if (!Valid)
            {
                return false;
            }
            if (!m_config_mode_enabled)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            foreach (var ballast in output.m_ballast_list)
            {
                ResetBallast(ballast.Number, complete_reset, token);
            }
            return true;
        }

        /// <summary>
        /// Read request for one ballast. It queues the test result and then the test status, both
        /// at MID priority, and skips the configuration mode check. Replies land in the
        /// EMERGENCY_TEST_RESULT and EMERGENCY_TEST_STATUS cases of UpdateGateway.
        /// </summary>
        public bool GetEmergencyTestResult(int ballast_number, object token)
        {
            if (!Valid)
            {
                return false;
            }
            cOutput output = this.SelectedOutput;
            if (output == null)
            {
                return false;
            }
            cBallastSlot ballast = output.GetBallast(ballast_number);
            if (ballast == null)
            {
                return false;
            }

            byte[] data = new byte[3];
            data[0] = (byte)output.m_number; // output_number
            data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_TEST_RESULT;
            data[2] = (byte)ballast_number;
            cTORRILOR.cTORRILORAccess test_result_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, data, 0, token);

            data = new byte[3];
            data[0] = (byte)output.m_number; // output_number
            data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_TEST_STATUS;
            data[2] = (byte)ballast_number;
            cTORRILOR.cTORRILORAccess test_status_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, data, 0, token);

            cTORRILOR.AddAccess(test_result_access, cTORRILOR.eAccessPriority.MID);
            cTORRILOR.AddAccess(test_status_access, cTORRILOR.eAccessPriority.MID);

            return true;
        }


        /// <summary>
        /// Runs all five request groups for the selected output. &amp;= does not short-circuit, so
        /// every group runs even after one fails. With no selection (-1), each group returns false
        /// and nothing is queued.
        /// </summary>
        public bool RequestUpdates(cTORRILOR.eAccessPriority priority, bool membership_request, object token)
        {
            bool success = RequestStandardUpdates(m_selected_output, priority, token);
            success &= RequestGroupUpdates(m_selected_output, membership_request, priority, token);
            success &= RequestLightcontrolUpdates(m_selected_output, priority, token);
            success &= RequestLightsensorUpdates(m_selected_output, priority, token);
            success &= RequestEmergencyLightUpdates(m_selected_output, priority, token);
            return success;
        }
        /// <summary>
        /// Same sequence for an explicit output; PeriodicUpdateTick calls this once per output at
        /// LOW priority.
        /// </summary>
        public bool RequestUpdates(int output_number, cTORRILOR.eAccessPriority priority, bool membership_request, object token)
        {
            bool success = RequestStandardUpdates(output_number, priority, token);
            success &= RequestGroupUpdates(output_number, membership_request, priority, token);
            success &= RequestLightcontrolUpdates(output_number, priority, token);
            success &= RequestLightsensorUpdates(output_number, priority, token);
            success &= RequestEmergencyLightUpdates(output_number, priority, token);
            return success;
        }
        /// <summary>
        /// Queues the used-address, lamp-failure and slave-failure bitmaps, then on/off and
        /// conflict requests only when the device supports them. Each access gets its own one-byte
        /// data array holding the output number.
        /// </summary>
        public bool RequestStandardUpdates(int output_number, cTORRILOR.eAccessPriority priority, object token)
        {
            if (!Valid)
            {
                return false;
            }
            cOutput output = GetOutput(output_number);
            if (output == null)
            {
                return false;
            }
            byte[] data = new byte[1];
            data[0] = (byte)output.m_number;
            cTORRILOR.cTORRILORAccess used_addresses_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_USED_ADDRESSES, data, 0, token);

            data = new byte[1];
            data[0] = (byte)output.m_number;
            // Do not request slaves on, can produce dimmers flash.
            cTORRILOR.cTORRILORAccess slave_on_off_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_SLAVE_ON_OFF, data, 0, token);

            data = new byte[1];
            data[0] = (byte)output.m_number;
            cTORRILOR.cTORRILORAccess lamp_failures_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_LAMP_FAILURES, data, 0, token);

            data = new byte[1];
            data[0] = (byte)output.m_number;
            cTORRILOR.cTORRILORAccess slave_failures_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_SLAVE_FAILURES, data, 0, token);

            cTORRILOR.AddAccess(used_addresses_access, priority);
            cTORRILOR.AddAccess(lamp_failures_access, priority);
            cTORRILOR.AddAccess(slave_failures_access, priority);

            // The on/off bitmap is queued only for devices with ballast brightness status; the
            // SLAVE_ON_OFF case decodes the reply.
            if (BallastBrightnessStatusCapable)
            {
                cTORRILOR.cTORRILORAccess brightness_status_access;
                data = new byte[1];
                data[0] = (byte)output.m_number;
                brightness_status_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_SLAVE_ON_OFF, data, 0, token);

                cTORRILOR.AddAccess(brightness_status_access, priority);
            }
            // The conflict read is an information request, with the request type in byte 1.
            if (BallastConflictDetectionCapable)
            {
                cTORRILOR.cTORRILORAccess conflict_access;
                data = new byte[2];
                data[0] = (byte)output.m_number;
                data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_SLAVE_CONFILICT;
                conflict_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, data, 0, token);

                cTORRILOR.AddAccess(conflict_access, priority);
            }

            return true;
        }
        /// <summary>
        /// Membership reads go out one per group, with the group in byte 3 and byte 2 left at 0.
        /// KNX group data is read in blocks of eight, three requests per block. 16 groups therefore
        /// give 16 membership requests and 6 KNX requests.
        /// </summary>
        public bool RequestGroupUpdates(int output_number, bool membership_request, cTORRILOR.eAccessPriority priority, object token)
        {
            if (!Valid)
            {
                return false;
            }
            cOutput output = GetOutput(output_number);
            if (output == null)
            {
                return false;
            }
            if (membership_request)
            {
                for (int i = 0; i < NumGroupsSupported; i++)
                {
                    byte[] data = new byte[4];
                    data[0] = (byte)output.m_number;
                    data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_SLAVES_IN_GROUP;
                    data[3] = (byte)i;
                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, data, 0, token);
                    cTORRILOR.AddAccess(access, priority);
                }
            }
            if (KNXGroupCapable)
            {
                // The block start i is sent in byte 2, and the KNX reply cases read it back from
                // the high nibble of byte 0.
                for (int i = 0; i < NumGroupsSupported; i += 8)
                {
                    cTORRILOR.cTORRILORAccess.eCommand com = cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                    if (UsingInformationCommand12)
                    {
                        com = cTORRILOR.cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                    }

                    byte[] level_data = new byte[3];
                    level_data[0] = (byte)output.m_number;
                    level_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_LEVEL;
                    level_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess level_access = new cTORRILOR.cTORRILORAccess(com, level_data, 0, token);

                    byte[] status_data = new byte[3];
                    status_data[0] = (byte)output.m_number;
                    status_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_STATUS;
                    status_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess status_access = new cTORRILOR.cTORRILORAccess(com, status_data, 0, token);

                    byte[] config_data = new byte[3];
                    config_data[0] = (byte)output.m_number;
                    config_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_KNX_GROUP_CONFIG;
                    config_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess config_access = new cTORRILOR.cTORRILORAccess(com, config_data, 0, token);

                    cTORRILOR.AddAccess(level_access, priority);
                    cTORRILOR.AddAccess(status_access, priority);
                    cTORRILOR.AddAccess(config_access, priority);
                }
            }
            return true;
        }
        /// <summary>
        /// One REGLER_STATUS request per regler, numbered 0 to NumReglerSupported-1, using the same
        /// command choice as the group reads.
        /// </summary>
        public bool RequestLightcontrolUpdates(int output_number, cTORRILOR.eAccessPriority priority, object token)
        {
            if (!Valid)
            {
                return false;
            }
            cOutput output = GetOutput(output_number);
            if (output == null)
            {
                return false;
            }
            if (LightcontrolCapable)
            {
                for (int i = 0; i < NumReglerSupported; i++)
                {
                    cTORRILOR.cTORRILORAccess.eCommand com = cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                    if (UsingInformationCommand12)
                    {
                        com = cTORRILOR.cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                    }

                    byte[] data = new byte[3];
                    data[0] = (byte)output.m_number;
                    data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_REGLER_STATUS;
                    data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(com, data, 0, token);
                    cTORRILOR.AddAccess(access, priority);
                }
            }
            return true;
        }
        /// <summary>
        /// Sensor values and status are requested in blocks of eight, matching the decoder's
        /// start-plus-eight window. 12 sensors give blocks 0 and 8, four requests in all.
        /// </summary>
        public bool RequestLightsensorUpdates(int output_number, cTORRILOR.eAccessPriority priority, object token)
        {
            if (!Valid)
            {
                return false;
            }
            cOutput output = GetOutput(output_number);
            if (output == null)
            {
                return false;
            }
            if (LightsensorCapable)
            {
                for (int i = 0; i < NumSensorsSupported; i += 8)
                {
                    cTORRILOR.cTORRILORAccess.eCommand com = cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION;
                    if (UsingInformationCommand12)
                    {
                        com = cTORRILOR.cTORRILORAccess.eCommand.REQUEST_LICHTREGLER_INFORMATION;
                    }

                    byte[] values_data = new byte[3];
                    values_data[0] = (byte)output.m_number;
                    values_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_SENSOR_VALUES;
                    values_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess values_access = new cTORRILOR.cTORRILORAccess(com, values_data, 0, token);

                    byte[] status_data = new byte[3];
                    status_data[0] = (byte)output.m_number;
                    status_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_SENSOR_STATUS;
                    status_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess status_access = new cTORRILOR.cTORRILORAccess(com, status_data, 0, token);

                    cTORRILOR.AddAccess(values_access, priority);
                    cTORRILOR.AddAccess(status_access, priority);
                }
            }
            return true;
        }
        /// <summary>
        /// Queues the capability bitmap when detection is supported. With emergency support, it
        /// adds two converter bitmaps plus level, capability and test status requests per block of
        /// four ballasts. 64 ballasts give 16 blocks, so 48 block requests plus the two bitmaps.
        /// </summary>
        public bool RequestEmergencyLightUpdates(int output_number, cTORRILOR.eAccessPriority priority, object token)
        {
            if (!Valid)
            {
                return false;
            }
            cOutput output = GetOutput(output_number);
            if (output == null)
            {
                return false;
            }
            if (EmergencyLightDetectionCapable)
            {
                byte[] data = new byte[2];
                data[0] = (byte)output.m_number;
                data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CAPABLE;
                cTORRILOR.cTORRILORAccess access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, data, 0, token);
                cTORRILOR.AddAccess(access, priority);
            }
            if (EmergencyLightCapable)
            {
                byte[] data = new byte[2];
                data[0] = (byte)output.m_number;
                data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CONVERTER_FAILURES;
                cTORRILOR.cTORRILORAccess converter_failures_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, data, 0, token);

                data = new byte[2];
                data[0] = (byte)output.m_number;
                data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CONVERTER_MONITORED;
                cTORRILOR.cTORRILORAccess converter_monitored_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, data, 0, token);

                cTORRILOR.AddAccess(converter_failures_access, priority);
                cTORRILOR.AddAccess(converter_monitored_access, priority);

                for (int i = 0; i < NumBallastsSupported; i += 4)
                {
                    byte[] level_data = new byte[3];
                    level_data[0] = (byte)output.m_number;
                    level_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_LEVEL;
                    level_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess level_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, level_data, 0, token);

                    byte[] capabilities_data = new byte[3];
                    capabilities_data[0] = (byte)output.m_number;
                    capabilities_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_CAPABILITIES;
                    capabilities_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess capabilities_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, capabilities_data, 0, token);

                    byte[] test_status_data = new byte[3];
                    test_status_data[0] = (byte)output.m_number;
                    test_status_data[1] = (byte)cTORRILOR.cTORRILORAccess.eInformationRequest.REQUEST_EMERGENCY_TEST_STATUS;
                    test_status_data[2] = (byte)i;
                    cTORRILOR.cTORRILORAccess test_status_access = new cTORRILOR.cTORRILORAccess(cTORRILOR.cTORRILORAccess.eCommand.REQUEST_INFORMATION, test_status_data, 0, token);

                    cTORRILOR.AddAccess(level_access, priority);
                    cTORRILOR.AddAccess(capabilities_access, priority);
                    cTORRILOR.AddAccess(test_status_access, priority);
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces any running timer with a new Windows Forms timer, whose Tick runs on the UI
        /// thread's message loop. When not connected it returns false and leaves any old timer as
        /// it was. Intervals below 1000 ms are raised, so 250 becomes 1000.
        /// </summary>
        public bool StartPeriodicUpdateRequests(int intervall_ms)
        {
            if (cTORRILOR.IsConnected())
            {
                // first we have to stop any other requests
                if (m_periodic_update_timer != null)
                {
                    // The old timer is stopped before the new one is created, so two timers never
                    // drive requests at once.
                    m_periodic_update_timer.Stop();
                }
                m_periodic_update_timer = null;

                // now lets create a new one
                m_periodic_update_timer = new Timer();
                if (intervall_ms < MIN_PERIODIC_UPDATE_INTERVAL)
                {
                    intervall_ms = MIN_PERIODIC_UPDATE_INTERVAL;
                }
                m_periodic_update_timer.Interval = intervall_ms;
                m_periodic_update_timer.Tick += new EventHandler(PeriodicUpdateTick);
                m_periodic_update_timer.Start();

                return true;
            }
            return false;
        }
        /// <summary>
        /// Also returns true when no timer was running.
        /// </summary>
        public bool StopPeriodicUpdateRequests()
        {
            if (m_periodic_update_timer != null)
            {
                m_periodic_update_timer.Stop();
            }
            m_periodic_update_timer = null;
            return true;
        }

        /// <summary>
        /// Writes a plain-text report of outputs, ballasts and group memberships to filename,
        /// holding the state lock for the whole build and write. The directory is created if
        /// needed. Failing to create it, or to open or write the file, returns false. Each output
        /// lists its ballasts with their groups, then its groups with their ballasts, so every
        /// membership appears twice.
        /// </summary>
        public bool ExportGatewayInformations(string filename)
        {
            lock (m_gateway_state_change_lock)
            {
                try
                {
                    // Directory checks are inside try because FileInfo and directory creation can
                    // throw on a bad path or missing rights; any exception returns false.
                    System.IO.FileInfo info_file = new System.IO.FileInfo(filename);
                    if (!System.IO.Directory.Exists(info_file.DirectoryName))
                    {
                        System.IO.Directory.CreateDirectory(info_file.DirectoryName);
                    }
                    if (!System.IO.Directory.Exists(info_file.DirectoryName))
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }

                // Built by repeated concatenation, with every line ending in CR LF.
                string text = "";

                // ballasts
                foreach (var output in m_output_list)
                {
                    text += "-------------------------\r\n";
                    text += "Output " + output.Number + " \"" + output.Name + "\"\r\n";
                    text += "-------------------------\r\n";

                    foreach (var ballast in output.m_ballast_list)
                    {
                        text += "\r\n";
                        text += "Ballast " + ballast.Number + " \"" + ballast.Name + "\"";
                        // A ballast numbered 3 with the name Hall, if monitored, gives the line
                        // Ballast 3 "Hall" is monitored.
                        if (ballast.Monitored)
                        {
                            text += " is monitored";
                        }
                        text += "\r\n";

                        foreach (var group in ballast.m_group_memberships)
                        {
                            text += "        Group " + group.Number + " \"" + group.Name + "\"\r\n";
                        }
                    }

                    // groups
                    text += "\r\n";
                    text += "- - - - - - - - - - - - -\r\n";

                    foreach (var group in output.m_group_list)
                    {
                        text += "\r\n";
                        text += "Group " + group.Number + " \"" + group.Name + "\"\r\n";

                        foreach (var member in group.m_ballast_members)
                        {
                            text += "        Ballast " + member.Number + " \"" + member.Name + "\"\r\n";
                        }
                    }
                    text += "\r\n";
                    text += "\r\n";
                }

                // Opening and writing are guarded separately. A failed open returns false without
                // touching the stream, and a failed write still closes it.
                System.IO.StreamWriter stream = null;
                try
                {
                    stream = new System.IO.StreamWriter(filename);
                }
                catch
                {
                    stream = null;
                }
                if (stream != null)
                {
                    try
                    {
                        stream.Write(text);
                        stream.Flush();
                        stream.Close();

                        return true;
                    }
                    catch
                    {
                        stream.Close();
                        return false;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Each tick checks that the timer is still set and enabled and that the link is up;
        /// otherwise it stops periodic updates. Per output, a new round is queued at LOW priority,
        /// without membership reads, only when nothing tagged with that output's
        /// m_periodic_update_token is still open. This keeps slow replies from piling up.
        /// </summary>
        private void PeriodicUpdateTick(object sender, EventArgs e)
        {
            if (m_periodic_update_timer != null && m_periodic_update_timer.Enabled && cTORRILOR.IsConnected())
            {
                foreach (var output in m_output_list)
                {
                    // The per-output token lets one slow output be skipped while the others keep
                    // refreshing.
                    if (!cTORRILOR.AnyQueueItemOpen(output.m_periodic_update_token))
                    {
                        RequestUpdates(output.m_number, cTORRILOR.eAccessPriority.LOW, false, output.m_periodic_update_token);
                    }
                }
            }
            else
            {
                // A lost connection or a disabled timer ends the cycle;
                // StartPeriodicUpdateRequests must be called again to resume.
                StopPeriodicUpdateRequests();
            }
        }
    }
}
