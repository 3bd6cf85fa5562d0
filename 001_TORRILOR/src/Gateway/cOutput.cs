/*
 * Models one output of a gateway device: it builds ballast, sensor, regler and group slots sized
 * from the device's reported counts and keeps them in public lists. Lookups search those lists by
 * number. Group membership is stored on both sides, in each ballast slot's m_group_memberships and
 * in each group's m_ballast_members, and AddToGroup and RemoveFromGroup edit both whenever both
 * slots are found. In the gateway's last-group mode those two methods call each other, so a
 * ballast moves into the last group when it loses its final group and leaves that group once it
 * joins another. The selection methods clear every flag, then mark one ballast or one group, and
 * can push brightness values down as they do so.
 */
using System;
using System.Collections.Generic;
using SupportLibrary.Numbers;

namespace TORRILOR.Gateway
{
    public class cOutput
    {

        /// <summary>
        /// Positions in these lists equal the slot numbers the constructor assigns;
        /// SetBallastBrightness and SetGroupBrightness rely on this by indexing directly.
        /// </summary>
        public List<cBallastSlot> m_ballast_list = new List<cBallastSlot>();
        public List<cGroupSlot> m_group_list = new List<cGroupSlot>();
        public List<cSensor> m_sensor_list = new List<cSensor>();
        public List<cRegler> m_regler_list = new List<cRegler>();

        internal object m_periodic_update_token = new object();

        internal int m_number = -1;

        /// <summary>
        /// -1 means nothing is selected. SelectBallast and SelectGroup reset both to -1 before
        /// setting one, and IsAnySelected treats any out-of-range value as no selection.
        /// </summary>
        internal int m_selected_ballast = -1;
        internal int m_selected_group = -1;

        public int Number
        {
            get { return m_number; }
        }

        public int SelectedBallast
        {
            get { return m_selected_ballast; }
        }

        public int SelectedGroup
        {
            get { return m_selected_group; }
        }

        public bool IsAnySelected
        {
            get
            {
                // True only when exactly one side is set and within range. Example: with 10
                // ballasts, ballast 3 and group -1 give true, while ballast 3 and group 0 give
                // false.
                return  (   (this.m_selected_ballast == -1    && this.m_selected_group > -1   && this.m_selected_group < this.m_group_list.Count) ||
                            (this.m_selected_ballast  > -1    && this.m_selected_ballast < this.m_ballast_list.Count && this.m_selected_group == -1));
            }
        }

        public bool IsBallastSelected
        {
            get
            {
                return ((IsAnySelected) && (this.m_selected_ballast > -1));
            }
        }

        public bool IsGroupSelected
        {
            get
            {
                return ((IsAnySelected) && (this.m_selected_group > -1));
            }
        }

        public string Name
        {
            get
            {
                return GetName(this.m_number);
            }
        }

        public int NumBallastsSupported
        {
            get
            {
                return m_ballast_list.Count;
            }
        }

        public int NumBallastsExistent
        {
            get
            {
                int n = 0;

                foreach (cBallastSlot bs in this.m_ballast_list)
                {
                    if(bs.Exist) n ++;
                }

                return n;
            }
        }

        public int NumBallastsMonitored
        {
            get
            {
                int n = 0;

                foreach (cBallastSlot bs in this.m_ballast_list)
                {
                    if (bs.Monitored) n++;
                }

                return n;
            }
        }

        public int NumBallastsConflict
        {
            get
            {
                int n = 0;

                foreach (cBallastSlot bs in this.m_ballast_list)
                {
                    if (bs.Conflict) n++;
                }

                return n;
            }
        }

        public int NumGroupsSupported
        {
            get
            {
                return m_group_list.Count;
            }
        }

        public int NumSensorsSupported
        {
            get
            {
                return m_sensor_list.Count;
            }
        }

