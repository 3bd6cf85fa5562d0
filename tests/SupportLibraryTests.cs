/*
 * Exercises the support library helpers the configuration tool relies on: enum lookups by number
 * and by name, the key/value configuration store with its file round trip and typed reads, parsing
 * and rounding of typed brightness levels, and the asynchronous callback helper. The tests share
 * no state. Only the round-trip test touches the disk, and it uses a fresh file that its finally
 * block deletes.
 */
using System;
using System.IO;
using System.Threading;
using Config_Tool;
using SupportLibrary.AsyncCall;
using SupportLibrary.ConfigurationHandler;
using SupportLibrary.Delegates;
using SupportLibrary.Enum;
using SupportLibrary.Numbers;
using TORRILOR.Gateway;
using Xunit;
using Behaviour = Config_Tool.cApplicationHub.eBehaviour;

namespace Tests
{
    /// <summary>
    /// Each fact feeds literal inputs to one helper and asserts the result. Where a call reports
    /// failure, the test also checks the ref or out value it left behind.
    /// </summary>
    public class SupportLibraryTests
    {
        // cEnum: settings and gateway answers are turned into enums through these lookups.

        [Fact]
        public void EnumIntLookupAcceptsOnlyDefinedValues()
        {
            // The generic and the Type-based forms agree on defined values but differ on undefined
            // ones. The Type-based form returns null for 3 and -1.
            Assert.Equal(Behaviour.BLINKING, cEnum.GetEnum<Behaviour>(2));
            Assert.Equal(Behaviour.DIMMING, cEnum.GetEnum(typeof(Behaviour), 1));
            Assert.Null(cEnum.GetEnum(typeof(Behaviour), 3));
            Assert.Null(cEnum.GetEnum(typeof(Behaviour), -1));
            // The generic form cannot return null, so an undefined 3 comes back as
            // default(Behaviour), the zero value, which IsFromEnum(0) below shows is SWITCHING.
            Assert.Equal(default(Behaviour), cEnum.GetEnum<Behaviour>(3));

            Behaviour kept = Behaviour.DIMMING;
            // On failure the ref argument is left untouched, so a caller can preload a fallback
            // and keep it.
            Assert.False(cEnum.IsFromEnum(3, ref kept));
            Assert.Equal(Behaviour.DIMMING, kept);
            Assert.True(cEnum.IsFromEnum(0, ref kept));
            Assert.Equal(Behaviour.SWITCHING, kept);
        }

        [Fact]
        public void EnumNameLookupMatchesWholeNamesWithCaseAsAsked()
        {
            cEIBDevice.eDeviceClass device = cEIBDevice.eDeviceClass.GATEWAY;
            // With the flag set to true, the lowercase name still matches, so the flag turns on
            // case-insensitive matching. With false, "blinking" is rejected.
            Assert.True(cEnum.IsFromEnum("emergency_light_gateway", true, ref device));
            Assert.Equal(cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY, device);

            Assert.False(cEnum.IsFromEnum<Behaviour>("blinking", false));
            // A name lookup does not accept digits, even though 2 is the BLINKING value.
            Assert.Null(cEnum.GetEnum(typeof(Behaviour), "2", true));
            Assert.Equal(Behaviour.BLINKING, cEnum.GetEnum<Behaviour>("blinking", true));

            Behaviour kept = Behaviour.DIMMING;
            // A partial name, leading blanks, a comma-separated list and an empty string are all
            // refused, and none of them changes the kept value.
            foreach (string text in new[] { "2", "BLINK", " BLINKING", "DIMMING, BLINKING", "" })
            {
                Assert.False(cEnum.IsFromEnum(text, true, ref kept), text);
            }
            Assert.Equal(Behaviour.DIMMING, kept);
        }

        // cConfigurationHandler: tool.cfg, torrilor.cfg and the language files.

