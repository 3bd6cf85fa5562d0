using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Config_Tool;
using SupportLibrary.LanguageHandler;
using TORRILOR;
using TORRILOR.Gateway;
using Xunit;
using eDeviceClass = TORRILOR.Gateway.cEIBDevice.eDeviceClass;
using Access = TORRILOR.cTORRILOR.cTORRILORAccess;

namespace Tests
{
    /// <summary>
    /// The jobs of the device, address, groups, light-control and emergency tabs, driven through the
    /// cGateway calls the tabs make (same arguments), on the demo gateway. Each test connects like
    /// the connect tab, switches configuration mode on like cConfigurationModeDialog and selects the
    /// first output like cGUI does after connecting. The access thread is then stopped, so every
    /// access a job queues stays in the queue and its bytes can be read back.
    /// </summary>
    public class GatewayJobTests : IDisposable
    {
        readonly bool m_demo_auto_addressing = cTORRILOR.cDemoProperties.m_demo_gateway.AutoAddressingEnabled;

        static cGateway Gateway { get { return cTORRILOR.m_gateway; } }

        static cOutput Connect(eDeviceClass device_class, Action setup_demo = null)
        {
            DemoGateway.Init(DemoGateway.Folder());
            cTORRILOR.cDemoProperties.m_demo_gateway.Class = device_class;
            if (setup_demo != null)
            {
                setup_demo();
            }
            Assert.Single(DemoGateway.Connect("Demo"));

            Gateway.ConfigModeEnabled = true;
            Gateway.SelectOutput(0);

            DemoGateway.RunAccesses(false);
            ClearQueues();
            return Gateway.SelectedOutput;
        }

