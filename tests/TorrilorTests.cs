/*
 * Drives the static TORRILOR gateway model through its demo gateway. The tests cover connecting
 * and disconnecting, storing demo and interface settings, scanning the bus, and decoding access
 * replies. Reply builds a finished access as the access thread would and feeds it to
 * UpdateGateway, so decoding is tested without a bus. cTORRILOR and the demo settings are static
 * and outlive each test. For that reason, tests that change demo fields or connection settings put
 * them back in finally blocks, and most tests begin with Init or ConnectDemo.
 */
using System.IO;
using System.Reflection;
using System.Threading;
using TORRILOR;
using TORRILOR.Gateway;
using Xunit;
using Access = TORRILOR.cTORRILOR.cTORRILORAccess;
using Demo = TORRILOR.cTORRILOR.cDemoProperties;

namespace Tests
{
    /// <summary>
    /// Each test starts from a fresh demo setup or connection, since the model it checks is shared
    /// static state.
    /// </summary>
    public class TorrilorTests
    {
        // A read as the access thread hands it to the model when it has finished.
        private static bool Reply(Access.eCommand command, byte[] request, byte[] answer, Access.eAccessState state = Access.eAccessState.FINISHED_OK)
        {
            // The state and read data are set on the access after construction, the way a finished
            // access would carry them.
            Access access = new Access(command, request, 0, null);
            access.m_access_state = state;
            access.m_read_data = answer;
            // The result is true when the reply changed the model. An identical repeat reply
            // returns false.
            return cTORRILOR.m_gateway.UpdateGateway(access);
        }