        [Fact]
        public void ConfigurationStoreAndLoadRoundTripTrimsAndSkipsBadLines()
        {
            // A random name keeps parallel or leftover runs from sharing a file.
            string file = Path.Combine(ProgramFolder.Root, Guid.NewGuid().ToString("N") + ".cfg");
            try
            {
                cConfigurationHandler written = new cConfigurationHandler(file);
                // Both key and value are trimmed on insert, so a lookup without the blanks finds
                // "1.1.20".
                written.ModifyAddConfig("  last physical address ", "  1.1.20  ");
                written.ModifyAddConfig("formula", "a=b=c");
                written.ModifyAddConfig("text", "line one\r\nline two");
                written.ModifyAddConfig("folder", @"C:\new\rom\\n");
                written.ModifyAddConfig("empty", "");
                // Adding an existing key overwrites it, so "formula" ends up as "x=1" and stays a
                // single entry.
                written.ModifyAddConfig("formula", "x=1");
                string value = null;
                Assert.True(written.GetConfig("last physical address", ref value));
                Assert.Equal("1.1.20", value);
                Assert.True(written.Store());
                // Five distinct keys give exactly five lines. The CRLF inside "text" therefore
                // must not split its entry across lines.
                Assert.Equal(5, File.ReadAllLines(file).Length);
                // These two lines have no key before the separator or no separator at all, so the
                // loader has to skip them.
                File.AppendAllText(file, "no separator\r\n = orphan value\r\n");

                cConfigurationHandler read = new cConfigurationHandler(file);
                // This entry exists only in memory. The assert for "stale" below shows that Load
                // replaces, not merges.
                read.ModifyAddConfig("stale", "gone after load");
                Assert.True(read.Load());
                Assert.True(read.GetConfig("last physical address", ref value));
                Assert.Equal("1.1.20", value);
                // The lookup key is trimmed, but matching is case-sensitive, so "Formula" fails.
                Assert.True(read.GetConfig(" formula ", ref value));
                Assert.Equal("x=1", value);
                Assert.True(read.GetConfig("text", ref value));
                Assert.Equal("line one\r\nline two", value);
                Assert.True(read.GetConfig("folder", ref value));
                Assert.Equal(@"C:\new\rom\\n", value);
                Assert.True(read.GetConfig("empty", ref value));
                Assert.Equal("", value);
                Assert.False(read.GetConfig("Formula", ref value));
                Assert.False(read.GetConfig("stale", ref value));
                Assert.False(read.GetConfig("no separator", ref value));
                Assert.False(read.GetConfig("", ref value));

                // Loading a file that does not exist reports false.
                Assert.False(new cConfigurationHandler(file + ".missing").Load());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ConfigurationIntReadHonoursBoundsAndRejectsNonNumbers()
        {
            // Store and Load are never called, so the file name is never opened.
            cConfigurationHandler config = new cConfigurationHandler("unused.cfg");
            config.ModifyAddConfig("speed", " 15 ");
            config.ModifyAddConfig("too fast", "16");
            config.ModifyAddConfig("negative", "-1");
            config.ModifyAddConfig("word", "fast");
            config.ModifyAddConfig("fraction", "1.5");

            int value = -7;
            // Both bounds are inclusive, so 15 passes with a maximum of 15. A null bound means no
            // limit on that side.
            Assert.True(config.GetConfig("speed", ref value, 0, 15));
            Assert.Equal(15, value);
            Assert.False(config.GetConfig("too fast", ref value, 0, 15));
            Assert.True(config.GetConfig("too fast", ref value, 0, null));
            Assert.False(config.GetConfig("negative", ref value, 0, null));
            Assert.True(config.GetConfig("negative", ref value, null, 0));
            Assert.True(config.GetConfig("negative", ref value));

            // Every failing read below must leave the preset -7 in place. "1.5" is refused, so
            // only whole numbers parse.
            value = -7;
            Assert.False(config.GetConfig("word", ref value, null, null));
            Assert.False(config.GetConfig("fraction", ref value));
            Assert.False(config.GetConfig("missing", ref value));
            Assert.Equal(-7, value);
        }

        [Fact]
        public void ConfigurationBoolReadAcceptsOnlyTrueAndFalse()
        {
            cConfigurationHandler config = new cConfigurationHandler("unused.cfg");
            // Case does not matter for true and false. Other spellings, digits and the empty
            // string are refused.
            string[] accepted = { "True", "false", "TRUE" };
            string[] rejected = { "1", "yes", "" };
            foreach (string text in accepted)
            {
                config.ModifyAddConfig(text, text);
                // Starting from the opposite value proves that a successful read really writes the
                // result.
                bool value = !bool.Parse(text);
                Assert.True(config.GetConfig(text, ref value), text);
                Assert.Equal(bool.Parse(text), value);
            }
            foreach (string text in rejected)
            {
                config.ModifyAddConfig("flag " + text, text);
                // Starting from true proves that a refused read leaves the value unchanged.
                bool value = true;
                Assert.False(config.GetConfig("flag " + text, ref value), text);
                Assert.True(value);
            }
        }

        // cNumbers, as used for the brightness levels typed in the device tab.

        [Fact]
        public void TypedLevelsAreReadAsKnxValueOrPercentage()
        {
            // text -> expected percent, expected KNX value (0-255)
            object[][] cases =
            {
                new object[] { "128", null, 128 },
                new object[] { "25 %", 25, null },
                new object[] { "128 (50 %)", 50, 128 },
                new object[] { "300", null, 255 },
                new object[] { "150%", 100, null },
                new object[] { "dim", null, null },
            };
            // A bare number is read as a KNX value clipped to 255, "n %" as a percentage clipped
            // to 100, and "knx (p %)" gives both. Text that cannot be parsed gives null for both.
            // For example, "300" yields knx 255 with percent null.
            foreach (object[] c in cases)
            {
                // Starting both at -1 proves that each ref is written, including when the result
                // is null.
                int? percent = -1, knx = -1;
                cApplicationHub.ExtractValues((string)c[0], ref percent, ref knx);
                // object.Equals is used because the expected values are boxed ints or null. A
                // boxed int? holding 128 equals a boxed 128, and two nulls compare equal.
                Assert.True(Equals(c[1], percent) && Equals(c[2], knx), c[0] + " gave " + percent + " / " + knx);
            }
        }

        [Fact]
        public void RoundingIsAwayFromZeroAndKeepsSmallLevelsVisible()
        {
            // Midpoints round away from zero: 2.5 gives 3 and -2.5 gives -3.
            Assert.Equal(3, cNumbers.Round(2.5));
            Assert.Equal(-3, cNumbers.Round(-2.5));
            Assert.Equal(77, cNumbers.Round(76.5));
            // 100/255 is about 0.39, which plain rounding makes 0. Zero protection lifts any
            // nonzero input to at least 1 in size, keeping its sign, so a small level stays
            // visible. An exact 0 stays 0.
            Assert.Equal(1, cNumbers.RoundWithZeroProtection(100.0 / 255.0));
            Assert.Equal(-1, cNumbers.RoundWithZeroProtection(-0.4));
            Assert.Equal(0, cNumbers.RoundWithZeroProtection(0));
            // The arguments are value, maximum, minimum. Int and double overloads behave alike.
            Assert.Equal(255, cNumbers.Clip(300, 255, 0));
            Assert.Equal(0, cNumbers.Clip(-5.0, 255.0, 0.0));
        }

        // cAsyncCall: TORRILOR reports connection progress as BeginInvoke(callback, percent, text).

        [Fact]
        public void BeginInvokePacksLooseArgumentsAndEndInvokeWaits()
        {
            // The callback writes this from another thread. The 50 ms sleep makes the later assert
            // depend on EndInvoke actually waiting.
            object[] received = null;
            dVoidMethodObjectArray callback = o =>
            {
                Thread.Sleep(50);
                received = o;
            };

            // Loose arguments after the callback are packed into one object array in their given
            // order.
            cAsyncCall call = cAsyncCall.BeginInvoke(callback, 5.0, "Try open connection");
            // For a void callback, EndInvoke returns null after the call completes.
            Assert.Null(cAsyncCall.EndInvoke(call));
            Assert.Equal(new object[] { 5.0, "Try open connection" }, received);

            // A single object[] argument is handed over as the same instance and is not wrapped
            // again.
            object[] progress = { 100.0 };
            cAsyncCall.EndInvoke(cAsyncCall.BeginInvoke(callback, progress));
            Assert.Same(progress, received);
        }
    }
}