        static void ClearQueues()
        {
            cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.HIGH);
            cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.MID);
            cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
        }

        /// <summary>
        /// Takes the queued high-priority accesses (the commands) as "command-param-param..." hex.
        /// </summary>
        static string[] TakeSent()
        {
            string[] sent = DemoGateway.Queued("m_high_priority_access_queue").Select(a => BitConverter.ToString(a.GetExtendedConfigurationData())).ToArray();
            ClearQueues();
            return sent;
        }

        static string Hex(int value)
        {
            return value.ToString("X2");
        }

        static int[] Groups(cBallastSlot ballast)
        {
            return ballast.m_group_memberships.Select(g => g.Number).ToArray();
        }

        static int[] Members(cGroupSlot group)
        {
            return group.m_ballast_members.Select(b => b.Number).ToArray();
        }

        public void Dispose()
        {
            ClearQueues();
            Gateway.ConfigModeEnabled = false;
            cTORRILOR.cDemoProperties.m_demo_gateway.AutoAddressingEnabled = m_demo_auto_addressing;
            DemoGateway.RunAccesses(true);
        }

        [Fact]
        public void ExportWritesEachOutputsBallastsWithGroupsAndEachGroupsMembers()
        {
            // Demo memberships of groups 0-7 are fixed: group 0 holds ballasts 6 and 7, group 1
            // ballasts 5 and 6; ballast 6 is monitored, ballast 7 is not.
            Connect(eDeviceClass.GROUP_GATEWAY);
            string file = Path.Combine(DemoGateway.Folder(), "export", "Tool_Information.txt");

            Assert.True(Gateway.ExportGatewayInformations(file));

            string text = File.ReadAllText(file);
            Assert.Contains("Output 0 \"A\"\r\n", text);
            Assert.Contains("\r\nBallast 6 \"7\" is monitored\r\n        Group 0 \"G1\"\r\n        Group 1 \"G2\"\r\n\r\n", text);
            Assert.Contains("\r\nBallast 7 \"8\"\r\n        Group 0 \"G1\"\r\n\r\nBallast 8", text);
            Assert.Contains("\r\nGroup 0 \"G1\"\r\n        Ballast 6 \"7\"\r\n        Ballast 7 \"8\"\r\n\r\nGroup 1 \"G2\"\r\n        Ballast 5 \"6\"\r\n        Ballast 6 \"7\"\r\n", text);
        }

        [Fact]
        public void SelectingTheSecondOutputMakesItTheSelectedOneAndUnselectsAllOutputs()
        {
            Connect(eDeviceClass.GATEWAY);

            // cGUI.OutputSelection_Click for the second drop-down item.
            Gateway.SelectOutput(1);
            Gateway.UnselectAllOutputs(cApplicationHub.UnselectedBrightness, null);

            Assert.Same(Gateway.GetOutput(1), Gateway.SelectedOutput);
            Assert.Equal("B", Gateway.SelectedOutput.Name);
            // The GATEWAY class sets a central value for all outputs at once.
            Assert.Equal(new[] { "08-CB-00-00-" + Hex(cApplicationHub.UnselectedBrightness) }, TakeSent());
        }

        [Fact]
        public void DeviceTabDetectsBallastsStartsNewAddressingAndSendsTheDimmingMode()
        {
            cOutput output = Connect(eDeviceClass.EMERGENCY_LIGHT_GATEWAY, () => cTORRILOR.cDemoProperties.m_demo_gateway.AutoAddressingEnabled = false);
            // Demo: ballast 0 exists unmonitored, ballast 2 is monitored but missing.
            Assert.False(output.GetBallast(0).Monitored);
            Assert.True(output.GetBallast(2).Monitored);

            object token = new object();
            Assert.True(Gateway.DetectBallasts(token));

            Assert.True(cTORRILOR.AnyQueueItemOpen(token));
            Assert.Equal(new[] { "08-DA-00-00-01" }, TakeSent());
            Assert.All(output.m_ballast_list, b =>
            {
                Assert.Equal(b.Exist, b.Monitored);
                Assert.Equal(b.Exist && b.EmergencyCapable, b.ConverterMonitored);
            });
            Assert.True(output.GetBallast(0).Monitored);
            Assert.False(output.GetBallast(2).Monitored);

            Assert.True(Gateway.StartNewAddressing(null));
            Assert.Equal(new[] { "08-F1-00" }, TakeSent());

            // cApplicationHub.UpdateDimmingMode in DIMMING behaviour: selected 200, unselected 10,
            // speed 5, no blinking, restore (blink period) 1.
            Assert.True(Gateway.SetDimmingMode(200, 10, 5, false, 1, null));
            Assert.Equal(new[] { "0D-C8-0A-45" }, TakeSent());
        }

        [Fact]
        public void AddressesTabSelectsSwapsAndEditsMembershipsWithTheLastGroupAsFallback()
        {
            cOutput output = Connect(eDeviceClass.GROUP_GATEWAY);
            Assert.True(Gateway.AddToLastGroupModeEnabled);
            int last = Gateway.LastGroupNumber;
            int selected = cApplicationHub.SelectedBrightness;
            int unselected = cApplicationHub.UnselectedBrightness;

            // Click on ballast 5 (exists, lamp fine) on a force-unselect capable gateway.
            Assert.True(Gateway.SelectBallast(5, selected, unselected, true, null));
            Assert.Equal(5, output.SelectedBallast);
            Assert.Equal((byte)selected, output.GetBallast(5).Brightness);
            Assert.Equal(new[] { "09-AD-00-00-" + Hex(unselected) + "-85-00-05-" + Hex(selected) }, TakeSent());

            // Drag ballast 5 onto ballast 9: the ballasts swap, slots and memberships stay.
            cBallast moved = output.GetBallast(5).m_ballast;
            Assert.True(Gateway.Swap(5, 9, null));
            Assert.Same(moved, output.GetBallast(9).m_ballast);
            Assert.Equal(9, output.SelectedBallast);
            Assert.Equal(new[] { 1, 2 }, Groups(output.GetBallast(5)));
            Assert.Equal(new[] { "01-00-05-09" }, TakeSent());

            // Ballast 20 has no group, so it sits in the last group; a real group replaces it and
            // removing that group falls back to the last group again (model only, no command).
            Assert.Equal(new[] { last }, Groups(output.GetBallast(20)));
            Assert.True(Gateway.AddToGroup(20, 3, null));
            Assert.Equal(new[] { 3 }, Groups(output.GetBallast(20)));
            Assert.DoesNotContain(20, Members(output.GetGroup(last)));
            Assert.True(Gateway.RemoveFromGroup(20, 3, null));
            Assert.Equal(new[] { last }, Groups(output.GetBallast(20)));
            Assert.Contains(20, Members(output.GetGroup(last)));
            Assert.Equal(new[] { "0A-00-80-14-03", "0B-00-80-14-03" }, TakeSent());

            // Clear memberships of ballast 6, then clear group 7 (member: ballast 0, also in group 6).
            Assert.True(Gateway.ClearGroupMemberships(6, null));
            Assert.Equal(new[] { last }, Groups(output.GetBallast(6)));
            Assert.Equal(new[] { "0B-00-80-06-00", "0B-00-80-06-01" }, TakeSent());
            Assert.True(Gateway.ClearGroup(7, null));
            Assert.Empty(output.GetGroup(7).m_ballast_members);
            Assert.Equal(new[] { 6 }, Groups(output.GetBallast(0)));
            Assert.Equal(new[] { "0B-00-80-00-07" }, TakeSent());

            // Clear all: one remove per membership; every ballast ends in the last group alone.
            int memberships = output.m_ballast_list.Sum(b => b.m_group_memberships.Count);
            Assert.True(Gateway.ClearAllGroupMemberships(null));
            Assert.Equal(memberships, TakeSent().Count(s => s.StartsWith("0B-00-80-")));
            Assert.All(output.m_ballast_list, b => Assert.Equal(new[] { last }, Groups(b)));
        }

        [Fact]
        public void AddressesTabKeepsOneGroupPerBallastAndResetsBallastsGroupsAndAll()
        {
            cOutput output = Connect(eDeviceClass.EMERGENCY_LIGHT_GATEWAY, () => cTORRILOR.cDemoProperties.m_demo_gateway.AutoAddressingEnabled = false);
            Assert.False(Gateway.AddToMultipleGroupsCapable);
            Assert.False(Gateway.AddToLastGroupModeEnabled);

            // Ballast 6 is in groups 0 and 1; adding it to group 5 leaves it there alone.
            Assert.True(Gateway.AddToGroup(6, 5, null));
            Assert.Equal(new[] { 5 }, Groups(output.GetBallast(6)));
            Assert.DoesNotContain(6, Members(output.GetGroup(0)));
            Assert.Equal(new[] { "0A-00-80-06-05" }, TakeSent());

            // The tab always asks for a complete reset.
            Assert.True(Gateway.ResetBallast(4, true, null));
            Assert.Empty(output.GetBallast(4).m_group_memberships);
            Assert.False(output.GetBallast(4).Exist);
            Assert.Equal(new[] { "08-F0-00-04-01" }, TakeSent());

            Assert.True(Gateway.ResetGroup(6, true, null));
            Assert.Empty(output.GetGroup(6).m_ballast_members);
            Assert.False(output.GetBallast(0).Exist);
            Assert.Equal(new[] { "08-F0-00-00-01", "08-F0-00-01-01" }, TakeSent());

            Assert.True(Gateway.ResetAllBallasts(true, null));
            Assert.Equal(Enumerable.Range(0, 64).Select(i => "08-F0-00-" + Hex(i) + "-01"), TakeSent());
            Assert.All(output.m_ballast_list, b => Assert.False(b.Exist));
            Assert.All(output.m_group_list, g => Assert.Empty(g.m_ballast_members));
        }

        [Fact]
        public void GroupsTabSetsAndSwitchesGroupLevelsAndCyclesStaircaseAndAdditionalFunction()
        {
            // Demo group 3: level 200, members 3 and 4, staircase ACTIVE; group 1: SLAVE INACTIVE.
            cOutput output = Connect(eDeviceClass.EMERGENCY_LIGHT_GATEWAY);
            cGroupSlot group = output.GetGroup(3);
            Assert.Equal("200 (78 %)", group.BrightnessText);

            // Level cell edited from "200 (78 %)" to "100".
            int level = cApplicationHub.BrightnessChange(group.BrightnessText, "100");
            Assert.True(Gateway.SetKNXGroupLevel(group.Number, (byte)level, false, null));
            Assert.Equal("100 (39 %)", group.BrightnessText);
            Assert.Equal((byte)100, output.GetBallast(4).Brightness);
            Assert.Equal(new[] { "08-BE-00-03-64-00" }, TakeSent());

            // On/off button of a group that is on switches it off.
            Assert.True(Gateway.SetKNXGroupLevel(group.Number, 0, true, null));
            Assert.Equal((byte)0, group.Brightness);
            Assert.Equal(new[] { "08-BE-00-03-00-01" }, TakeSent());

            Assert.True(Gateway.CycleThroughTreppenlichtStatus(3, null));
            Assert.Equal(cGroupSlot.eTreppenlichtStatus.INACTIVE, group.TreppenlichtStatus);
            Assert.True(Gateway.CycleThroughTreppenlichtStatus(3, null));
            Assert.Equal(cGroupSlot.eTreppenlichtStatus.ACTIVE, group.TreppenlichtStatus);
            Assert.Equal(new[] { "08-B5-00-03-00", "08-B5-00-03-01" }, TakeSent());

            Assert.Equal(cGroupSlot.eZusatzfunktion.SLAVE, output.GetGroup(1).Zusatzfunktion);
            Assert.True(Gateway.CycleThroughZusatzfunktionStatus(1, null));
            Assert.Equal(cGroupSlot.eZusatzfunktionStatus.ACTIVE, output.GetGroup(1).ZusatzfunktionStatus);
            Assert.Equal(new[] { "08-B4-00-01-01" }, TakeSent());
        }

        [Fact]
        public void LightcontrolTabSetsRegulatorValuesCyclesSlaveOffsetAndStartsCalibration()
        {
            cOutput output = Connect(eDeviceClass.LIGHTCONTROL_GATEWAY, () =>
            {
                cTORRILOR.cDemoProperties.m_demo_gateway.NumRegler = 2;
                cTORRILOR.cDemoProperties.m_demo_gateway.NumSensors = 2;
            });
            Assert.True(Gateway.LightcontrolCapable);
            cRegler regler = output.GetGroup(1).Regler;
            Assert.Equal(1, regler.Number);

            Assert.True(Gateway.SetTargetValue(regler.Number, 120, null));
            Assert.Equal("120", regler.TargetValueText);
            Assert.True(Gateway.SetDayLightCompensationFactor(regler.Number, 40, null));
            Assert.Equal("40", regler.DaylightCompensationFactorText);
            Assert.Equal(new[] { "08-B9-00-01-78", "08-BC-00-01-28" }, TakeSent());

            // Slave offset combo: the chosen text's index in SlaveOffsetTextArray is the offset.
            int index = Array.IndexOf(regler.SlaveOffsetTextArray, "-40 %");
            Assert.True(Gateway.SetSlaveOffset(regler.Number, (cRegler.eSlaveOffsets)index, null));
            Assert.Equal("-40 %", regler.SlaveOffsetText);
            // Demo regulators report the slave offset INACTIVE, so the status button activates it.
            Assert.True(Gateway.CycleThroughSlaveOffsetStatus(regler.Number, null));
            Assert.Equal(cRegler.eStatus.ACTIVE, regler.SlaveOffsetStatus);
            Assert.Equal(new[] { "08-B8-00-01-03", "08-B6-00-01-01" }, TakeSent());

            Assert.True(Gateway.StartDaylightCalibration(regler.Number, null));
            Assert.True(regler.CalibrationActive);
            Assert.True(Gateway.StartArtificialLightCalibration(0, null));
            Assert.True(output.GetRegler(0).CalibrationActive);
            Assert.Equal(new[] { "08-BB-00-01-01", "08-BA-00-00-01" }, TakeSent());
        }

        [Fact]
        public void EmergencyTabSetsLevelStartsAndAbortsATestAndShowsTheResultText()
        {
            // Demo emergency level of ballast 1 is 50.
            cOutput output = Connect(eDeviceClass.EMERGENCY_LIGHT_GATEWAY);
            cBallastSlot ballast = output.GetBallast(1);
            Assert.Equal("50 (20 %)", ballast.m_ballast.EmergencyLevelText);

            int level = cApplicationHub.BrightnessChange(ballast.m_ballast.EmergencyLevelText, "100");
            Assert.True(Gateway.SetEmergencyLevel(ballast.Number, (byte)level, null));
            Assert.Equal("100 (39 %)", ballast.m_ballast.EmergencyLevelText);
            Assert.Equal(new[] { "08-E6-00-01-64" }, TakeSent());

            // Duration test (type 3) from the select dialog, then the stop button (type 0).
            Assert.True(Gateway.StartEmergencyTest(ballast.Number, 3, null));
            Assert.True(ballast.m_ballast.EmergencyTestActive);
            Assert.Equal(3, ballast.m_ballast.EmergencyTestType);
            Assert.True(Gateway.StartEmergencyTest(ballast.Number, 0, null));
            Assert.False(ballast.m_ballast.EmergencyTestActive);
            Assert.Equal(new[] { "08-E8-00-01-03", "08-E8-00-01-00" }, TakeSent());

            // The result dialog's update asks for the result and the test status of the ballast.
            Assert.True(Gateway.GetEmergencyTestResult(ballast.Number, null));
            List<Access> requests = DemoGateway.Queued("m_mid_priority_access_queue");
            Assert.Equal(new[] { "07-00-E0-01", "07-00-DF-01" }, requests.Select(a => BitConverter.ToString(a.GetExtendedConfigurationData())));
            Access result_request = requests[0];
            ClearQueues();

            // The gateway's answer to the result request, applied as the access thread applies it:
            // byte 3 holds the flags (0x04 duration test done, 0x10 battery read, 0x08 error), byte 5
            // the value (duration in 2-minute steps, or battery charge 0-255).
            Func<byte, byte, string> answer = (flags, value) =>
            {
                result_request.m_access_state = Access.eAccessState.FINISHED_OK;
                result_request.m_read_data = new byte[] { 0, 1, 0, flags, 0, value, 0, 0, 0 };
                Gateway.UpdateGateway(result_request);
                return cApplicationHub.cEmergencyTestResult.GetItem(ballast.m_ballast.EmergencyTestResults);
            };
            string duration = cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_12");
            string minutes = cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_13");
            string battery = cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_11");
            Assert.Equal(duration + " 180 " + minutes, answer(0x04, 90));
            Assert.Equal(duration + " >= 510 " + minutes, answer(0x04, 255));
            Assert.Equal(battery + " 50 %", answer(0x10, 128));
            Assert.Equal(cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10"), answer(0x18, 128));

            // The periodic poll asks for detection, converter failures and converter monitoring,
            // then for the ballasts four at a time.
            Assert.True(Gateway.RequestEmergencyLightUpdates(output.m_number, cTORRILOR.eAccessPriority.LOW, null));
            Assert.Equal(new[] { "07-00-DC", "07-00-E1", "07-00-E2", "07-00-DD-00" }, DemoGateway.Queued("m_low_priority_access_queue").Take(4).Select(a => BitConverter.ToString(a.GetExtendedConfigurationData())));
        }
    }
}
