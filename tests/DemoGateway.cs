using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TORRILOR;
using Xunit;

// The libraries keep their state in static members, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts TORRILOR in a folder of its own and connects to the built-in demo gateway the way the
    /// connect tab does, waiting for the progress callback to report the end.
    /// </summary>
    internal static class DemoGateway
    {
        public static string Folder()
        {
            string folder = Path.Combine(ProgramFolder.Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void Init(string folder)
        {
            string error = "";
            cTORRILOR.LoadFalconAssembly(ref error);
            cTORRILOR.Init(Path.Combine(folder, "torrilor.cfg"), folder, null, null, null);
            cTORRILOR.cDemoProperties.m_demo_access_thread_sleep = 1;
        }

        /// <summary>
        /// Returns the last progress report: { 100.0 } on success, { 100.0, code } on failure.
        /// </summary>
        public static object[] Connect(string address)
        {
            object[] last = null;
            ManualResetEvent done = new ManualResetEvent(false);
            Assert.True(cTORRILOR.ConnectToDevice(address, o =>
            {
                if (o != null && o.Length > 0 && o[0] is double && (double)o[0] >= 100.0)
                {
                    last = o;
                    done.Set();
                }
            }));
            Assert.True(done.WaitOne(30000), "connect did not end");
            while (cTORRILOR.IsProgressActive())
            {
                Thread.Sleep(10);
            }
            return last;
        }

        /// <summary>
        /// Stops (false) or starts (true) the access thread. While it is stopped, every access a job
        /// queues stays in its queue, so its bytes can be read back with Queued.
        /// </summary>
        public static void RunAccesses(bool run)
        {
            string method = run ? "StartTORRILORAccessThread" : "StopTORRILORAccessThread";
            typeof(cTORRILOR).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// The queue has no reader in the program; its items are what the gateway would be sent.
        /// </summary>
        public static List<cTORRILOR.cTORRILORAccess> Queued(string queue)
        {
            return ((Queue<cTORRILOR.cTORRILORAccess>)typeof(cTORRILOR).GetField(queue, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).ToList();
        }

        public static void ConnectDemo(TORRILOR.Gateway.cEIBDevice.eDeviceClass device_class)
        {
            Init(Folder());
            cTORRILOR.cDemoProperties.m_demo_gateway.Class = device_class;
            object[] result = Connect("Demo");
            Assert.Single(result);
            Assert.True(cTORRILOR.IsConnected());
        }
    }
}