        [Fact]
        public void ConnectToDemoGatewayAndDisconnect()
        {
            DemoGateway.ConnectDemo(cEIBDevice.eDeviceClass.GROUP_GATEWAY);
            Assert.True(cTORRILOR.m_gateway.Valid);
            // The GROUP_GATEWAY demo reports one output.
            Assert.Equal(1, cTORRILOR.m_gateway.NumOutputsSupported);
            Assert.True(cTORRILOR.DisconnectFromDevice());
            Assert.False(cTORRILOR.IsConnected());

            // Disconnecting while the connect thread still sleeps longer than the 2 s it is given
            // ends that thread.
            DemoGateway.Init(DemoGateway.Folder());
            // Each demo access sleeps this long, so the connect thread is still busy when the
            // disconnect comes.
            Demo.m_demo_access_thread_sleep = 5000;
            try
            {
                Assert.True(cTORRILOR.ConnectToDevice("Demo", null));
                // The private static thread is read by reflection so the test can wait on it
                // directly.
                Thread connect = (Thread)typeof(cTORRILOR).GetField("m_connect_to_device_thread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // This short pause lets the connect thread start before the disconnect.
                Thread.Sleep(100);
                cTORRILOR.DisconnectFromDevice();
                // A Join that times out would mean the disconnect left the connect thread running.
                Assert.True(connect.Join(1000), "the connect thread still runs");
                Assert.False(cTORRILOR.IsConnected());
            }
            finally
            {
                // The sleep goes back to 1 ms so later tests on the shared demo do not wait 5 s
                // per access.
                Demo.m_demo_access_thread_sleep = 1;
            }
        }

        [Fact]
        public void ConfigureDemoGateway()
        {
            // The flag is saved so the finally block can restore it for other tests.
            bool add_to_last_group = Demo.m_demo_add_to_last_group;
            try
            {
                // First use: the demo device left from another class is set up again as a
                // GROUP_GATEWAY with its features, although no demo.cfg exists yet.
                Demo.m_demo_gateway.Class = cEIBDevice.eDeviceClass.GATEWAY;
                string folder = DemoGateway.Folder();
                string demo_cfg = Path.Combine(folder, "demo.cfg");
                DemoGateway.Init(folder);
                Demo.LoadDemoParameters(demo_cfg);
                // A successful demo connect yields exactly one entry.
                Assert.Single(DemoGateway.Connect("Demo"));
                Assert.Equal(cEIBDevice.eDeviceClass.GROUP_GATEWAY, cTORRILOR.m_gateway.m_device.m_class);
                Assert.True(cTORRILOR.m_gateway.AddToLastGroupCapable);
                Assert.True(cTORRILOR.m_gateway.BallastConflictDetectionCapable);
                cTORRILOR.DisconnectFromDevice();

                // The dialog's OK stores the demo settings; the next connect loads them again.
                Demo.m_demo_gateway.Class = cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY;
                // Each value differs from what the earlier connect used, so the load below has to
                // bring it back from demo.cfg.
                Demo.m_demo_gateway.AccessDelayInMilliseconds = 3;
                Demo.m_demo_gateway.NumOutputs = 2;
                Demo.m_demo_gateway.NumBallasts = 32;
                Demo.m_demo_gateway.NumGroups = 8;
                Demo.m_demo_gateway.NumSensors = 12;
                Demo.m_demo_gateway.AddToLastGroupEnable = false;
                Demo.StoreDemoParameters(demo_cfg);

                // Init resets the demo. Setting the enable flag to true afterwards proves that the
                // stored false really comes from the file.
                DemoGateway.Init(folder);
                Demo.m_demo_gateway.AddToLastGroupEnable = true;
                Demo.LoadDemoParameters(demo_cfg);
                Assert.Equal(cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY, Demo.m_demo_gateway.Class);
                // The device name is checked after loading with the LIGHTCONTROL_GATEWAY class.
                Assert.Equal("DLR/Sx.xx Demo", Demo.m_demo_device.m_info_device_name);
                Assert.Equal(3, Demo.m_demo_gateway.AccessDelayInMilliseconds);
                Assert.Equal(2, Demo.m_demo_gateway.NumOutputs);
                Assert.Equal(32, Demo.m_demo_gateway.NumBallasts);
                Assert.Equal(8, Demo.m_demo_gateway.NumGroups);
                Assert.Equal(12, Demo.m_demo_gateway.NumSensors);
                Assert.False(Demo.m_demo_gateway.AddToLastGroupEnable);
            }
            finally
            {
                // Restoring here also covers the case where an assert above fails midway.
                Demo.m_demo_add_to_last_group = add_to_last_group;
                Demo.m_demo_access_thread_sleep = 1;
            }
        }

        [Fact]
        public void ScanKNXBusFindsTheDemoOnlyWhileItsProgramButtonIsPressed()
        {
            DemoGateway.Init(DemoGateway.Folder());
            try
            {
                // With the button released, the scan finds nothing and returns null, not an empty
                // array.
                Assert.Null(cTORRILOR.ScanEIBBus());
                Demo.m_demo_program_button_pressed = true;
                Assert.Equal(new[] { "Demo" }, cTORRILOR.ScanEIBBus());
            }
            finally
            {
                // Releasing the button keeps later tests from seeing the demo in scans.
                Demo.m_demo_program_button_pressed = false;
            }
        }

        [Fact]
        public void CommunicationSettingsAreStoredAndRestored()
        {
            // The current waits are captured so the finally block can restore them.
            int low = 0, medium = 0, high = 0;
            cTORRILOR.GetCurrentConnectionSetting(ref low, ref medium, ref high);
            try
            {
                string folder = DemoGateway.Folder();
                DemoGateway.Init(folder);
                // The demo folder provides exactly one interface.
                cConnectionSettingTORRILOR[] interfaces = cTORRILOR.GetKNXInterfaces();
                Assert.Single(interfaces);
                Assert.Equal("Sample KNX interface", interfaces[0].ToString());
                // Testing the sample interface reports failure.
                Assert.False(cTORRILOR.TestKNXInterface(interfaces[0]));

                // The three waits are passed and read back in the order low, medium, high.
                Assert.True(cTORRILOR.SetCurrentConnectionSetting(interfaces[0], 500, 20, 10));
                cTORRILOR.StoreSettings();

                // A new start: Init on the same file, with the waits back at their defaults.
                DemoGateway.Init(folder);
                // Clearing the interface and setting other waits means that only LoadSettings can
                // restore the stored values.
                cTORRILOR.SetCurrentConnectionSetting(null, 250, 0, 0);
                cTORRILOR.LoadSettings();
                int l = 0, m = 0, h = 0;
                cConnectionSettingTORRILOR restored = cTORRILOR.GetCurrentConnectionSetting(ref l, ref m, ref h);
                Assert.True(restored.Equals(interfaces[0]));
                Assert.Equal(new[] { 500, 20, 10 }, new[] { l, m, h });
            }
            finally
            {
                // Restoring the waits with a null interface keeps later tests connecting to the
                // demo rather than over this interface.
                cTORRILOR.SetCurrentConnectionSetting(null, low, medium, high);
            }
        }

        [Fact]
        public void ConnectOverAnInterfaceIsRefusedAndReportsTheFailureCode()
        {
            DemoGateway.Init(DemoGateway.Folder());
            try
            {
                cTORRILOR.SetCurrentConnectionSetting(cTORRILOR.GetKNXInterfaces()[0], null, null, null);
                // Connecting by address over the interface is refused. The result carries 100.0
                // and failure code 1, and the model is left disconnected.
                Assert.Equal(new object[] { 100.0, 1 }, DemoGateway.Connect("1.1.1"));
                Assert.False(cTORRILOR.IsConnected());
            }
            finally
            {
                cTORRILOR.SetCurrentConnectionSetting(null, null, null, null);
            }
        }

        [Fact]
        public void BallastBitmapRepliesSetTheBallasts()
        {
            DemoGateway.ConnectDemo(cEIBDevice.eDeviceClass.GROUP_GATEWAY);
            cOutput output = cTORRILOR.m_gateway.GetOutput(0);

            // Ballast i is bit 7 - i % 8 of byte i / 8 + 1.
            byte[] used = { 0, 0x80, 0x20, 0, 0, 0, 0, 0, 0x01 };
            // Worked through the layout: byte 1 0x80 is bit 7, so ballast 0. Byte 2 0x20 is bit 5,
            // so 1*8 + 2 = ballast 10. Byte 8 0x01 is bit 0, so ballast 63.
            Assert.True(Reply(Access.eCommand.REQUEST_USED_ADDRESSES, new byte[] { 0 }, used));
            // The same bitmap a second time changes nothing, so UpdateGateway returns false.
            Assert.False(Reply(Access.eCommand.REQUEST_USED_ADDRESSES, new byte[] { 0 }, used));
            // Bit 5 of byte 2 marks a lamp failure on ballast 10 only.
            Reply(Access.eCommand.REQUEST_LAMP_FAILURES, new byte[] { 0 }, new byte[] { 0, 0, 0x20, 0, 0, 0, 0, 0, 0 });
            // Bit 0 of byte 8 marks a monitor failure on ballast 63 only.
            Reply(Access.eCommand.REQUEST_SLAVE_FAILURES, new byte[] { 0 }, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0x01 });

            // All 64 ballasts are checked, so any stray bit set on another ballast would fail.
            for (int i = 0; i < 64; i++)
            {
                cBallastSlot ballast = output.GetBallast(i);
                Assert.Equal(i == 0 || i == 10 || i == 63, ballast.Exist);
                Assert.Equal(i == 10, ballast.LampFailure);
                Assert.Equal(i == 63, ballast.m_has_monitor_failure);
            }
        }

