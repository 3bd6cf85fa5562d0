/*
 * Holds the tool's shared static state: the tool.cfg settings handler with its table of defaults,
 * password hashing and checking, the built-in default language texts, shared colours and bitmaps,
 * a GUI block counter tied to the wait cursor, and helpers and type converters for PropertyGrid.
 * LoadSettings loads the file and adds any default item whose GetConfig call fails, reading int
 * items with the table's bounds. After that, each typed property reads its key through
 * m_config_handler, and each setter writes the key and then stores the whole file. Text shown to
 * the user goes through cLanguageHandler.GetLanguageItem with the keys that LoadDefaultLanguage
 * writes to default.lng, so the converters and cDisplayNameAttribute follow the current language.
 * UpdateDimmingMode combines the brightness, behaviour and dimming speed settings into one
 * SetDimmingMode call on the TORRILOR gateway.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;

using SupportLibrary.Delegates;
using SupportLibrary.File;
using TORRILOR.Gateway;
using SupportLibrary.ConfigurationHandler;
using SupportLibrary.LanguageHandler;
using Config_Tool.Dialogs;
using SupportLibrary.Enum;
using SupportLibrary.Numbers;



namespace Config_Tool
{
    /// <summary>
    /// Every member is static, so the config handler, block counter, warning flag and bitmaps are
    /// shared by every form in the process. Static field initializers run in textual order.
    /// CONFIG_PATH is declared before m_config_handler, which builds its file name from it; moving
    /// the handler above the path would build that name from a null path.
    /// </summary>
    public static class cApplicationHub
    {
        // paths
        public static readonly string CONFIG_PATH = cFile.PROGRAM_PATH + "\\config";
        /// <summary>
        /// Every folder path hangs off cFile.PROGRAM_PATH with a backslash separator and is fixed
        /// once, when the type is initialized.
        /// </summary>
        public static readonly string HELP_PATH = cFile.PROGRAM_PATH + "\\help";
        public static readonly string DEVICE_PATH = cFile.PROGRAM_PATH + "\\device";
        public static readonly string LANGUAGE_PATH = cFile.PROGRAM_PATH + "\\language";
        public static readonly string EXPORT_PATH = cFile.PROGRAM_PATH + "\\export";
        public static readonly string EXPORT_FILE_EXTENSION = ".txt";
        /// <summary>
        /// EXPORT_FILE is static readonly, not const, so it depends on EXPORT_FILE_EXTENSION being
        /// declared above it; in this order it becomes Tool_Information.txt.
        /// </summary>
        public static readonly string EXPORT_FILE = "Tool_Information" + EXPORT_FILE_EXTENSION;

        // default password
        private const string DEFAULT_PASSWORD = "<default-password>";
        private const string assembly_name = "Config_Tool";

        // config handler
        public static cConfigurationHandler m_config_handler = new cConfigurationHandler(CONFIG_PATH + "\\tool.cfg");

        // possible configuration items
        public const string PASSWORD_HASH_ITEM = "password hash";
        /// <summary>
        /// Item keys are the literal names written to tool.cfg, and each one has a row in
        /// m_default_settings and a property below. If a key string is changed, LoadSettings looks
        /// up the new name, and when GetConfig fails for it, the default is added under that name.
        /// </summary>
        public const string SELECTED_LANGUAGE_ITEM = "selected language";

        /// <summary>
        /// Plain text item with an empty default; LastPhysicalAddress reads and writes it.
        /// </summary>
        public const string LAST_PHYSICAL_ADDRESS_ITEM = "last physical address";

        /// <summary>
        /// Brightness items hold a level from 0 to 255 as decimal text. LoadSettings reads them
        /// with those bounds, and SelectedBrightnessText and UnselectedBrightnessText show them
        /// together with their share of 255 as a percentage.
        /// </summary>
        public const string SELECTED_BRIGHTNESS_ITEM = "selected brightness";
        public const string NOT_SELECTED_BRIGHTNESS_ITEM = "not selected brightness";
        /// <summary>
        /// Holds the name of an eBehaviour member as produced by ToString, for example SWITCHING,
        /// which the Behaviour property parses back by name.
        /// </summary>
        public const string SELECTION_BEHAVIOUR_ITEM = "selection behaviour";
        /// <summary>
        /// Dimming speed is a step from 0 to 15, the same index that cDimmingSpeedConverter turns
        /// into a time text.
        /// </summary>
        public const string DIMMING_SPEED_ITEM = "dimming speed";

        /// <summary>
        /// These four flags are stored as True or False, which is the output of bool.ToString in
        /// both the setters and the bool cValue constructor.
        /// </summary>
        public const string AUTO_SIZE_FITTING_ITEM = "auto size fitting";
        public const string GROUP_HORIZONTAL_MODE_ITEM = "groups at side";
        public const string SHOW_ERRORS_IN_CONFIG_MODE_ITEM = "show errors in configuration mode";
        /// <summary>
        /// The key is a whole sentence, but it is still only the lookup name for the HideLastGroup
        /// flag; changing one character changes the key.
        /// </summary>
        public const string HIDE_LAST_GROUP_ITEM = "hide last group if automatic add to last group is enabled";

        /// <summary>
        /// The interval keys have no _ITEM suffix but are used exactly like the other keys.
        /// UpdateStatusInterval has a lower bound of 1000 in the default table and no upper bound.
        /// </summary>
        public const string UPDATE_STATUS_INTERVAL = "update status interval";
        /// <summary>
        /// The three lock mouse intervals are read by LoadSettings with a lower bound of 0 and no
        /// upper bound.
        /// </summary>
        public const string LOCK_MOUSE_INTERVAL_SWAP = "lock mouse interval swap";
        public const string LOCK_MOUSE_INTERVAL_SELECT = "lock mouse interval select";
        public const string LOCK_MOUSE_INTERVAL_GROUP_MEMBERSHIP = "lock mouse interval group membership";

        /// <summary>
        /// Flag read and written by LogFalconAccess, false by default.
        /// </summary>
        public const string LOG_FALCON_ACCESS = "log falcon access";

        // default config values
        public class cValue
        {
            /// <summary>
            /// One row of the default table: the key, the default as text, the type that
            /// LoadSettings uses to pick a GetConfig overload, and optional int bounds.
            /// </summary>
            public string m_name = "";
            public string m_value = "";
            public Type m_type = typeof(string);
            /// <summary>
            /// The bounds stay null for string and bool rows. On an int row, a null maximum means
            /// there is no upper limit.
            /// </summary>
            public int? m_min = null;
            public int? m_max = null;

            /// <summary>
            /// String row: type string and no bounds; the value is stored exactly as given.
            /// </summary>
            public cValue(string name, string value)
            {
                m_name = name;
                m_value = value;
                m_type = typeof(string);
                m_min = null;
                m_max = null;
            }

            /// <summary>
            /// Int row: the default is kept as its decimal text, for example 255 becomes 255. The
            /// minimum is required and the maximum may be null, as in the interval rows.
            /// </summary>
            public cValue(string name, int value, int min, int? max)
            {
                m_name = name;
                m_value = value.ToString();
                m_type = typeof(int);
                m_min = min;
                m_max = max;
            }

            /// <summary>
            /// Bool row: the value text becomes True or False. m_min and m_max are not assigned, so
            /// they keep their null initializers.
            /// </summary>
            public cValue(string name, bool value)
            {
                m_name = name;
                m_value = value.ToString();
                m_type = typeof(bool);
            }
        }

        /// <summary>
        /// LoadSettings walks this table in order, and any item that GetConfig cannot read is
        /// written with the value given here. The password row holds GetMD5Hash of
        /// DEFAULT_PASSWORD, the unprefixed MD5 form that ComparePassword accepts in its fallback
        /// branch. The behaviour row holds SWITCHING as text, and the int rows carry the bounds
        /// used for reading.
        /// </summary>
        public static cValue[] m_default_settings =
        {
            new cValue(PASSWORD_HASH_ITEM, cApplicationHub.GetMD5Hash(DEFAULT_PASSWORD)),
            new cValue(SELECTED_LANGUAGE_ITEM, ""),

            new cValue(LAST_PHYSICAL_ADDRESS_ITEM, ""),

            new cValue(SELECTED_BRIGHTNESS_ITEM, 255, 0, 255),
            new cValue(NOT_SELECTED_BRIGHTNESS_ITEM, 1, 0, 255),
            new cValue(SELECTION_BEHAVIOUR_ITEM, cApplicationHub.eBehaviour.SWITCHING.ToString()),
            new cValue(DIMMING_SPEED_ITEM, 3, 0, 15),

            new cValue(AUTO_SIZE_FITTING_ITEM, false),
            new cValue(GROUP_HORIZONTAL_MODE_ITEM, false),
            new cValue(SHOW_ERRORS_IN_CONFIG_MODE_ITEM, true),
            new cValue(HIDE_LAST_GROUP_ITEM, false),

            new cValue(UPDATE_STATUS_INTERVAL, 1000, 1000, null),
            new cValue(LOCK_MOUSE_INTERVAL_SWAP, 1000, 0, null),
            new cValue(LOCK_MOUSE_INTERVAL_SELECT, 500, 0, null),
            new cValue(LOCK_MOUSE_INTERVAL_GROUP_MEMBERSHIP, 500, 0, null),

            new cValue(LOG_FALCON_ACCESS, false)
        };

        // load settings from config file
        public static void LoadSettings()
        {
            // The file has to be loaded first, because every GetConfig call in the loop checks the
            // items just loaded.
            m_config_handler.Load();

            // read all items, if they don't exist in the file write default value
            bool store_changes = false;

            // Each row is probed with the overload that matches its m_type. The value that is read
            // is thrown away; only the success flag matters. Int rows pass their minimum and
            // maximum, so a stored selected brightness is read with bounds 0 and 255, and a stored
            // update interval with 1000 and no maximum.
            for (int i = 0; i < m_default_settings.Length; i++)
            {
                // Stays false for a row whose type matches none of the three branches. With the
                // three cValue constructors, every row is int, bool or string.
                bool success = false;

                if (m_default_settings[i].m_type == typeof(int))
                {
                    // Only a ref target for the call; its content afterwards is not used.
                    int value = -1;

                    success = m_config_handler.GetConfig(m_default_settings[i].m_name, ref value, m_default_settings[i].m_min, m_default_settings[i].m_max);
                }

                if (m_default_settings[i].m_type == typeof(bool))
                {
                    bool value = false;

                    success = m_config_handler.GetConfig(m_default_settings[i].m_name, ref value);
                }

                if (m_default_settings[i].m_type == typeof(string))
                {
                    string value = "";

                    success = m_config_handler.GetConfig(m_default_settings[i].m_name, ref value);
                }

                // A failed read hands the table default text to ModifyAddConfig. For example, an
                // unreadable dimming speed is set to 3 and an unreadable auto size fitting flag to
                // False.
                if (!success)
                {
                    m_config_handler.ModifyAddConfig(m_default_settings[i].m_name, m_default_settings[i].m_value);
                    // Collected in a flag so the file is written at most once, after every row has
                    // been checked.
                    store_changes = true;
                }
            }

            // When every item was readable nothing is stored, so loading an intact file does not
            // rewrite it.
            if (store_changes)
            {
                // store changes
                cApplicationHub.StoreSettings();
            }
        }

        // store settings in config file
        public static void StoreSettings()
        {
            // Every property setter below calls this right after ModifyAddConfig, so each single
            // change stores the whole settings file.
            m_config_handler.Store();
        }

        // load default language
        public static void LoadDefaultLanguage()
        {
            // set default language attributes
            cLanguageHandler.m_default_language.m_language_name = "Default";
            // The default language is built in code, not read from disk: its name and help file
            // are fixed here and then written as the language_name and help_file items.
            cLanguageHandler.m_default_language.m_help_file = "help_en.pdf";

            // load language file
            cLanguageHandler.m_default_language.m_config_handler = new cConfigurationHandler(LANGUAGE_PATH + "\\default.lng");

            // write all attributes of the structure in language file
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("language_name", cLanguageHandler.m_default_language.m_language_name);
            // A new handler for default.lng replaces any handler the default language held before,
            // and all items below are set on that new handler.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("help_file", cLanguageHandler.m_default_language.m_help_file);

            // main gui items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_0", "DALI-Tool v");
            // Each key below is the name that GetLanguageItem looks up, paired with the English
            // text used for the built-in default language.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_1", "File");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_2", "Communication");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_3", "Export");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_4", "Exit");

            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_5", "Options");
            // The _False and _True variants are separate keys with their own texts, so a language
            // file must supply both of them.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_6_False", "Enable configuration mode");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_6_True", "Disable configuration mode");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_7", "Change password");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_8", "Language / Sprache");

            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_9", "?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_TXT_10", "Help");

            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_CONNECTED_WITH", "connected with");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_NOT_CONNECTED", "not connected");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_OUTPUT_TXT", "Output");

            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_BUSY", "busy");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_ACTIVE", "active");

            // The compiler joins adjacent string literals into one value. The \r\n pairs inside
            // texts like this one produce line breaks when the text is shown in a message box.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_ERROR_FALCON_ASSEMBLY", "An error occured during loading the library EIBA.Interop.Falcon.dll. " +
                "Maybe the Falcon runtime is not installed.\r\n\r\nFollowing error message returned:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GUI_ERROR_HELP_START", "An error occured during opening the help file. Maybe no PDF reader application is installed.");

            // connection tab gui items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_0", "Connect");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_1", "Connect to physical address");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_2", "Scan KNX bus");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_3_False", "Connect");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_3_True", "Disconnect");

            // property grid items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_4", "KNX device");

            // connection error items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_5", "No compatible KNX device found.\r\nMaybe a wrong physical address\r\nor KNX interface selected.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_6", "KNX device is not responding properly.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_7", "Do you want to cancel all current queued configuration requests?\r\nThe last configuration actions are not executed in the gateway.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_8", "No KNX device detected.\r\nPlease check if the programming button is pressed or a valid KNX interface is selected.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_9", "No compatible application found.\r\nPlease update to a newer application version.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_10", "Do you want to cancel the current connection setup?\r\nMaybe the KNX interface can not be closed correctly.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_11", "Configure demo gateway");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_14", "Programming button of the demo gateway");

            // application information tip items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_12", "No compatible firmware found.\r\nPlease use the software application \"DG/S-Software-Tool V0.2.1.4.\" with this gateway.");

            // protocol error items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_TXT_13", "No communication with DALI.\r\nPlease check the power supply of the gateway.");

            // property page header items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_0", "Manufacturer");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_1", "Device");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_2", "Number of outputs");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_3", "Number of ballasts");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_4", "Number of groups");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_5", "Application program");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_6", "Application version");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_7", "ECU version");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CON_PROPERTY_HEADER_TXT_8", "DALI firmware version");

            // connection progress items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_0", "Try open connection");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_1", "Try open property interface");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_2", "Interface opened successfully");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_3", "Searching for objects");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_4", "Searching completed");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_5", "Manufacturer ID read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_6", "Application information read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_7", "OS information read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_8", "Device checked");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_9", "Device setup");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_10", "Output");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_11", "ballast presence read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_12", "ballast lamp failures read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_13", "ballast failures read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_14", "ballast monitor states read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_15", "ballast on/off states read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_16", "ballast conflicts read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_17", "group");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_18", "group memberships read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_19", "group name read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_20", "\"assign to last group\" mode read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_21", "group level read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_22", "group status read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_23", "group configuration read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_24", "lightcontrolling group");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_25", "lightcontrolling group status read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_26", "lightsensor");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_27", "lightsensor value read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_28", "lightsensor status read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_29", "emergency ballast presence read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_30", "emergency ballast monitor states read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_31", "ballast");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_32", "emergency level read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_33", "emergency capabilities read");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONNECTION_PROGRESS_TXT_34", "automatic addressing mode read");

            // device gui items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_0", "Device");

            // tab page items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_1", "Ballast overview");
            // DEVICE_TXT_3 to DEVICE_TXT_6 label actions whose confirmation questions are the
            // matching keys with an A suffix, DEVICE_TXT_3A to DEVICE_TXT_6A.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_2", "Detect ballasts");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_3", "Device properties");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_4", "Use gateway values");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_5", "Use ballast values");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_6", "Start new addressing");

            // confirmation items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_3A", "The set of monitored ballasts will be changed.\r\n\r\nAre you sure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_4A", "The gateway values will be used to solve conflicts.\r\n\r\nAre you sure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_5A", "The ballast values will be used to solve conflicts.\r\n\r\nAre you sure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_6A", "Ballasts without DALI address will get an address.\r\n\r\nAre you sure?");
            // DEVICE_TXT_7 is the body of the one-time warning box in UpdateDimmingMode.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_TXT_7", "Blinking is selected while the configuration mode is enabled.\r\nThe selected ballasts will blink.");

            // dataview item headers
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_DATA_HEADER_TXT_0", "Output");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_DATA_HEADER_TXT_1", "Total");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_DATA_HEADER_TXT_2", "Monitored");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_DATA_HEADER_TXT_3", "Without address");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_DATA_HEADER_TXT_4", "Conflict");

            // property grid item headers
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_PROPERTY_HEADER_TXT_0", "Brightness level (selected)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_PROPERTY_HEADER_TXT_1", "Brightness level (unselected)");
            // DEVICE_PROPERTY_HEADER_TXT_2 also serves as the caption of that warning box in
            // UpdateDimmingMode.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_PROPERTY_HEADER_TXT_2", "Behaviour of selected ballast");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_PROPERTY_HEADER_TXT_3", "Dimming speed");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_PROPERTY_HEADER_TXT_4", "Automatic addressing");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_PROPERTY_HEADER_TXT_5", "Automatic assignment to last group");

            // device status items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_STATUS_DEFAULT_TXT", "");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_STATUS_CONFLICT_TXT", "Device has conflicts!");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEVICE_STATUS_NO_CONFLICT_TXT", "");

            // address gui items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_0", "Status");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_1", "Addresses / Groups");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_2", "Show groups at side");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_3", "Automatic size fitting");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_4", "Show errors in configuration mode");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_5", "Hide last group");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_6", "Clear all group memberships of all ballasts");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_7", "Clear all group memberships of single ballast");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_8", "Remove all ballasts of a single group");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_9", "Reset all ballasts");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_10", "Reset a single ballast");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_11", "Reset all ballasts of a single group");

            // confirmation items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_6A", "All group memberships of all ballasts will be cleared.\r\n\r\nAre you sure?");
            // ADDRESS_TXT_6A to ADDRESS_TXT_11A are the confirmation questions that pair with the
            // actions ADDRESS_TXT_6 to ADDRESS_TXT_11 by number.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_7A", "All group memberships of this ballasts will be cleared.\r\n\r\nAre you sure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_8A", "All ballasts of this group will be removed.\r\n\r\nAre you sure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_9A", "All ballasts will be resetted.\r\n\r\nAre you sure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_10A", "This Ballast will be resetted.\r\n\r\nAre you sure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("ADDRESS_TXT_11A", "All ballasts of this group will be resetted.\r\n\r\nAre you sure?");

            // tool tip items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_FAILURES", "Failures");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_LAMP_FAILURE", "Ballast has lamp failure.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_BALLAST_LOST", "Ballast is lost.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_CONVERTER_LOST", "Emergency ballast is lost.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_BALLAST_LOST_BUT_CONVERTER", "Emergency ballast found but normal device type expected.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_CONVERTER_LOST_BUT_BALLAST", "Ballast found but emergency device type expected.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_CONFLICT", "Ballast is in conflict.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_LAMP_FAILURES", "Some ballasts have lamp failures.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_BALLASTS_LOST", "Some ballasts are lost or have not the expected device type.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_BRIGHTNESS", "Brightness");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_MONITORED", "monitored");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_BALLAST_ASSIGNED", "ballast assigned");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_BALLASTS_ASSIGNED", "ballasts assigned");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_GROUP_ASSIGNED", "group membership");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("TOOL_TIP_GROUPS_ASSIGNED", "group memberships");

            // group gui items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_TXT_0", "Status (groups)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_TXT_1", "Test (groups)");

            // dataview item headers
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_0", "Group");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_1", "Name");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_2", "Level");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_3", "Switching");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_4", "Forcing");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_5", "Blocking");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_6", "Staircase");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_7", "Slave");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_8", "Sequence");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_9", "Lightcontrol");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_10", "Slave offset status");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_HEADER_TXT_11", "Slave offset");

            // dataview item fields
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_ITEM_TXT_0", "-");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_ITEM_TXT_1", "inactive");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_ITEM_TXT_2", "standby");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_ITEM_TXT_3", "active");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_ITEM_TXT_4", "basic brightness");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_ITEM_TXT_5", "on");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("GROUPS_DATA_ITEM_TXT_6", "off");

            // lightsensor gui items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_TXT_0", "Status (lightcontrol)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_TXT_1", "Lightcontrol");


            // dataview item headers
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_0", "Group");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_1", "Name");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_2", "Operational state");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_3", "Set value");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_4", "Switching");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_5", "Target value");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_6", "Current target value");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_7", "Actual value");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_8", "Actual value mode");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_9", "Sensor");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_10", "Amplification");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_11", "Daylight compensation");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_12", "Slave offset status");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_13", "Slave offset");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_HEADER_TXT_14", "Calibration");

            // dataview item fields
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_0", "-");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_1", "inactive");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_2", "standby");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_3", "active");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_4", "basic brightness");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_5", "on");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_6", "off");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_7", "lowest");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_8", "average");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_9", "highest");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_10", "low");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_11", "middle");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_12", "high");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("LIGHTSENSOR_DATA_ITEM_TXT_13", "start");


            
            
            // emergency
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TXT_0", "Status (emergency light)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TXT_1", "Emergency light");
            

            // dataview item headers
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_HEADER_TXT_0", "Ballast");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_HEADER_TXT_1", "Name");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_HEADER_TXT_2", "Emergency level");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_HEADER_TXT_3", "Auto. test possible?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_HEADER_TXT_4", "Emergency test");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_HEADER_TXT_5", "Test results");

            // dataview item fields
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_0", "-");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_1", "yes");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_2", "no");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_3", "active");
            // The emergency status texts split by test type: 3A to 3D for a running function,
            // partial duration, duration or battery test, and 4A to 4D for aborting the same four
            // tests.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_3A", "active (function test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_3B", "active (partial duration test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_3C", "active (duration test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_3D", "active (battery test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_4", "active (abort)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_4A", "active (abort function test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_4B", "active (abort partial duration test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_4C", "active (abort duration test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_4D", "active (abort battery test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_5", "start");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_DATA_ITEM_TXT_6", "show");

            // demo device dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_TXT_0", "Configure demo gateway");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_TXT_1", "Demo gateway parameters");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_TXT_2", "OK");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_TXT_3", "Cancel");

            // property grid items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_0", "Gateway class type");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_1", "Physical address");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_2", "Simulated access delay (in ms)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_3", "Number of outputs");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_4", "Number of ballasts");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_5", "Number of groups");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_6", "Number of light controlling groups");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_7", "Number of light sensors");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_8", "Automatic assignment to last group");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("DEMO_PROPERTY_HEADER_TXT_9", "Automatic addressing");

            // communication dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_0", "Communication");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_1", "Select communication interface:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_2", "Test interface");
            // The interface test result uses three separate keys, _OK, _FAIL and _NONE, instead of
            // one key with a changing value.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_3_OK", "OK");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_3_FAIL", "Fail");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_3_NONE", "");

            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_4", "Communication settings:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_5", "Wait time of low priority commands (in ms):");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_6", "OK");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_7", "Cancel");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("COM_TXT_8", "Some of the current settings can not be changed. Maybe a connection is currently active.");

            // enter password dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONFIG_TXT_0", "Enable configuration mode");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONFIG_TXT_1", "Enter password:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONFIG_TXT_2", "OK");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONFIG_TXT_3", "Cancel");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("CONFIG_TXT_4", "Password does not match.");

            // change password dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PASS_TXT_0", "Change password");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PASS_TXT_1", "Enter old password:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PASS_TXT_2", "Enter new password and repeat:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PASS_TXT_3", "OK");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PASS_TXT_4", "Cancel");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PASS_TXT_5", "Old password does not match.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PASS_TXT_6", "New password does not match.");

            // select calibration dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SELECT_CALIBRATION_TXT_0", "Release calibration");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SELECT_CALIBRATION_TXT_1", "Please select the calibration mode.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SELECT_CALIBRATION_TXT_2", "Daylight");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SELECT_CALIBRATION_TXT_3", "Artificial light");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SELECT_CALIBRATION_TXT_4", "Cancel");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SELECT_CALIBRATION_TXT_5", "Do you want to start the calibration?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SELECT_CALIBRATION_TXT_6", "Are you sure?");

            // emergency test dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_0", "Start emergency test");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_1", "Please select the emergency test.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_2", "Function test");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_3", "Duration test");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_4", "Partial duration test");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_5", "Battery test");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_6", "Cancel");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_7", "Do you want to start the emergency test?\r\nThis can take a long time.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_TXT_8", "Do you want to abort the current emergency test?");

            // emergency test result dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_TXT_0", "Emergency test results");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_TXT_1", "Emergency test results");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_TXT_2", "Update");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_TXT_3", "Close");

            // property grid items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_0", "Converter number");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_1", "Any emergency test active?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_2", "Function test finished?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_3", "Partial duration test finished?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_4", "Duration test finished?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_5", "Test result error occured?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_6", "Battery request finished?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_7", "Converter failure");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_8", "Battery operate duration too short?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_9", "Battery failure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_10", "Lamp failure?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_11", "Function test timeout occured?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_12", "Duration test timeout occured?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_13", "Function test not passed?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_14", "Duration test not passed?");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_HEADER_TXT_15", "Test result data");

            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0", "");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0A", "(function test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0B", "(partial duration test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0C", "(duration test)");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("EMERGENCY_TEST_RESULT_PROPERTY_GRID_ITEM_TXT_0D", "(battery test)");

            // scan knx bus dialog items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SCAN_KNX_TXT_0", "Scan KNX bus");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SCAN_KNX_TXT_1", "Please press the programming button of the KNX device you want to identify.\r\n\r\nClick then OK.");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("SCAN_KNX_TXT_2", "OK");

            // property grid items
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_0", "yes");
            // PROPERTY_GRID_ITEM_TXT_0 to _2 are the yes, no and not capable texts returned by
            // cYesNo and cYesNoShowNotCapable. The yes text is also what their GetItem(string)
            // overloads compare against.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_1", "no");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_2", "not capable");

            // Items 3 to 5 name the behaviours in cBehaviourConverter: 3 for DIMMING, 4 for
            // SWITCHING and 5 for BLINKING.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_3", "Dimming");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_4", "Switching");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_5", "Blinking");

            // Items 6 to 9 are the texts of the four device classes handled by
            // cGatewayClassConverter.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_6", "Gateway");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_7", "Group gateway");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_8", "Lightcontrol gateway");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_9", "Emergency light gateway");

            // Item 10 is the placeholder that cEmergencyTestResult returns when no result can be
            // shown.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_10", "-");

            // Items 11 to 13 build the emergency result texts: 11 comes before the battery
            // percentage, and 12 and 13 frame the duration in minutes.
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_11", "Battery status:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_12", "Battery duration:");
            cLanguageHandler.m_default_language.m_config_handler.ModifyAddConfig("PROPERTY_GRID_ITEM_TXT_13", "minutes");

            // One Store at the end persists every item set above to default.lng, instead of one
            // write per item.
            cLanguageHandler.m_default_language.m_config_handler.Store();
        }

        // get password hash
        public static string PasswordHash
        {
            // Returns the stored hash text unchanged, either the unprefixed MD5 form or the
            // PBKDF2$ form. The local starts as an empty string in case GetConfig leaves it
            // unchanged.
            get
            {
                string value = "";
                m_config_handler.GetConfig(PASSWORD_HASH_ITEM, ref value);

                return value;
            }

            // Stores whatever text it receives and writes the file at once. It does not hash, so
            // the value must already be in a form that ComparePassword understands.
            set
            {
                m_config_handler.ModifyAddConfig(PASSWORD_HASH_ITEM, value);
                cApplicationHub.StoreSettings();
            }
        }

        // calculate md5 hash
        public static string GetMD5Hash(string password)
        {
            // A null password is treated as empty, so null and empty give the same hash.
            if (password == null)
            {
                password = "";
            }

            // add definite password (to avoid use of an empty password)                
            password += DEFAULT_PASSWORD;

            // DEFAULT_PASSWORD is appended to every password before hashing, so the hash of abc is
            // the MD5 of abc followed by that constant. The bytes come from Encoding.Default, the
            // platform's default code page, so a password with non-ASCII characters hashes the
            // same only under the same encoding.
            System.Security.Cryptography.HashAlgorithm md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(password));

            // BitConverter.ToString writes the 16 hash bytes as uppercase hex pairs joined by
            // hyphens, 47 characters in all. ComparePassword compares against exactly this text.
            return BitConverter.ToString(hash);
        }

        // salted password hash: PASSWORD_HASH_PREFIX, the salt, "$" and the PBKDF2 hash, both in Base64
        private const string PASSWORD_HASH_PREFIX = "PBKDF2$";
        /// <summary>
        /// PBKDF2 with SHA-256 and this iteration count. The count is not stored in the hash text,
        /// so changing it makes every hash already stored with the old count fail to match. A
        /// higher count also slows each salted ComparePassword call.
        /// </summary>
        private const int PASSWORD_HASH_ITERATIONS = 100000;

        // calculate salted password hash, with a new random salt on each call
        public static string GetPasswordHash(string password)
        {
            // A fresh 16-byte salt from the cryptographic RandomNumberGenerator makes two hashes
            // of the same password differ.
            byte[] salt = new byte[16];
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            // Result layout: PBKDF2$, then 24 Base64 characters of salt, a dollar sign, and 44
            // Base64 characters of the 32-byte key. Base64 never contains $, so splitting on it
            // separates salt and key reliably.
            return PASSWORD_HASH_PREFIX + Convert.ToBase64String(salt) + "$" + GetPasswordHash(password, salt);
        }

        /// <summary>
        /// Derives 32 bytes from the password, salt and iteration count and returns them as Base64;
        /// a null password is hashed as an empty one. Rfc2898DeriveBytes throws for a salt shorter
        /// than eight bytes, and ComparePassword catches that.
        /// </summary>
        private static string GetPasswordHash(string password, byte[] salt)
        {
            using (System.Security.Cryptography.Rfc2898DeriveBytes pbkdf2 = new System.Security.Cryptography.Rfc2898DeriveBytes(password ?? "", salt, PASSWORD_HASH_ITERATIONS, System.Security.Cryptography.HashAlgorithmName.SHA256))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        // compare password
        public static bool ComparePassword(string password, string password_hash)
        {
            // salted hash, as the change password dialog stores it
            if (password_hash != null && password_hash.StartsWith(PASSWORD_HASH_PREFIX))
            {
                // After the prefix is removed, the rest is split on $. A well-formed value gives
                // exactly two parts, salt and key.
                string[] salt_and_hash = password_hash.Substring(PASSWORD_HASH_PREFIX.Length).Split('$');
                try
                {
                    // The length test runs first, so indexing the parts cannot fail. The salt is
                    // decoded and the key recomputed with the same iteration count, then compared
                    // as strings. A malformed Base64 salt makes Convert.FromBase64String throw,
                    // which ends in the catch. A value with the prefix never falls through to the
                    // MD5 check.
                    return salt_and_hash.Length == 2 && GetPasswordHash(password, Convert.FromBase64String(salt_and_hash[0])) == salt_and_hash[1];
                }
                catch
                {
                    // salt not readable
                    return false;
                }
            }

            // MD5 hash of the default password, or of a password stored before salted hashes
            if (GetMD5Hash(password) == password_hash)
            {
                // Reached for values without the PBKDF2$ prefix, such as the table default made by
                // GetMD5Hash. A null stored hash never equals the MD5 text, so it ends in false.
                return true;
            }

            return false;
        }

        // get last physical address
        public static string LastPhysicalAddress
        {
            // Plain text item; reading uses an empty starting value, and each assignment writes
            // the file.
            get
            {
                string value = "";
                m_config_handler.GetConfig(LAST_PHYSICAL_ADDRESS_ITEM, ref value);

                return value;
            }

            set
            {
                m_config_handler.ModifyAddConfig(LAST_PHYSICAL_ADDRESS_ITEM, value);
                cApplicationHub.StoreSettings();
            }
        }

        // get selected language
        public static string SelectedLanguage
        {
            // The local starts as Default, the name that LoadDefaultLanguage gives the built-in
            // language, and stays so only if GetConfig does not write it.
            get
            {
                string value = "Default";
                m_config_handler.GetConfig(SELECTED_LANGUAGE_ITEM, ref value);

                return value;
            }

            set
            {
                m_config_handler.ModifyAddConfig(SELECTED_LANGUAGE_ITEM, value);
                cApplicationHub.StoreSettings();
            }
        }

        // get selected brightness
        public static int SelectedBrightness
        {
            // The int overload is called here without bounds, so range checks happen only in
            // LoadSettings. The starting value 255 matches the table default.
            get
            {
                int value = 255;
                m_config_handler.GetConfig(SELECTED_BRIGHTNESS_ITEM, ref value);

                return value;
            }

            // Stores the decimal text without clipping it to 0..255 and writes the file.
            set
            {
                m_config_handler.ModifyAddConfig(SELECTED_BRIGHTNESS_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // get selected brightness text
        public static string SelectedBrightnessText
        {
            // Formats the level with its share of 255: 255 gives 255 (100 %), and 128 gives 128
            // with 50.196... rounded by cNumbers.RoundWithZeroProtection. SelectedBrightness is
            // read twice, once for the percentage and once for the text.
            get
            {
                double percent = cApplicationHub.SelectedBrightness;
                percent = cNumbers.RoundWithZeroProtection(percent * 100.0 / 255.0);

                return SelectedBrightness.ToString() + " (" + percent.ToString() + " %)";
            }
        }

        // get unselected brightness
        public static int UnselectedBrightness
        {
            // Same pattern as SelectedBrightness, with starting value and table default 1.
            get
            {
                int value = 1;
                m_config_handler.GetConfig(NOT_SELECTED_BRIGHTNESS_ITEM, ref value);

                return value;
            }

            set
            {
                m_config_handler.ModifyAddConfig(NOT_SELECTED_BRIGHTNESS_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // get unselected brightness text
        public static string UnselectedBrightnessText
        {
            // The unselected default 1 gives 100/255, about 0.39, before
            // cNumbers.RoundWithZeroProtection rounds it for display.
            get
            {
                double percent = cApplicationHub.UnselectedBrightness;
                percent = cNumbers.RoundWithZeroProtection(percent * 100.0 / 255.0);

                return UnselectedBrightness.ToString() + " (" + percent.ToString() + " %)";
            }
        }

        // selection behaviour
        public enum eBehaviour
        {
            /// <summary>
            /// Member names are stored in tool.cfg through ToString and parsed back by name, and
            /// their int values are what GetBehaviourMode returns. Renaming members breaks stored
            /// values, and reordering them changes those ints.
            /// </summary>
            SWITCHING,
            DIMMING,
            BLINKING
        }

        // get selecte behaviour
        public static cApplicationHub.eBehaviour Behaviour
        {
            get
            {
                // read and convert value
                cApplicationHub.eBehaviour value = cApplicationHub.eBehaviour.SWITCHING;
                // Reads the stored text and parses it with cEnum.IsFromEnum, passing true as its
                // second argument.
                string value_string = "";
                m_config_handler.GetConfig(SELECTION_BEHAVIOUR_ITEM, ref value_string);

                // When the parse fails, the value is set back to SWITCHING instead of keeping
                // whatever the ref argument holds, so an edited or damaged item still gives a
                // member.
                if (!cEnum.IsFromEnum<cApplicationHub.eBehaviour>(value_string, true, ref value))
                {
                    // set switching as default
                    value = cApplicationHub.eBehaviour.SWITCHING;
                }

                return value;
            }

            // Stores the member name, for example BLINKING, and writes the file.
            set
            {
                m_config_handler.ModifyAddConfig(SELECTION_BEHAVIOUR_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // get dimming speed
        public static int DimmingSpeed
        {
            // Returned as stored, without bounds. UpdateDimmingMode passes it as speed_fade, and
            // cDimmingSpeedConverter shows it, covering steps 0 to 15.
            get
            {
                int value = 3;
                m_config_handler.GetConfig(DIMMING_SPEED_ITEM, ref value);

                return value;
            }

            set
            {
                m_config_handler.ModifyAddConfig(DIMMING_SPEED_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // get current behaviour mode
        public static int GetBehaviourMode
        {
            // Casts Behaviour to its enum position: SWITCHING 0, DIMMING 1, BLINKING 2.
            get
            {
                return (int)cApplicationHub.Behaviour;
            }
        }

        // update dimming mode
        public static void UpdateDimmingMode()
        {
            // read values
            int selected = SelectedBrightness;
            // Settings are read from the config handler on every call, so a change made through
            // the setters takes effect on the next call.
            int unselected = UnselectedBrightness;
            bool blinking = false;
            // restore is fixed at 1 for every call.
            int restore = 1;            
            int speed_fade = 0;

            // consider selected behaviour
            if (cApplicationHub.Behaviour == cApplicationHub.eBehaviour.DIMMING)
            {
                // Only DIMMING passes a fade speed, for example the default 3. SWITCHING and
                // BLINKING send 0, and only BLINKING sets blinking. The three behaviours therefore
                // send (speed, false), (0, false) and (0, true) as fade speed and blinking.
                speed_fade = DimmingSpeed;
            }
            else if (cApplicationHub.Behaviour == cApplicationHub.eBehaviour.BLINKING)
            {
                blinking = true;
            }

            // show warning once if blinking mode is selected while configuration mode is enabled
            if (TORRILOR.cTORRILOR.m_gateway.ConfigModeEnabled)
            {
                // While configuration mode is on, m_behaviour_warning_showed lets the warning
                // appear only on the first call with BLINKING, and any call with another behaviour
                // clears it, so going back to blinking warns again. While configuration mode is
                // off, the flag is not touched.
                if (cApplicationHub.Behaviour == cApplicationHub.eBehaviour.BLINKING)
                {
                    if (!m_behaviour_warning_showed)
                    {
                        m_behaviour_warning_showed = true;

                        // The message box is modal, so SetDimmingMode is sent only after the user
                        // closes it.
                        MessageBox.Show(cLanguageHandler.GetLanguageItem("DEVICE_TXT_7"), cLanguageHandler.GetLanguageItem("DEVICE_PROPERTY_HEADER_TXT_2"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    m_behaviour_warning_showed = false;
                }
            }

            // call TORRILOR command
            TORRILOR.cTORRILOR.m_gateway.SetDimmingMode(selected, unselected, speed_fade, blinking, restore, null);
        }

        // auto size fitting item
        public static bool AutoSizeFitting
        {
            // The four display flags share one pattern: the getter reads the bool starting from
            // false, and the setter stores True or False and writes the file at once.
            get
            {
                bool value = false;
                m_config_handler.GetConfig(AUTO_SIZE_FITTING_ITEM, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(AUTO_SIZE_FITTING_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // horizontal group mode
        public static bool GroupHorizontalMode
        {
            get
            {
                bool value = false;
                m_config_handler.GetConfig(GROUP_HORIZONTAL_MODE_ITEM, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(GROUP_HORIZONTAL_MODE_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // show errors
        public static bool ShowErrorsInConfigMode
        {
            // The local starts false while the table default is true; once LoadSettings has added
            // the item, GetConfig reads the stored value.
            get
            {
                bool value = false;
                m_config_handler.GetConfig(SHOW_ERRORS_IN_CONFIG_MODE_ITEM, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(SHOW_ERRORS_IN_CONFIG_MODE_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // hide last group
        public static bool HideLastGroup
        {
            get
            {
                bool value = false;
                m_config_handler.GetConfig(HIDE_LAST_GROUP_ITEM, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(HIDE_LAST_GROUP_ITEM, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // update status interval
        public static int UpdateStatusInterval
        {
            // Read without the lower bound of 1000 that LoadSettings applies, and the setter
            // stores any int as text.
            get
            {
                int value = 1000;
                m_config_handler.GetConfig(UPDATE_STATUS_INTERVAL, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(UPDATE_STATUS_INTERVAL, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // lock mouse interval (swap group memberships)
        public static int LockMouseIntervalSwap
        {
            // The lock mouse intervals follow the same pattern; their starting values 1000, 500
            // and 500 match the table.
            get
            {
                int value = 1000;
                m_config_handler.GetConfig(LOCK_MOUSE_INTERVAL_SWAP, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(LOCK_MOUSE_INTERVAL_SWAP, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // lock mouse interval (select)
        public static int LockMouseIntervalSelect
        {
            get
            {
                int value = 500;
                m_config_handler.GetConfig(LOCK_MOUSE_INTERVAL_SELECT, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(LOCK_MOUSE_INTERVAL_SELECT, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // lock mouse interval (group membership)
        public static int LockMouseIntervalGroupMembership
        {
            get
            {
                int value = 500;
                m_config_handler.GetConfig(LOCK_MOUSE_INTERVAL_GROUP_MEMBERSHIP, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(LOCK_MOUSE_INTERVAL_GROUP_MEMBERSHIP, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // log all falcon actions
        public static bool LogFalconAccess
        {
            get
            {
                bool value = false;
                m_config_handler.GetConfig(LOG_FALCON_ACCESS, ref value);

                // return value
                return value;
            }

            set
            {
                // save changes
                m_config_handler.ModifyAddConfig(LOG_FALCON_ACCESS, value.ToString());
                cApplicationHub.StoreSettings();
            }
        }

        // implement warning levels
        public static Color HIGH_WARNING_COLOR = Color.LightCoral;
        /// <summary>
        /// Shared colours for two warning levels, a no-warning state and a neutral default. The
        /// fields are mutable statics, so assigning one changes it for every later reader.
        /// </summary>
        public static Color LOW_WARNING_COLOR = Color.Khaki;
        public static Color NO_WARNING_COLOR = Color.YellowGreen;
        public static Color DEFAULT_COLOR = Color.WhiteSmoke;

        // block controls pictures
        public static Bitmap m_none_existent = null;
        /// <summary>
        /// Status bitmaps start null and are filled only by LoadPictures. Code that reads them
        /// before LoadPictures, or after it stopped part way, gets null.
        /// </summary>
        public static Bitmap m_none_existent_ballast_monitored = null;
        public static Bitmap m_none_existent_converter_monitored = null;
        public static Bitmap m_none_existent_converter2_monitored = null;
        public static Bitmap m_none_existent_ballast_monitored_temp = null;
        public static Bitmap m_none_existent_converter_monitored_temp = null;
        public static Bitmap m_none_existent_converter2_monitored_temp = null;
        public static Bitmap m_ballast_off = null;
        public static Bitmap m_ballast_on = null;
        public static Bitmap m_ballast_lamp_failure = null;
        public static Bitmap m_ballast_off_monitored = null;
        public static Bitmap m_ballast_on_monitored = null;
        public static Bitmap m_ballast_lamp_failure_monitored = null;
        public static Bitmap m_ballast_off_converter_monitored = null;
        public static Bitmap m_ballast_on_converter_monitored = null;
        public static Bitmap m_ballast_lamp_failure_converter_monitored = null;
        public static Bitmap m_converter_off = null;
        public static Bitmap m_converter_on = null;
        public static Bitmap m_converter_lamp_failure = null;
        public static Bitmap m_converter_off_monitored = null;
        public static Bitmap m_converter_on_monitored = null;
        public static Bitmap m_converter_lamp_failure_monitored = null;
        public static Bitmap m_converter_off_ballast_monitored = null;
        public static Bitmap m_converter_on_ballast_monitored = null;
        public static Bitmap m_converter_lamp_failure_ballast_monitored = null;
        public static Bitmap m_converter2_off = null;
        public static Bitmap m_converter2_on = null;
        public static Bitmap m_converter2_lamp_failure = null;
        public static Bitmap m_converter2_off_monitored = null;
        public static Bitmap m_converter2_on_monitored = null;
        public static Bitmap m_converter2_lamp_failure_monitored = null;
        public static Bitmap m_converter2_off_ballast_monitored = null;
        public static Bitmap m_converter2_on_ballast_monitored = null;
        public static Bitmap m_converter2_lamp_failure_ballast_monitored = null;
        public static Bitmap m_check_mark = null;        
        public static Bitmap m_uncheck_mark = null;        

        // menu item pictures
        public static Bitmap m_groups_side = null;
        /// <summary>
        /// Menu bitmaps: the plain field holds the raised variant and the _checked field the sunken
        /// one, both produced in LoadPictures.
        /// </summary>
        public static Bitmap m_groups_side_checked = null;
        public static Bitmap m_auto_size = null;
        public static Bitmap m_auto_size_checked = null;
        public static Bitmap m_show_errors = null;
        public static Bitmap m_show_errors_checked = null;
        public static Bitmap m_clear_all_group_memberships = null;
        public static Bitmap m_clear_group_memberships = null;
        public static Bitmap m_clear_group = null;
        public static Bitmap m_reset_all_ballasts = null;
        public static Bitmap m_reset_ballast = null;
        public static Bitmap m_reset_group = null;
        public static Bitmap m_demo_device_config = null;
        public static Bitmap m_demo_device_program_button = null;
        public static Bitmap m_demo_device_program_button_checked = null;
        public static Bitmap m_hide_last_group = null;
        public static Bitmap m_hide_last_group_checked = null;
        public static Bitmap m_communication_dialog = null;
        
        // controls
        public static ToolStripStatusLabel m_status_label = null;
        /// <summary>
        /// Controls kept for shared access. Nothing in this class assigns them, so they stay null
        /// until set from outside.
        /// </summary>
        public static ToolStrip m_tool_strip = null;

        // state of the behaviour warning
        private static bool m_behaviour_warning_showed = false;

        // gui mode
        public enum eMode
        {
            STATUS, CONFIG
        }

        // access form (and number of non released accesses)
        public static Form m_gui = null;
        /// <summary>
        /// Counts Block calls not yet matched by Release; the wait cursor on m_gui follows whether
        /// the count is above zero.
        /// </summary>
        private static int m_block = 0;

        // return if form is blocked
        public static bool IsBlocked()
        {
            // Blocked means at least one Block call is still open.
            return m_block > 0 ? true : false;
        }

        // return number of blockings
        public static int BlockCount()
        {
            return m_block;
        }

        // request to block the gui
        public static void Block()
        {
            // Counts even while m_gui is null, so a form assigned later sees the count, though its
            // cursor was never changed.
            m_block++;

            if (m_gui != null)
            {
                m_gui.Cursor = Cursors.WaitCursor;
            }
        }

        // request to release the gui (allow access)
        public static void Release()
        {
            // Guarded so that extra Release calls cannot push the count below zero.
            if (m_block > 0)
            {
                m_block--;

                // Only the Release that reaches zero restores the arrow: after Block, Block,
                // Release the count is 1 and the wait cursor stays.
                if ((m_block == 0) && (m_gui != null))
                {
                    m_gui.Cursor = Cursors.Arrow;
                }
            }
        }

        // releases all requests
        public static void ReleaseAll()
        {
            // Drops all nesting at once, however many Block calls are open, and restores the
            // arrow.
            m_block = 0;

            if (m_gui != null)
            {
                m_gui.Cursor = Cursors.Arrow;
            }
        }

        // update delegate
        public static dVoidMethod m_connection_state_changed_callback = null;
        /// <summary>
        /// Callback slots that other code can fill. Each starts null, and invoking a null delegate
        /// throws, so callers must check first.
        /// </summary>
        public static dVoidMethod m_config_mode_changed_callback = null;
        public static dVoidMethod m_gateway_update_callback = null;
        public static dVoidMethod m_update_language_callback = null;

        // wait for queue with progress bar
        public static bool WaitForQueueWithProgressBar(object token, bool show_abort_button)
        {
            // Forwards to the full overload with empty abort text and caption.
            return WaitForQueueWithProgressBar(token, show_abort_button, "", "");
        }

        // wait for queue with progress bar and text
        public static bool WaitForQueueWithProgressBar(object token, bool show_abort_button, string abort_text, string abort_caption)
        {
            // default result
            DialogResult result = DialogResult.None;

            // create progress dialog form
            cProgressDialog progress_dialog = new cProgressDialog(true, false, show_abort_button, abort_text, abort_caption);
            // The progress dialog gets true and false for its first two flags, with the abort
            // options passed through. Cursor.Current changes the cursor only until it is set back
            // to Arrow below.
            Cursor.Current = Cursors.WaitCursor;

            // wait for token and handle user abort request
            if (TORRILOR.cTORRILOR.WaitForToken(token, progress_dialog.m_callback))
            {
                // show dialog
                result = progress_dialog.ShowDialog();
            }
            // The dialog is shown only if TORRILOR.cTORRILOR.WaitForToken returns true for the
            // token and the dialog's m_callback. If it returns false, result stays None and the
            // method returns false without showing anything.
            Cursor.Current = Cursors.Arrow;

            // check if ok was pressed
            if (result == DialogResult.OK)
            {
                // Only DialogResult.OK counts as success; any other dialog result, or a dialog
                // never shown, returns false.
                return true;
            }

            return false;
        }


        // load images from the embedded resources
        public static void LoadPictures()
        {
            // One try covers every load. If any resource stream is missing or unreadable, the
            // exception skips all remaining assignments, which stay null, while bitmaps already
            // loaded are kept, and a single error box is shown.
            try
            {
                // Resources are read from this assembly by manifest name: the Config_Tool
                // namespace, the Resources folder and the file name, joined by dots.
                Assembly myAssembly = Assembly.GetExecutingAssembly();

                // block controls pictures
                m_none_existent = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.none_existent.png")) as Bitmap;

                m_none_existent_ballast_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.none_existent_ballast_monitored.png")) as Bitmap;
                m_none_existent_converter_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.none_existent_converter_monitored.png")) as Bitmap;
                m_none_existent_converter2_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.none_existent_converter2_monitored.png")) as Bitmap;

                m_none_existent_ballast_monitored_temp = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.none_existent_ballast_monitored_temp.png")) as Bitmap;
                m_none_existent_converter_monitored_temp = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.none_existent_converter_monitored_temp.png")) as Bitmap;
                m_none_existent_converter2_monitored_temp = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.none_existent_converter2_monitored_temp.png")) as Bitmap;

                m_ballast_off = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_off.png")) as Bitmap;
                m_ballast_on = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_on.png")) as Bitmap;
                m_ballast_lamp_failure = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_lamp_failure.png")) as Bitmap;

                m_ballast_off_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_off_monitored.png")) as Bitmap;
                m_ballast_on_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_on_monitored.png")) as Bitmap;
                m_ballast_lamp_failure_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_lamp_failure_monitored.png")) as Bitmap;

                m_ballast_off_converter_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_off_converter_monitored.png")) as Bitmap;
                m_ballast_on_converter_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_on_converter_monitored.png")) as Bitmap;
                m_ballast_lamp_failure_converter_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.ballast_lamp_failure_converter_monitored.png")) as Bitmap;

                m_converter_off = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_off.png")) as Bitmap;
                m_converter_on = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_on.png")) as Bitmap;
                m_converter_lamp_failure = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_lamp_failure.png")) as Bitmap;

                m_converter_off_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_off_monitored.png")) as Bitmap;
                m_converter_on_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_on_monitored.png")) as Bitmap;
                m_converter_lamp_failure_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_lamp_failure_monitored.png")) as Bitmap;

                m_converter_off_ballast_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_off_ballast_monitored.png")) as Bitmap;
                m_converter_on_ballast_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_on_ballast_monitored.png")) as Bitmap;
                m_converter_lamp_failure_ballast_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter_lamp_failure_ballast_monitored.png")) as Bitmap;

                m_converter2_off = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_off.png")) as Bitmap;
                m_converter2_on = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_on.png")) as Bitmap;
                m_converter2_lamp_failure = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_lamp_failure.png")) as Bitmap;

                m_converter2_off_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_off_monitored.png")) as Bitmap;
                m_converter2_on_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_on_monitored.png")) as Bitmap;
                m_converter2_lamp_failure_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_lamp_failure_monitored.png")) as Bitmap;

                m_converter2_off_ballast_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_off_ballast_monitored.png")) as Bitmap;
                m_converter2_on_ballast_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_on_ballast_monitored.png")) as Bitmap;
                m_converter2_lamp_failure_ballast_monitored = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.converter2_lamp_failure_ballast_monitored.png")) as Bitmap;

                m_check_mark = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.check_mark.png")) as Bitmap;
                m_uncheck_mark = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.uncheck_mark.png")) as Bitmap;

                // menu item pictures
                m_groups_side = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.groups_side.png")) as Bitmap;

                // The checked copy is made before the raised border is drawn on the original, so
                // the copy gets only the sunken border and the original only the raised one.
                // Swapping these steps would put both borders on the copy.
                m_groups_side_checked = new Bitmap(m_groups_side);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_groups_side_checked), 0, 0, m_groups_side_checked.Width, m_groups_side_checked.Height, Border3DStyle.Sunken);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_groups_side), 0, 0, m_groups_side.Width, m_groups_side.Height, Border3DStyle.Raised);

                m_auto_size = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.auto_size.png")) as Bitmap;

                m_auto_size_checked = new Bitmap(m_auto_size);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_auto_size_checked), 0, 0, m_auto_size_checked.Width, m_auto_size_checked.Height, Border3DStyle.Sunken);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_auto_size), 0, 0, m_auto_size.Width, m_auto_size.Height, Border3DStyle.Raised);

                m_show_errors = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.show_errors.png")) as Bitmap;

                m_show_errors_checked = new Bitmap(m_show_errors);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_show_errors_checked), 0, 0, m_show_errors_checked.Width, m_show_errors_checked.Height, Border3DStyle.Sunken);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_show_errors), 0, 0, m_show_errors.Width, m_show_errors.Height, Border3DStyle.Raised);

                m_clear_all_group_memberships = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.clear_all_group_memberships.png")) as Bitmap;
                // Menu images without a checked state get only the raised border.
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_clear_all_group_memberships), 0, 0, m_clear_all_group_memberships.Width, m_clear_all_group_memberships.Height, Border3DStyle.Raised);

                m_clear_group_memberships = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.clear_group_memberships.png")) as Bitmap;
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_clear_group_memberships), 0, 0, m_clear_group_memberships.Width, m_clear_group_memberships.Height, Border3DStyle.Raised);

                m_clear_group = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.clear_group.png")) as Bitmap;
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_clear_group), 0, 0, m_clear_group.Width, m_clear_group.Height, Border3DStyle.Raised);
                
                m_reset_all_ballasts = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.reset_all_ballasts.png")) as Bitmap;
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_reset_all_ballasts), 0, 0, m_reset_all_ballasts.Width, m_reset_all_ballasts.Height, Border3DStyle.Raised);

                m_reset_ballast = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.reset_ballast.png")) as Bitmap;
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_reset_ballast), 0, 0, m_reset_ballast.Width, m_reset_ballast.Height, Border3DStyle.Raised);

                m_reset_group = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.reset_group.png")) as Bitmap;
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_reset_group), 0, 0, m_reset_group.Width, m_reset_group.Height, Border3DStyle.Raised);

                m_demo_device_config = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.demo_device_config.png")) as Bitmap;
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_demo_device_config), 0, 0, m_demo_device_config.Width, m_demo_device_config.Height, Border3DStyle.Raised);

                m_demo_device_program_button = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.demo_device_program_button.png")) as Bitmap;
                // Unlike the other toggles, the pressed program button comes from its own resource
                // image instead of a copy, and then gets the sunken border.
                m_demo_device_program_button_checked = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.demo_device_program_button_pressed.png")) as Bitmap;

                ControlPaint.DrawBorder3D(Graphics.FromImage(m_demo_device_program_button_checked), 0, 0, m_demo_device_program_button_checked.Width, m_demo_device_program_button_checked.Height, Border3DStyle.Sunken);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_demo_device_program_button), 0, 0, m_demo_device_program_button.Width, m_demo_device_program_button.Height, Border3DStyle.Raised);

                m_hide_last_group = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.hide_last_group.png")) as Bitmap;

                m_hide_last_group_checked = new Bitmap(m_hide_last_group);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_hide_last_group_checked), 0, 0, m_hide_last_group_checked.Width, m_hide_last_group_checked.Height, Border3DStyle.Sunken);
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_hide_last_group), 0, 0, m_hide_last_group.Width, m_hide_last_group.Height, Border3DStyle.Raised);

                m_communication_dialog = Bitmap.FromStream(myAssembly.GetManifestResourceStream("Config_Tool.Resources.communication_dialog.png")) as Bitmap;
                ControlPaint.DrawBorder3D(Graphics.FromImage(m_communication_dialog), 0, 0, m_communication_dialog.Width, m_communication_dialog.Height, Border3DStyle.Raised);

            }
            catch
            {
                // The message text is a fixed English literal, not a language item.
                MessageBox.Show("Error while loading images.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // check if a character is numeric
        public static bool IsNumeric(char a)
        {
            // Only ASCII digits 0 to 9 count. A decimal point, a sign or other Unicode digits
            // return false, which is where ExtractValues stops scanning for the start of a
            // percentage.
            if ((a >= '0') && (a <= '9'))
            {
                return true;
            }
            return false;
        }

        // extract values
        public static void ExtractValues(string text, ref int? percent_value, ref int? knx_value)
        {
            // Both outputs start null and are set only when their part parses, so the caller can
            // tell which parts were present.
            percent_value = null;
            knx_value = null;

            // remove spaces
            text = text.Replace(" ", "");

            // check if value has to be a percentage
            if (text.Contains("%"))
            {
                // find percentage sign
                int index = text.IndexOf("%");
                // Scans left from the first % over digits. pos becomes the index after the first
                // non-digit, or stays 0 when the digits run to the start. Example: without spaces,
                // 128 (50 %) is 128(50%); the % is at index 6, the scan stops at the bracket at 3,
                // pos is 4, and the percent text is 50.
                int pos = 0;
                for (int i = index - 1; i >= 0; i--)
                {
                    if (!cApplicationHub.IsNumeric(text[i]))
                    {
                        pos = i + 1;
                        break;
                    }
                }

                // cut value
                string percent = text.Substring(pos, index - pos);
                // The percent digits are cut out, leaving 128(%) in the example, so they do not
                // merge into the absolute value.
                text = text.Remove(pos, index - pos);

                // try to convert string to value
                try
                {
                    double i_value = Convert.ToDouble(percent);
                    cNumbers.Clip(ref i_value, 100.0, 0.0);
                    i_value = cNumbers.Round(i_value);
                    percent_value = Convert.ToInt32(i_value);
                }
                catch
                {
                    percent_value = null;
                }
            }

            // remove any unimportand chars
            text = text.Replace("%", "").Replace("(", "").Replace(")", "");

            // try to convert string to value
            try
            {
                // What is left after removing %, ( and ) is read as the absolute level and passed
                // through cNumbers.Clip with 255 and 0; in the example that is 128. For input 50 %
                // nothing is left, so the conversion throws and knx_value stays null. For input
                // 200 it is 200, with percent_value null.
                double i_value = Convert.ToDouble(text);
                cNumbers.Clip(ref i_value, 255.0, 0.0);
                i_value = cNumbers.Round(i_value);
                knx_value = Convert.ToInt32(i_value);
            }
            catch
            {
                knx_value = null;
            }
        }

        // brightness convert handling
        public static int BrightnessChange(string old_value, string new_value)
        {
            // if both are different run change procedure
            if (old_value != new_value)
            {
                // -1 is the no-change result, and a real result is clipped to 0..255, so callers
                // can tell the two apart.
                int ret_value = -1;

                // init values
                int? new_percent_value = null;
                int? new_knx_value = null;
                int? old_percent_value = null;
                int? old_knx_value = null;

                // extract values
                cApplicationHub.ExtractValues(new_value, ref new_percent_value, ref new_knx_value);
                // Both texts are parsed the same way; a text that yields neither part leaves both
                // of its values null.
                cApplicationHub.ExtractValues(old_value, ref old_percent_value, ref old_knx_value);

                // convert depending on changed value
                if ((new_percent_value != null) && (new_knx_value != null))
                {
                    // new knx value, new percent value, same old knx value, different old percentage value and the other way
                    if ((new_knx_value == old_knx_value) && (new_percent_value != old_percent_value))
                    {
                        // With both parts present, only one may differ from the old text. If the
                        // level is the same and the percentage is new, the percentage wins and is
                        // scaled to 0..255. Example: old 128 (50 %), new 128 (60 %) gives 60 * 255
                        // / 100 = 153, which differs from 128, so 153 is returned.
                        new_knx_value = Convert.ToInt32(cNumbers.Round(Convert.ToDouble(new_percent_value) * 255.0 / 100.0)); ;
                        // If the scaled percentage lands on the old level again, nothing is
                        // returned but -1.
                        if (new_knx_value != old_knx_value)
                        {
                            ret_value = (int)new_knx_value;
                            cNumbers.Clip(ref ret_value, 255, 0);
                        }
                    }
                    else if ((new_knx_value != old_knx_value) && (new_percent_value == old_percent_value))
                    {
                        // If the level changed and the percentage did not, the level is taken as
                        // typed: old 128 (50 %), new 200 (50 %) returns 200. If both parts
                        // changed, neither branch matches and -1 is returned.
                        if (new_knx_value != old_knx_value)
                        {
                            ret_value = (int)new_knx_value;
                            cNumbers.Clip(ref ret_value, 255, 0);
                        }
                    }
                }
                else if ((new_percent_value == null) && (new_knx_value != null))
                {
                    // Only a level was typed: it is returned when it differs from the old level,
                    // so 200 against an old 128 returns 200.
                    if (new_knx_value != old_knx_value)
                    {
                        ret_value = (int)new_knx_value;
                        cNumbers.Clip(ref ret_value, 255, 0);
                    }

                }
                else if ((new_percent_value != null) && (new_knx_value == null))
                {
                    // Only a percentage was typed: it is scaled as above, so 60 % returns 153
                    // unless the old level was already 153.
                    new_knx_value = Convert.ToInt32(cNumbers.Round(Convert.ToDouble(new_percent_value) * 255.0 / 100.0));
                    if (new_knx_value != old_knx_value)
                    {
                        ret_value = (int)new_knx_value;
                        cNumbers.Clip(ref ret_value, 255, 0);
                    }
                }

                // return result
                return ret_value;
            }

            // Identical texts skip all parsing.
            return -1;
        }

        // convert yes/no to string
        public class cYesNo : StringConverter
        {
            // convert value into item
            public static string GetItem(bool yes)
            {
                // Returns the language text for yes or no from the PROPERTY_GRID_ITEM_TXT_0 and _1
                // keys, so the grid shows the current language.
                if (yes)
                {
                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_0");
                }

                return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_1");
            }

            // return item value
            public static bool GetItem(string value)
            {
                // compare string
                if (value == GetItem(true))
                {
                    // Only an exact match with the current yes text gives true. No, unknown text
                    // or a yes text from another language give false.
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Exclusive true limits the PropertyGrid drop-down to these values instead of allowing
            /// free typing.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // render collection
                string[] items = { GetItem(true), GetItem(false) };
                // The list is rebuilt on each call, so it follows a language change.
                return new StandardValuesCollection(items);
            }

            /// <summary>
            /// Supported true makes the grid offer the drop-down at all.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        // convert yes/no to string (not capable included)
        public class cYesNoShowNotCapable : StringConverter
        {
            /// <summary>
            /// Capability is checked first: not capable gives PROPERTY_GRID_ITEM_TXT_2 whatever yes
            /// is.
            /// </summary>
            public static string GetItem(bool yes, bool capable)
            {
                if (capable)
                {
                    if (yes)
                    {
                        return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_0");
                    }

                    return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_1");
                }

                return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_2");
            }

            public static bool GetItem(string value)
            {
                // compare string
                if (value == GetItem(true, true))
                {
                    // Compares with the yes text only, so both the not capable text and no give
                    // false.
                    return true;
                }

                return false;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // render collection
                string[] items = { cApplicationHub.cYesNoShowNotCapable.GetItem(true, true), cApplicationHub.cYesNoShowNotCapable.GetItem(false, true) };
                // The drop-down offers only yes and no; not capable can be shown but not chosen.
                return new StandardValuesCollection(items);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        // convert behaviour to string
        public class cBehaviourConverter : StringConverter
        {
            // convert behaviour to text
            public static string GetItem(eBehaviour b)
            {
                // Maps each behaviour to its language item 3 to 5; a value outside the three
                // members returns an empty string.
                switch (b)
                {
                    case eBehaviour.DIMMING:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_3");
                        }

                    case eBehaviour.SWITCHING:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_4");
                        }

                    case eBehaviour.BLINKING:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_5");
                        }
                }

                return "";
            }

            // get behaviour
            public static eBehaviour GetItem(string value)
            {
                // Text equal to the DIMMING or BLINKING label returns that member; any other text,
                // the switching label included, ends at the SWITCHING default.
                if (value == GetItem(eBehaviour.DIMMING))
                {
                    return eBehaviour.DIMMING;
                }

                if (value == GetItem(eBehaviour.DIMMING))
                {
                    return eBehaviour.SWITCHING;
                }

                if (value == GetItem(eBehaviour.BLINKING))
                {
                    return eBehaviour.BLINKING;
                }

                // default
                return eBehaviour.SWITCHING;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // render collection
                string[] items = { 
                    cApplicationHub.cBehaviourConverter.GetItem(eBehaviour.DIMMING), 
                    cApplicationHub.cBehaviourConverter.GetItem(eBehaviour.SWITCHING),
                    cApplicationHub.cBehaviourConverter.GetItem(eBehaviour.BLINKING)};
                // The drop-down order is dimming, switching, blinking, which is not the enum
                // order.
                return new StandardValuesCollection(items);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        // convert dimming speed to string
        public class cDimmingSpeedConverter : StringConverter
        {
            // convert dimming speed to text
            public static string GetItem(int ds)
            {
                // Steps 0 to 15 map to fixed time texts. From step 1 on, each step is about 1.41
                // times the one before, doubling every two steps: 1.0 s at 2, 2.0 s at 4, 4.0 s at
                // 6. These texts are literals, not language items.
                switch (ds)
                {
                    case 0:
                        {
                            return ("0 s");
                        }
                    case 1:
                        {
                            return ("0.7 s");
                        }
                    case 2:
                        {
                            return ("1.0 s");
                        }

                    case 3:
                        {
                            return ("1.4 s");
                        }

                    case 4:
                        {
                            return ("2.0 s");
                        }

                    case 5:
                        {
                            return ("2.8 s");
                        }

                    case 6:
                        {
                            return ("4.0 s");
                        }

                    case 7:
                        {
                            return ("5.7 s");
                        }

                    case 8:
                        {
                            return ("8.0 s");
                        }

                    case 9:
                        {
                            return ("11.3 s");
                        }

                    case 10:
                        {
                            return ("16.0 s");
                        }

                    case 11:
                        {
                            return ("22.6 s");
                        }

                    case 12:
                        {
                            return ("32.0 s");
                        }

                    case 13:
                        {
                            return ("45.3 s");
                        }

                    case 14:
                        {
                            return ("64.0 s");
                        }

                    case 15:
                        {
                            return ("90.5 s");
                        }
                    // Any other step, such as -1 or 16, shows the not capable text.
                    default:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_2");
                        }
                }
            }

            // get dimming speed
            public static int GetItem(string value)
            {
                // Reverse lookup that compares the text of each step. Unmatched text, the not
                // capable text included, returns -1.
                for (int i = 0; i <= 15; i++)
                {
                    if (value == GetItem(i))
                    {
                        return i;
                    }
                }

                // default
                return -1;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // render collection
                string[] items = { 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(0), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(1), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(2), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(3), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(4),
                    cApplicationHub.cDimmingSpeedConverter.GetItem(5), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(6), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(7), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(8),
                    cApplicationHub.cDimmingSpeedConverter.GetItem(9),  
                    cApplicationHub.cDimmingSpeedConverter.GetItem(10), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(11), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(12),
                    cApplicationHub.cDimmingSpeedConverter.GetItem(13),
                    cApplicationHub.cDimmingSpeedConverter.GetItem(14), 
                    cApplicationHub.cDimmingSpeedConverter.GetItem(15)};                  
                // The list holds all sixteen steps in ascending order, so the list index equals
                // the step.
                return new StandardValuesCollection(items);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }       


        // convert gateway class type to text
        public class cGatewayClassConverter : StringConverter
        {
            /// <summary>
            /// Maps the four cEIBDevice.eDeviceClass members shown to language items 6 to 9; any
            /// other member returns an empty string.
            /// </summary>
            public static string GetItem(cEIBDevice.eDeviceClass dc)
            {
                switch (dc)
                {
                    case cEIBDevice.eDeviceClass.GATEWAY:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_6");
                        }

                    case cEIBDevice.eDeviceClass.GROUP_GATEWAY:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_7");
                        }

                    case cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_8");
                        }

                    case cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY:
                        {
                            return cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_9");
                        }
                }

                return "";
            }

            // get gateway class type
            public static cEIBDevice.eDeviceClass GetItem(string value)
            {
                // Text that matches none of the four falls back to GROUP_GATEWAY, not to the first
                // class in the list.
                if (value == GetItem(cEIBDevice.eDeviceClass.GATEWAY))
                {
                    return cEIBDevice.eDeviceClass.GATEWAY;
                }

                if (value == GetItem(cEIBDevice.eDeviceClass.GROUP_GATEWAY))
                {
                    return cEIBDevice.eDeviceClass.GROUP_GATEWAY;
                }

                if (value == GetItem(cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY))
                {
                    return cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY;
                }

                if (value == GetItem(cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY))
                {
                    return cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY;
                }

                // default
                return cEIBDevice.eDeviceClass.GROUP_GATEWAY;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // render collection
                string[] items = { 
                    cApplicationHub.cGatewayClassConverter.GetItem(cEIBDevice.eDeviceClass.GATEWAY), 
                    cApplicationHub.cGatewayClassConverter.GetItem(cEIBDevice.eDeviceClass.GROUP_GATEWAY),
                    cApplicationHub.cGatewayClassConverter.GetItem(cEIBDevice.eDeviceClass.LIGHTCONTROL_GATEWAY),
                    cApplicationHub.cGatewayClassConverter.GetItem(cEIBDevice.eDeviceClass.EMERGENCY_LIGHT_GATEWAY)};
                return new StandardValuesCollection(items);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }       


        // convert emergency test results to text
        public class cEmergencyTestResult : StringConverter
        {
            /// <summary>
            /// Builds one display text from a test result object, checking the duration case first.
            /// A null result, or a case without usable data, returns the placeholder.
            /// </summary>
            public static string GetItem(cBallast.cEmergencyTestResults result)
            {
                if (result != null)
                {
                    // A finished duration test with data takes precedence over the partial
                    // duration and battery cases.
                    if ((result.m_duaration_test_finished == true) && (result.m_test_result_data != null))
                    {
                        // Each unit of result data counts as two minutes: data 60 gives Battery
                        // duration: 120 minutes with the default texts.
                        int duration = result.m_test_result_data.Value * 2;

                        // Data 255 gives a lower bound instead of an exact value: Battery
                        // duration: >= 510 minutes.
                        if (result.m_test_result_data.Value == 255)
                        {
                            return (cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_12") + " >= " + duration + " " + cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_13"));
                        }
                        else
                        {
                            return (cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_12") + " " + duration + " " + cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_13"));
                        }
                    }

                    if (result.m_test_result_data != null)
                    {
                        // Otherwise, a finished partial duration test or battery request shows the
                        // data as a share of 255, but only while m_test_result_error equals false.
                        if ((result.m_partial_duration_test_finished == true) || (result.m_battery_request_finished == true))
                        {
                            if (result.m_test_result_error == false)
                            {
                                double power = result.m_test_result_data.Value;
                                // Example: data 255 gives 100 %, and data 128 gives 50.196...
                                // before rounding.
                                power = cNumbers.RoundWithZeroProtection(power * 100.0 / 255.0);
                                return (cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_11") + " " + power.ToString() + " %");
                            }
                        }
                    }
                }

                // Item 10 covers every remaining case, a set test result error included.
                return (cLanguageHandler.GetLanguageItem("PROPERTY_GRID_ITEM_TXT_10"));
            }



            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // render collection
                string[] items = {};
                // An empty list: combined with Exclusive true, the grid offers no choices, so the
                // text can only be displayed.
                return new StandardValuesCollection(items);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }       

        // set display name attribute to be language dependent
        public class cDisplayNameAttribute : DisplayNameAttribute
        {
            /// <summary>
            /// The name passed to the attribute is a language key, which the base class keeps.
            /// </summary>
            public cDisplayNameAttribute(string name) : base (name)
            {                                                       
            }

            /// <summary>
            /// Looks the key up on every read, so property grids show the current language without
            /// the attributes being set again.
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    // get language dependent display name
                    return cLanguageHandler.GetLanguageItem(base.DisplayName);
                }
            }
        }

        // move splitter to the given position
        public static void MoveSplitter(PropertyGrid propertyGrid, int x)
        {
            // Uses reflection on non-public members of the WinForms PropertyGrid: the gridView
            // field and its MoveSplitterTo method, which takes the pixel position. If the
            // framework's grid lacks either member, InvokeMember throws to the caller. A null grid
            // does nothing.
            if (propertyGrid != null)
            {
                // get gridview object from propertygrid
                object obj_grid = typeof(PropertyGrid).InvokeMember(
                    "gridView",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
                    null,
                    propertyGrid,
                    null
                );

                // invoke MoveSplitterTo at gridview object
                obj_grid.GetType().InvokeMember(
                    "MoveSplitterTo",
                    BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    obj_grid, new Object[] { x }
                );

                // refresh propertygrid to make changes visible
                propertyGrid.Refresh();
            }
        }

        // move splitter to fit the longest display name
        public static void MoveSplitterToLongestDisplayName(PropertyGrid propertyGrid, int iPadding)
        {
            // catch errors
            try
            {
                // init temporary stringsize
                string temp_string = "";

                // get type of current selected object
                Type t = propertyGrid.SelectedObject.GetType();

                // show all its properties
                foreach (PropertyInfo p in t.GetProperties())
                {
                    // examine attributes of property
                    foreach (Attribute a in p.GetCustomAttributes(typeof(DisplayNameAttribute), false))
                    {
                        // use Type because a can be DisplayNameAttribute or derived
                        if (typeof(DisplayNameAttribute) == a.GetType())
                        {
                            // GetCustomAttributes with typeof(DisplayNameAttribute) also returns
                            // derived attributes, so the exact-type tests accept plain
                            // DisplayNameAttribute and cDisplayNameAttribute and skip any other
                            // subclass. The longest name is chosen by character count, not by
                            // drawn width.
                            DisplayNameAttribute dna = (DisplayNameAttribute)a;
                            if (dna.DisplayName.Length > temp_string.Length)
                            {
                                temp_string = dna.DisplayName;
                            }
                        }

                        // or from own class
                        if (typeof(cDisplayNameAttribute) == a.GetType())
                        {
                            // For cDisplayNameAttribute the length is that of the translated text,
                            // so the chosen name depends on the current language.
                            cDisplayNameAttribute dna = (cDisplayNameAttribute)a;
                            if (dna.DisplayName.Length > temp_string.Length)
                            {
                                temp_string = dna.DisplayName;
                            }
                        }
                    }
                }

                // measure longest name
                Graphics g = Graphics.FromHwnd(propertyGrid.Handle);
                // The chosen name is measured in the grid's font, on a Graphics created for the
                // grid's window handle.
                SizeF ssize = g.MeasureString(temp_string, propertyGrid.Font);
                // The Graphics is released right after the measurement, since only the width is
                // needed.
                g.Dispose();

                // The width gets 5 percent extra plus the padding: a name 200 pixels wide with
                // padding 10 moves the splitter to 220.
                cApplicationHub.MoveSplitter(propertyGrid, Convert.ToInt32(cNumbers.Round(ssize.Width * 1.05)) + iPadding);
            }
            catch
            {
            }
            // Refresh runs even after a swallowed error, such as a grid with no selected object.
            propertyGrid.Refresh();
        }
    }
}