        /// <summary>
        /// Slot numbers start at 0 and names start at "1", so ballast number 0 is named "1".
        /// </summary>
        internal cOutput(int number, cEIBDevice device)
        {
            this.m_number   = number;

            for (int x = 0; x < device.m_info_num_ballasts_supported; x++)
            {
                m_ballast_list.Add(new cBallastSlot(x, (x+1).ToString()));
            }

            for (int x = 0; x < device.m_info_num_sensors_supported; x++)
            {
                m_sensor_list.Add(new cSensor(x, (x + 1).ToString()));
            }

            for (int x = 0; x < device.m_info_num_regler_supported; x++)
            {
                m_regler_list.Add(new cRegler(x, (x + 1).ToString()));
            }

            for (int x = 0; x < device.m_info_num_groups_supported; x++)
            {
                // The first groups, one per regler, are tied to the regler, the sensor and the
                // defaults at the same index. m_sensor_list[x] is read with that index, so this
                // relies on the device reporting at least as many sensors as regler. The remaining
                // groups are plain.
                if (x < device.m_info_num_regler_supported)
                {
                    m_group_list.Add(new cGroupSlot(x, (x + 1).ToString(), m_regler_list[x]));
                    m_group_list[x].m_zusatzfunktion = cGroupSlot.eZusatzfunktion.LICHTREGLER;
                    m_group_list[x].m_zusatzfunktion_status = cGroupSlot.eZusatzfunktionStatus.ACTIVE;
                    m_group_list[x].m_regler.m_actual_value_mode = cRegler.eActualValueMode.AVERAGE;
                    m_group_list[x].m_regler.m_amplifying_factor = cRegler.eAmplifyingFactor.MIDDLE;
                    m_group_list[x].m_regler.m_slave_offset = cRegler.eSlaveOffsets.PLUS_40;
                    m_group_list[x].m_regler.m_assigned_sensors.Add(m_sensor_list[x]);
                }
                else
                {
                    m_group_list.Add(new cGroupSlot(x, (x + 1).ToString()));
                }
            }
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException outside 0..255, so the value first passes
        /// through cNumbers.Clip with the bounds 255 and 0.
        /// </summary>
        internal byte AsValue(int value)
        {
            cNumbers.Clip(ref value, 255, 0);
            return Convert.ToByte(value);
        }

        /// <summary>
        /// Exchanges the cBallast objects and the selection flags of two slots, while numbers,
        /// names, group memberships and monitoring flags stay put. m_selected_ballast then points
        /// to whichever slot now carries the selection, and is left unchanged if neither does.
        /// Returns false without any change if either number has no slot.
        /// </summary>
        internal bool Swap(int ballast_number_1, int ballast_number_2)
        {
            cBallastSlot bs_1 = GetBallast(ballast_number_1);
            cBallastSlot bs_2 = GetBallast(ballast_number_2);

            if ((bs_1 != null) && (bs_2 != null))
            {
                cBallast temp = bs_1.m_ballast;

                bs_1.m_ballast = bs_2.m_ballast;
                bs_2.m_ballast = temp;

                bool temp_selected = bs_1.m_is_selected;

                bs_1.m_is_selected = bs_2.m_is_selected;
                bs_2.m_is_selected = temp_selected;

                if (bs_1.m_is_selected)
                {
                    m_selected_ballast = ballast_number_1;
                }

                if (bs_2.m_is_selected)
                {
                    m_selected_ballast = ballast_number_2;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the number against the list size, then scans for a matching m_number; numbers
        /// outside 0..Count-1 return null without a scan.
        /// </summary>
        public cBallastSlot GetBallast(int ballast_number)
        {
            if (ballast_number > -1 && ballast_number < m_ballast_list.Count)
            {
                for (int x = 0; x < m_ballast_list.Count; x++)
                {
                    if (m_ballast_list[x].m_number == ballast_number) return m_ballast_list[x];
                }
            }

            return null;
        }

        /// <summary>
        /// index is written only when a slot is found, and on a miss it keeps what the caller
        /// passed in; the other ref overloads below behave the same way.
        /// </summary>
        public cBallastSlot GetBallast(int ballast_number, ref int index)
        {
            if (ballast_number > -1 && ballast_number < m_ballast_list.Count)
            {
                for (int x = 0; x < m_ballast_list.Count; x++)
                {
                    if (m_ballast_list[x].m_number == ballast_number)
                    {
                        index = x;
                        return m_ballast_list[x];
                    }
                }
            }

            return null;
        }

        public cGroupSlot GetGroup(int group_number)
        {
            if (group_number > -1 && group_number < m_group_list.Count)
            {
                for (int x = 0; x < m_group_list.Count; x++)
                {
                    if (m_group_list[x].m_number == group_number) return m_group_list[x];
                }
            }

            return null;
        }

        public cGroupSlot GetGroup(int group_number, ref int index)
        {
            if (group_number > -1 && group_number < m_group_list.Count)
            {
                for (int x = 0; x < m_group_list.Count; x++)
                {
                    if (m_group_list[x].m_number == group_number)
                    {
                        index = x;
                        return m_group_list[x];
                    }
                }
            }

            return null;
        }

        public cRegler GetRegler(int regler_number)
        {
            if (regler_number > -1 && regler_number < m_regler_list.Count)
            {
                for (int x = 0; x < m_regler_list.Count; x++)
                {
                    if (m_regler_list[x].m_number == regler_number) return m_regler_list[x];
                }
            }

            return null;
        }

        public cRegler GetRegler(int regler_number, ref int index)
        {
            if (regler_number > -1 && regler_number < m_regler_list.Count)
            {
                for (int x = 0; x < m_regler_list.Count; x++)
                {
                    if (m_regler_list[x].m_number == regler_number)
                    {
                        index = x;
                        return m_regler_list[x];
                    }
                }
            }

            return null;
        }

        public cSensor GetSensor(int sensor_number)
        {
            if (sensor_number > -1 && sensor_number < m_sensor_list.Count)
            {
                for (int x = 0; x < m_sensor_list.Count; x++)
                {
                    if (m_sensor_list[x].m_number == sensor_number) return m_sensor_list[x];
                }
            }

            return null;
        }

        public cSensor GetSensor(int sensor_number, ref int index)
        {
            if (sensor_number > -1 && sensor_number < m_sensor_list.Count)
            {
                for (int x = 0; x < m_sensor_list.Count; x++)
                {
                    if (m_sensor_list[x].m_number == sensor_number)
                    {
                        index = x;
                        return m_sensor_list[x];
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Links a ballast and a group on both sides, and returns false only when either number has
        /// no slot. only_single_group_adding is nullable: only true clears the existing memberships
        /// first, while null and false keep them.
        /// </summary>
        internal bool AddToGroup(int ballast_number, int group_number, bool? only_single_group_adding)
        {
            cBallastSlot bs = GetBallast(ballast_number);
            cGroupSlot gs = GetGroup(group_number);

            if ((bs != null) && (gs != null))
            {
                if (only_single_group_adding == true)
                {
                    // The count is taken before the loop because each call shrinks the list, so
                    // the loop keeps removing index 0. clear_only true stops RemoveFromGroup from
                    // refilling the last group in between.
                    int n = bs.m_group_memberships.Count;

                    for (int x = 0; x < n; x++)
                    {
                        RemoveFromGroup(ballast_number, bs.m_group_memberships[0].Number, true);    //Die Macierte Gruppenzuordnung bleibt erhalten
                    }
                }

                bool already_added;

                already_added = false;

                // Both duplicate checks compare numbers, so calling this twice for the same pair
                // leaves one entry on each side.
                for (int x = 0; (x < bs.m_group_memberships.Count) && !already_added; x++)
                {
                    if ((bs.m_group_memberships[x] != null) && (bs.m_group_memberships[x].m_number == gs.m_number))
                    {
                        already_added = true;
                    }
                }

                if (!already_added)
                {
                    bs.m_group_memberships.Add(gs);
                }

                already_added = false;

                for (int x = 0; (x < gs.m_ballast_members.Count) && !already_added; x++)
                {
                    if ((gs.m_ballast_members[x] != null) && (gs.m_ballast_members[x].m_number == bs.m_number))
                    {
                        already_added = true;
                    }
                }

                if (!already_added)
                {
                    gs.m_ballast_members.Add(bs);
                }

                // Example: ballast 4 is only in the last group; adding it to group 2 gives two
                // memberships, so the last group is removed and group 2 remains. clear_only true
                // stops RemoveFromGroup from calling back into AddToGroup.
                if (cTORRILOR.m_gateway.AddToLastGroupModeEnabled)
                {
                    if ((bs.m_group_memberships != null) && (bs.m_group_memberships.Count > 1))
                    {
                        int last_group_number = cTORRILOR.m_gateway.LastGroupNumber;

                        RemoveFromGroup(ballast_number, last_group_number, true);            //Die Macierte Gruppenzuordnung bleibt erhalten
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the first matching entry from each side's list, and returns false only when
        /// either number has no slot. With clear_only false and last-group mode on, a ballast left
        /// with no group is added to LastGroupNumber. That AddToGroup call passes null, so it
        /// clears nothing, and the mutual calls end there.
        /// </summary>
        internal bool RemoveFromGroup(int ballast_number, int group_number, bool clear_only)
        {
            cBallastSlot bs = GetBallast(ballast_number);
            cGroupSlot gs = GetGroup(group_number);

            if ((bs != null) && (gs != null))
            {
                for (int x = 0; x < bs.m_group_memberships.Count; x++)
                {
                    if((bs.m_group_memberships[x] != null) && (bs.m_group_memberships[x].m_number == gs.m_number))
                    {
                        bs.m_group_memberships.RemoveAt(x);
                        break;
                    }
                }

                for (int x = 0; x < gs.m_ballast_members.Count; x++)
                {
                    if ((gs.m_ballast_members[x] != null) && (gs.m_ballast_members[x].m_number == bs.m_number))
                    {
                        gs.m_ballast_members.RemoveAt(x);
                        break;
                    }
                }

                if (cTORRILOR.m_gateway.AddToLastGroupModeEnabled)
                {
                    if (!clear_only) 
                    {
                        if ((bs.m_group_memberships != null) && (bs.m_group_memberships.Count == 0))
                        {
                            int last_group_number = cTORRILOR.m_gateway.LastGroupNumber;

                            AddToGroup(ballast_number, last_group_number, null);                             //Die Macierte Gruppenzuordnung bleibt erhalten
                        }
                    }      
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Letter names start at 'A' (0x41): 0 gives "A" and 25 gives "Z". From 26 on a numeric
        /// suffix is added, so 26 gives "A1" and 27 gives "B1".
        /// </summary>
        public static string GetName(int number)
        {
            if (number >= 0 && number < 26)
            {
                return Convert.ToString(Convert.ToChar(number + 0x41));
            }
            else
            {
                return Convert.ToString(Convert.ToChar(number % 26 + 0x41)) + (number / 26).ToString();
            }
        }

        /// <summary>
        /// Unselects every ballast and group, optionally driving each to unselect_value, then marks
        /// ballast_number and optionally gives it select_value. Later writes override earlier ones:
        /// a group's unselect value also lands on its member ballasts, and the selected ballast,
        /// plus its groups when ballast_modifies_group_level is set, then receives select_value
        /// last.
        /// </summary>
        internal bool SelectBallast(int ballast_number, int select_value, int unselect_value, bool change_brightness, bool selection_bypassing, bool ballast_modifies_group_level)
        {
            for (int x = 0; x < this.m_ballast_list.Count; x++)
            {
                this.m_ballast_list[x].m_is_selected = false;

                if(change_brightness)
                {
                    // The loop index is passed as the ballast number, which works because list
                    // positions equal slot numbers.
                    SetBallastBrightness(x, unselect_value, ballast_modifies_group_level);
                }
            }

            for (int x = 0; x < this.m_group_list.Count; x++)
            {
                this.m_group_list[x].m_is_selected = false;

                if (change_brightness)
                {
                    SetGroupBrightness(x, unselect_value, selection_bypassing);
                }
            }

            this.m_selected_ballast = -1;
            this.m_selected_group   = -1;
            
            cBallastSlot bs = GetBallast(ballast_number);

            if (bs != null)
            {
                bs.m_is_selected = true;

                if(change_brightness)
                {
                    SetBallastBrightness(ballast_number, select_value, ballast_modifies_group_level);
                }
            }

            // Stored through cNumbers.Clip with the bounds Count and -1 even when no slot matched;
            // IsAnySelected checks the range again before it reports a selection.
            this.m_selected_ballast = cNumbers.Clip(ballast_number, this.m_ballast_list.Count, -1);

            return true;
        }

        /// <summary>
        /// Same sequence as SelectBallast, but marks and optionally drives one group, and setting
        /// that group's brightness also sets every member ballast.
        /// </summary>
        internal bool SelectGroup(int group_number, int select_value, int unselect_value, bool change_brightness, bool selection_bypassing, bool ballast_modifies_group_level)
        {
            for (int x = 0; x < this.m_ballast_list.Count; x++)
            {
                this.m_ballast_list[x].m_is_selected = false;

                if(change_brightness)
                {
                    SetBallastBrightness(x, unselect_value, ballast_modifies_group_level);
                }
            }

            for (int x = 0; x < this.m_group_list.Count; x++)
            {
                this.m_group_list[x].m_is_selected = false;

                if (change_brightness)
                {
                    SetGroupBrightness(x, unselect_value, selection_bypassing);
                }
            }

            this.m_selected_ballast = -1;
            this.m_selected_group   = -1;

            cGroupSlot gs = GetGroup(group_number);

            if (gs != null)
            {
                gs.m_is_selected = true;

                if (change_brightness)
                {
                    SetGroupBrightness(group_number, select_value, selection_bypassing);
                }
            }

            this.m_selected_group = cNumbers.Clip(group_number, this.m_group_list.Count, -1);

            return true;
        }

        /// <summary>
        /// -1 finds no slot, so nothing is marked selected, and with change_brightness every
        /// ballast and group receives unselect_value.
        /// </summary>
        internal bool UnselectAll(int unselect_value, bool change_brightness, bool selection_bypassing, bool ballast_modifies_group_level)
        {
            return SelectBallast(-1, unselect_value, unselect_value, change_brightness, selection_bypassing, ballast_modifies_group_level);
        }

        /// <summary>
        /// Writes to the cBallast currently held at that list position, so after Swap the value
        /// follows the moved ballast. With ballast_modifies_group_level, every group of the slot
        /// gets the same value.
        /// </summary>
        internal bool SetBallastBrightness(int ballast_number, int value, bool ballast_modifies_group_level)
        {
            if(ballast_number >= 0 && ballast_number < m_ballast_list.Count)
            {
                m_ballast_list[ballast_number].m_ballast.m_brightness = AsValue(value);

                foreach(cGroupSlot gs in m_ballast_list[ballast_number].m_group_memberships)
                {
                    if (ballast_modifies_group_level)
                    {
                        gs.m_brightness = AsValue(value);
                    }
                }

                return true;
            }

            return false;
        }

        internal bool SetGroupBrightness(int group_number, int value, bool selection_bypassing)
        {
            if(group_number >= 0 && group_number < m_group_list.Count)
            {
                // selection_bypassing leaves the group's own level untouched, but its member
                // ballasts are still set.
                if (!selection_bypassing)
                {
                    m_group_list[group_number].m_brightness = AsValue(value);
                }

                foreach (cBallastSlot bs in m_group_list[group_number].m_ballast_members)
                {
                    bs.m_ballast.m_brightness = AsValue(value);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every membership with clear_only false, and the number must name an existing
        /// slot. With last-group mode on and groups {A, B}, removing A leaves {B}, and removing B
        /// empties the list and re-adds the last group, so the ballast ends as its only member.
        /// With the mode off it ends in no group.
        /// </summary>
        internal bool ResetBallast(int ballast_number, bool complete_reset)
        {
            cBallastSlot bs = GetBallast(ballast_number);

            int n = bs.m_group_memberships.Count;
            for (int x=0; x < n; x++)
            {
                RemoveFromGroup(ballast_number, bs.m_group_memberships[0].Number, false);                   //Die Macierte Gruppenzuordnung wird gelöscht
            }

            if (complete_reset)
            {
                // Only existence is cleared; the other stored fields remain, but the cBallast
                // getters then report no failure, no conflict and a brightness of 0.
                bs.m_ballast.m_is_existent = false;
            }
            
            return true;

        }
    }
}
