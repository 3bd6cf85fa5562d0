/*
 * Tests cApplicationHub's settings, password, language and dimming-mode handling against real
 * files in a temporary program folder. A module initializer moves cFile.PROGRAM_PATH before any
 * test can touch cApplicationHub, so every path the hub derives from it lies under
 * ProgramFolder.Root. Each test rebuilds state with Start or LoadSettings, which rewrite the tool
 * config from preset lines and rerun the hub's loading steps. Stored reads values back through a
 * new handler, so assertions check what reached disk and not only memory. The dimming test
 * connects the demo gateway and stops its access thread, so the commands it queues can be read
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Config_Tool;
using SupportLibrary.ConfigurationHandler;
using SupportLibrary.File;
using SupportLibrary.LanguageHandler;
using TORRILOR;
using TORRILOR.Gateway;
using Xunit;
using Access = TORRILOR.cTORRILOR.cTORRILORAccess;

namespace System.Runtime.CompilerServices
{
    // Not in net48; the C# compiler only needs the name to emit a module initializer.
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
    /// <summary>
    /// cApplicationHub keeps its files beside the exe (cFile.PROGRAM_PATH), which under dotnet test is
    /// the SDK's TestHostNetFramework folder, and fixes its paths when the type is first used. Before
    /// any test can touch it, the program folder is moved to a fresh temp folder, deleted at the end.
    /// </summary>
    internal static class ProgramFolder
    {
        /// <summary>
        /// Set once by Redirect; Folders checks that CONFIG_PATH starts with it, which fails if the
        /// hub fixed its paths before the redirect.
        /// </summary>
        internal static string Root;

        /// <summary>
        /// A module initializer runs before any other code of this assembly, so the redirect
        /// happens before any test can start cApplicationHub's static setup.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Redirect()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each run gets a folder of its
            // own.
            Root = Path.Combine(Path.GetTempPath(), "configtool-hub-" + Guid.NewGuid().ToString("N"));
            cFile.PROGRAM_PATH = Path.Combine(Root, "ConfigTool");
            Directory.CreateDirectory(cFile.PROGRAM_PATH);
            // Every exception is swallowed because this runs while the domain unloads or the
            // process exits; a folder still in use is left behind, and the second handler's call
            // finds nothing and throws into the empty catch.
            EventHandler remove = (s, e) => { try { Directory.Delete(Root, true); } catch { } };
            AppDomain.CurrentDomain.DomainUnload += remove;
            AppDomain.CurrentDomain.ProcessExit += remove;
        }
    }

    public class ApplicationHubTests
    {
        // The program joins its paths with "\\"; the tests use the same strings, so files land where
        // the program puts them (with or without MONO_IOMAP).
        private static string ToolCfg { get { return cApplicationHub.m_config_handler.m_file_name; } }

        /// <summary>cGUI.InitTool's order, from an empty config file; preset lines go in first.</summary>
        private static void Start(params string[] preset)
        {
            // LoadLanguages gets the stored language name and returns the one it settled on, which
            // is written back so SelectedLanguage matches what was loaded.
            LoadSettings(preset);
            cApplicationHub.LoadDefaultLanguage();
            cApplicationHub.SelectedLanguage = cLanguageHandler.LoadLanguages(cApplicationHub.LANGUAGE_PATH, cApplicationHub.SelectedLanguage);
        }

        private static void LoadSettings(params string[] preset)
        {
            Folders();
            // WriteAllLines replaces the whole file, so each call starts from the preset lines
            // alone; with no preset the file is empty and every setting takes its default.
            File.WriteAllLines(ToolCfg, preset);
            cApplicationHub.LoadSettings();
        }

        private static void Folders()
        {
            // Guards against writing into the test host's folder if the paths were fixed before
            // the redirect.
            Assert.StartsWith(ProgramFolder.Root, cApplicationHub.CONFIG_PATH);
            Directory.CreateDirectory(cApplicationHub.CONFIG_PATH);
            Directory.CreateDirectory(cApplicationHub.LANGUAGE_PATH);
        }

        private static cConfigurationHandler OnDisk(string file)
        {
            // A fresh handler reads the file again, so a value found here really reached disk.
            cConfigurationHandler handler = new cConfigurationHandler(file);
            Assert.True(handler.Load(), file + " not readable");
            return handler;
        }

        private static string Stored(string item)
        {
            string value = null;
            // GetConfig returns false for an absent item; the assertion turns that into a failure
            // naming the item.
            Assert.True(OnDisk(ToolCfg).GetConfig(item, ref value), item + " not in tool.cfg");
            return value;
        }

        [Fact]
        public void StartKeepsValidSettingsAndWritesDefaultsForMissingOrInvalidOnes()
        {
            // One value that is kept (brightness 200), two numbers that are replaced (16 and 500)
            // and a text that is not a boolean ("maybe"); the asserts below show which default
            // takes each rejected value's place.
            LoadSettings(cApplicationHub.SELECTED_BRIGHTNESS_ITEM + "=200",
                  cApplicationHub.DIMMING_SPEED_ITEM + "=16",
                  cApplicationHub.UPDATE_STATUS_INTERVAL + "=500",
                  cApplicationHub.AUTO_SIZE_FITTING_ITEM + "=maybe");

            Assert.Equal("200", Stored(cApplicationHub.SELECTED_BRIGHTNESS_ITEM));
            Assert.Equal("3", Stored(cApplicationHub.DIMMING_SPEED_ITEM));
            Assert.Equal("1000", Stored(cApplicationHub.UPDATE_STATUS_INTERVAL));
            Assert.Equal("False", Stored(cApplicationHub.AUTO_SIZE_FITTING_ITEM));
            // Items with no preset line are written with their defaults.
            Assert.Equal("1", Stored(cApplicationHub.NOT_SELECTED_BRIGHTNESS_ITEM));
            Assert.Equal("SWITCHING", Stored(cApplicationHub.SELECTION_BEHAVIOUR_ITEM));
            Assert.Equal("True", Stored(cApplicationHub.SHOW_ERRORS_IN_CONFIG_MODE_ITEM));
            Assert.NotEqual("", Stored(cApplicationHub.PASSWORD_HASH_ITEM));
            // Stored asserts presence, so this fails for any default setting missing from the
            // file.
            foreach (cApplicationHub.cValue item in cApplicationHub.m_default_settings)
            {
                Stored(item.m_name);
            }
            // The kept value reaches the in-memory property too, not only the file.
            Assert.Equal(200, cApplicationHub.SelectedBrightness);
        }

        [Fact]
        public void ChangedPasswordIsStoredAndOnlyItMatches()
        {
            Start();
            // An MD5 hash as stored before salted hashes were used.
            cApplicationHub.PasswordHash = cApplicationHub.GetMD5Hash("Lamp-41");
            string before = cApplicationHub.PasswordHash;
            // The old hash must not accept the new password before the change.
            Assert.False(cApplicationHub.ComparePassword("Lamp-42", before));

            // The change password dialog, filled in and confirmed; it stores a salted hash.
            Config_Tool.Dialogs.cChangePasswordDialog dialog = new Config_Tool.Dialogs.cChangePasswordDialog();
            // Shown fires inside ShowDialog's modal loop, so the fields are filled and OK is
            // clicked from within it; without this ShowDialog would wait for a user. Find searches
            // nested containers, and [0] throws if a control name is missing.
            dialog.Shown += (s, e) =>
            {
                dialog.Controls.Find("OldPasswordText", true)[0].Text = "Lamp-41";
                dialog.Controls.Find("NewPasswordText", true)[0].Text = "Lamp-42";
                dialog.Controls.Find("NewPasswordRepeatText", true)[0].Text = "Lamp-42";
                ((Button)dialog.Controls.Find("OKButton", true)[0]).PerformClick();
            };
            // OK here means the dialog accepted the old password against the MD5 hash set above.
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            // Reloads so the in-memory PasswordHash comes from the file the dialog wrote.
            cApplicationHub.LoadSettings();

            string hash = Stored(cApplicationHub.PASSWORD_HASH_ITEM);
            Assert.NotEqual(before, hash);
            Assert.NotEqual(cApplicationHub.GetMD5Hash("Lamp-42"), hash);
            // Hashing the same password again gives a different string, so stored hashes can only
            // be checked with ComparePassword, never by string equality.
            Assert.NotEqual(hash, cApplicationHub.GetPasswordHash("Lamp-42"));
            Assert.Equal(hash, cApplicationHub.PasswordHash);
            Assert.True(cApplicationHub.ComparePassword("Lamp-42", hash));
            // Wrong case, a prefix, empty and null are all refused, and null must not throw.
            Assert.False(cApplicationHub.ComparePassword("lamp-42", hash));
            Assert.False(cApplicationHub.ComparePassword("Lamp-4", hash));
            Assert.False(cApplicationHub.ComparePassword("", hash));
            Assert.False(cApplicationHub.ComparePassword(null, hash));
        }

        [Fact]
        public void StoredLanguageIsSelectedAndMissingTextsFallBackToDefault()
        {
            // Only the folders: the language files have to exist before Start loads languages.
            Folders();
            string[] names = { "Deutsch", "Français" };
            // The file name is the first two letters of the language name, so "Deutsch" gives
            // "De.lng" and "Français" gives "Fr.lng".
            string[] files = names.Select(n => Path.Combine(cApplicationHub.LANGUAGE_PATH, n.Substring(0, 2) + ".lng")).ToArray();
            try
            {
                for (int i = 0; i < names.Length; i++)
                {
                    cConfigurationHandler lng = new cConfigurationHandler(files[i]);
                    lng.ModifyAddConfig("language_name", names[i]);
                    lng.ModifyAddConfig("help_file", "help_" + i + ".pdf");
                    // The value holds a line break and a non-ASCII letter, so the assertions check
                    // that both survive the round trip through the file.
                    lng.ModifyAddConfig("DEVICE_TXT_0", names[i] + ": Gerät\r\nAppareil");
                    Assert.True(lng.Store());
                }

                // Whichever order the files are listed in, the stored language is the one chosen.
                foreach (string name in names)
                {
                    // Start with this preset line makes the language the stored choice.
                    Start(cApplicationHub.SELECTED_LANGUAGE_ITEM + "=" + name);
                    Assert.Equal(name, Stored(cApplicationHub.SELECTED_LANGUAGE_ITEM));
                    Assert.Equal(name, cLanguageHandler.GetCurrentLanguage());
                    Assert.Equal(name + ": Gerät\r\nAppareil", cLanguageHandler.GetLanguageItem("DEVICE_TXT_0"));
                }
                // Assert.Subset only requires both names to be in the list; it may hold more, such
                // as the default language.
                Assert.Subset(new HashSet<string>(cLanguageHandler.GetLanguageList()), new HashSet<string>(names));
                // Help files are looked up by language name; "Deutsch" was written with index 0.
                Assert.Equal("help_0.pdf", cLanguageHandler.GetHelpFile("Deutsch"));

                // A plain grid's column header is translated too, and the column keeps its name.
                DataGridView grid = new DataGridView();
                // Tag holds the text key that ReplaceRecursive translates from, while Name stays
                // the column's identifier.
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "device", Tag = "DEVICE_TXT_0" });
                cLanguageHandler.ReplaceRecursive(grid);
                Assert.Equal("device", grid.Columns[0].Name);
                // The current language is the last one the loop started, "Français".
                Assert.Equal(names[names.Length - 1] + ": Gerät\r\nAppareil", grid.Columns[0].HeaderText);
                // GUI_TXT_2 is in neither test file, so its text comes from the default language.
                Assert.Equal("Communication", cLanguageHandler.GetLanguageItem("GUI_TXT_2"));
                // An unknown key gives an empty string, not the key itself.
                Assert.Equal("", cLanguageHandler.GetLanguageItem("NO_SUCH_TXT"));
            }
            finally
            {
                // File.Delete does not throw for a missing file; reloading the default language
                // keeps later tests from seeing the test languages.
                Array.ForEach(files, File.Delete);
                cLanguageHandler.LoadLanguages(cApplicationHub.LANGUAGE_PATH, cLanguageHandler.DEFAULT_LANGUAGE);
            }
        }

        [Fact]
        public void LoadDefaultLanguageWritesDefaultLng()
        {
            Start();
            // Built with "\\" as the program builds it, so the delete hits the file the program
            // wrote.
            string file = cApplicationHub.LANGUAGE_PATH + "\\" + cLanguageHandler.DEFAULT_LANGUAGE_FILE;
            File.Delete(file);

            cApplicationHub.LoadDefaultLanguage();

            // Reads the rewritten file directly, so the check does not depend on what the handler
            // already holds in memory.
            cLanguageHandler.cLanguage written = cLanguageHandler.cLanguage.LoadLanguageFromFile(file);
            Assert.NotNull(written);
            Assert.Equal(cLanguageHandler.DEFAULT_LANGUAGE, written.m_language_name);
            string text = null;
            Assert.True(written.m_config_handler.GetConfig("CON_TXT_5", ref text));
            // The text on disk must equal the one the handler serves for the same key.
            Assert.Equal(cLanguageHandler.GetLanguageItem("CON_TXT_5"), text);
        }

        [Fact]
        public void DeviceTabEntriesAreStoredInTheSettings()
        {
            Start();
            // The device tab's setters: typed brightness text, then the picked list entries. Each
            // must reach tool.cfg by itself, so the settings are read back after every entry.
            Tuple<Action, string, string>[] entries =
            {
                Tuple.Create<Action, string, string>(() => cApplicationHub.SelectedBrightness = cApplicationHub.BrightnessChange(cApplicationHub.SelectedBrightnessText, "255 (50 %)"), cApplicationHub.SELECTED_BRIGHTNESS_ITEM, "128"),
                Tuple.Create<Action, string, string>(() => cApplicationHub.UnselectedBrightness = cApplicationHub.BrightnessChange(cApplicationHub.UnselectedBrightnessText, "30 %"), cApplicationHub.NOT_SELECTED_BRIGHTNESS_ITEM, "77"),
                Tuple.Create<Action, string, string>(() => cApplicationHub.Behaviour = cApplicationHub.cBehaviourConverter.GetItem(cApplicationHub.cBehaviourConverter.GetItem(cApplicationHub.eBehaviour.DIMMING)), cApplicationHub.SELECTION_BEHAVIOUR_ITEM, "DIMMING"),
                Tuple.Create<Action, string, string>(() => cApplicationHub.DimmingSpeed = cApplicationHub.cDimmingSpeedConverter.GetItem("5.7 s"), cApplicationHub.DIMMING_SPEED_ITEM, "7"),
            };
            // Where the typed text has a percentage, the stored value follows from it: 50 % of 255
            // is 127.5, stored as 128, and 30 % is 76.5, stored as 77.
            foreach (Tuple<Action, string, string> entry in entries)
            {
                entry.Item1();
                cApplicationHub.LoadSettings();
                Assert.Equal(entry.Item3, Stored(entry.Item2));
            }
            // The text is rebuilt from the stored level and its percentage.
            Assert.Equal("128 (50 %)", cApplicationHub.SelectedBrightnessText);
            Assert.Equal(cApplicationHub.eBehaviour.DIMMING, cApplicationHub.Behaviour);
        }

        [Fact]
        public void UpdateDimmingModeQueuesLevelsAndSpeedOnlyWhenDimming()
        {
            Start();
            // The text of the warning UpdateDimmingMode shows for blinking in configuration mode.
            Assert.NotEqual("", cLanguageHandler.GetLanguageItem("DEVICE_TXT_7"));
            // A lookup that falls back to the key itself would pass the check above, so this one
            // makes sure a real text is loaded.
            Assert.NotEqual("DEVICE_TXT_7", cLanguageHandler.GetLanguageItem("DEVICE_TXT_7"));

            string folder = Path.Combine(ProgramFolder.Root, "gateway");
            Directory.CreateDirectory(folder);
            DemoGateway.Init(folder);
            // The device class is set before connecting, because connecting reads it.
            cTORRILOR.cDemoProperties.m_demo_gateway.Class = cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY;
            // A single element is the success report { 100.0 }.
            Assert.Single(DemoGateway.Connect("Demo"));
            try
            {
                cTORRILOR.m_gateway.ConfigModeEnabled = true;
                // Stops the access thread so the accesses queued below stay in the queue.
                DemoGateway.RunAccesses(false);
                // Removes whatever the connect left queued, so only UpdateDimmingMode's accesses
                // are counted.
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.HIGH);

                // Distinct values so each can be found in the queued bytes.
                cApplicationHub.SelectedBrightness = 200;
                cApplicationHub.UnselectedBrightness = 10;
                cApplicationHub.DimmingSpeed = 7;
                cApplicationHub.Behaviour = cApplicationHub.eBehaviour.DIMMING;
                cApplicationHub.UpdateDimmingMode();
                cApplicationHub.Behaviour = cApplicationHub.eBehaviour.SWITCHING;
                cApplicationHub.UpdateDimmingMode();

                // One SET_DIMMING_MODE access per UpdateDimmingMode call, in call order.
                Assert.Equal(2, cTORRILOR.GetQueueInformation(null).m_num_high_queue_items);
                List<Access> queued = DemoGateway.Queued("m_high_priority_access_queue");
                Assert.All(queued, a => Assert.Equal(Access.eCommand.SET_DIMMING_MODE, a.m_command));
                // select level, unselect level, restore period 1 in bits 6-7 | blink 16 | speed.
                Assert.Equal(new byte[] { 200, 10, 0x40 | 7 }, queued[0].m_parameters);
                // In SWITCHING the levels go out unchanged and the bits that held speed 7 are
                // zero.
                Assert.Equal(new byte[] { 200, 10, 0x40 }, queued[1].m_parameters);
            }
            finally
            {
                // The queue is emptied before the thread restarts, so the leftover accesses are
                // never sent; config mode off and disconnecting leave later tests unconnected.
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.HIGH);
                DemoGateway.RunAccesses(true);
                cTORRILOR.m_gateway.ConfigModeEnabled = false;
                cTORRILOR.DisconnectFromDevice();
            }
        }
    }
}