        [Fact]
        public void GroupRepliesTakeTheGroupFromTheHighNibble()
        {
            DemoGateway.ConnectDemo(cEIBDevice.eDeviceClass.GROUP_GATEWAY);
            cOutput output = cTORRILOR.m_gateway.GetOutput(0);

            // Slaves in group: 0x30 is output 0, group 3; ballasts 0 and 9 are its members.
            Reply(Access.eCommand.REQUEST_INFORMATION, new byte[] { 0, 0x87, 0, 3 }, new byte[] { 0x30, 0x80, 0x40, 0, 0, 0, 0, 0, 0 });
            // Member bits use the same layout as the used-address bitmap: 0x80 in byte 1 is
            // ballast 0, and 0x40 in byte 2 is 1*8 + 1 = ballast 9.
            Assert.Equal(new[] { 0, 9 }, output.GetGroup(3).m_ballast_members.ConvertAll(b => b.Number).ToArray());
            // Membership is recorded on the ballast as well as in the group's member list.
            Assert.True(output.GetBallast(9).IsGroupMember(3));

            // Group levels come in blocks of 8; 0x80 is the block from group 8.
            Reply(Access.eCommand.REQUEST_INFORMATION, new byte[] { 0, 0x8B, 0 }, new byte[] { 0x00, 1, 2, 3, 4, 5, 6, 7, 8 });
            Reply(Access.eCommand.REQUEST_INFORMATION, new byte[] { 0, 0x8B, 8 }, new byte[] { 0x80, 11, 12, 13, 14, 15, 16, 17, 18 });
            Assert.Equal((byte)1, output.GetGroup(0).m_brightness);
            Assert.Equal((byte)8, output.GetGroup(7).m_brightness);
            Assert.Equal((byte)11, output.GetGroup(8).m_brightness);
            Assert.Equal((byte)18, output.GetGroup(15).m_brightness);
        }

        [Fact]
        public void SensorBlockRepliesDoNotOverwriteEachOther()
        {
            // Sixteen sensors need two blocks of 8, so the second reply must fill sensors 8 to 15
            // without touching 0 to 7.
            DemoGateway.Init(DemoGateway.Folder());
            Demo.m_demo_gateway.Class = cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY;
            Demo.m_demo_gateway.NumSensors = 16;
            Assert.Single(DemoGateway.Connect("Demo"));
            cOutput output = cTORRILOR.m_gateway.GetOutput(0);
            Assert.Equal(16, output.NumSensorsSupported);

            Reply(Access.eCommand.REQUEST_INFORMATION, new byte[] { 0, 0x8F, 0 }, new byte[] { 0x00, 1, 2, 3, 4, 5, 6, 7, 8 });
            Reply(Access.eCommand.REQUEST_INFORMATION, new byte[] { 0, 0x8F, 8 }, new byte[] { 0x80, 11, 12, 13, 14, 15, 16, 17, 18 });
            for (int i = 0; i < 16; i++)
            {
                // For example, sensor 8 comes from the second block's first value, 11, which is 8
                // + 3.
                Assert.Equal((byte)(i < 8 ? i + 1 : i + 3), output.GetSensor(i).Value);
            }
        }

        [Fact]
        public void SecondFailedAccessMarksTheConnectionLostOnce()
        {
            DemoGateway.ConnectDemo(cEIBDevice.eDeviceClass.GROUP_GATEWAY);
            cGateway gateway = cTORRILOR.m_gateway;
            byte[] request = { 0 };

            // A single failed access does not yet count as a lost connection.
            Reply(Access.eCommand.REQUEST_USED_ADDRESSES, request, null, Access.eAccessState.FINISHED_FAILED);
            Assert.False(gateway.ConnectionLost);
            Assert.False(gateway.ConnectionLostTrigger);

            Reply(Access.eCommand.REQUEST_USED_ADDRESSES, request, null, Access.eAccessState.FINISHED_FAILED);
            // The second failure marks the connection lost and raises the trigger once.
            Assert.True(gateway.ConnectionLost);
            Assert.True(gateway.ConnectionLostTrigger);
            // Reading the trigger clears it.
            Assert.False(gateway.ConnectionLostTrigger);

            // Further failures keep the connection lost but do not raise the trigger again.
            Reply(Access.eCommand.REQUEST_USED_ADDRESSES, request, null, Access.eAccessState.FINISHED_FAILED);
            Assert.True(gateway.ConnectionLost);
            Assert.False(gateway.ConnectionLostTrigger);
        }
    }
}
