using System.IO;
using global::System;
using System.Collections.Generic;
using global::System.Text;
using global::System.Windows.Forms;
using global::System.ComponentModel;
using SupportLibrary.ConfigurationHandler;
using SupportLibrary.LogConsole;

namespace SupportLibrary.LanguageHandler
{
    /// <summary>
    /// Allows translate all control strings to other languages. 
    /// All text items and other parameters are defined in language files, which are translated in the program.
    /// </summary>
    public static class cLanguageHandler
    {
        public const string DEFAULT_LANGUAGE = "Default";
        public const string DEFAULT_LANGUAGE_HELP_FILE = "help_en.pdf";
        public const string DEFAULT_LANGUAGE_FILE = "default.lng";
        public const string LANGUAGE_FILE_EXTENSION = ".lng";

        /// <summary>
        /// Returns language list.
        /// </summary>
        /// <returns>language list</returns>
        /// 
        public static List<string> GetLanguageList()
        {
            // Create new list.
            List<string> result_list = new List<string>();

            // Add items from list.
            if (m_language_list.Count > 0)
            {
                foreach (cLanguage language in m_language_list)
                {
                    result_list.Add(language.m_language_name);
                }
            }
            else
            {
                // Add default language.
                result_list.Add(m_default_language.m_language_name);
            }

            return result_list;
        }

        /// <summary>
        /// Returns the name of the currently selected language.
        /// </summary>
        /// <returns>language name</returns>
        /// 
        public static string GetCurrentLanguage()
        {
            return m_selected_language_name;
        }

        /// <summary>
        /// Returns the help file of the given language.
        /// </summary>
        /// <returns>help file</returns>
        /// 
        public static string GetHelpFile(string language_name)
        {
            // Find language in list.
            for (int li = 0; li < m_language_list.Count; li++)
            {
                // Matching is exact and case-sensitive. If two files declare the same name, the
                // first one in the list wins.
                if (m_language_list[li].m_language_name == language_name)
                {
                    return m_language_list[li].m_help_file;
                }
            }

            // Return default.
            return m_default_language.m_help_file;
        }

        /// <summary>
        /// Loads all language files from specified directory. Function searches all name.lng files in this directory.
        /// </summary>
        /// <param name="directory">directory, where search language files</param>
        /// <param name="last_language">Name of the last language used. If the language with that name is present in the given directory, it will be subsequently selected.</param>
        /// <returns></returns>
        public static string LoadLanguages(string directory, string last_language)
        {
            DirectoryInfo info = new DirectoryInfo(directory);
            // The pattern is not recursive. The order of the files, and so the language chosen
            // when no match is found, depends on what GetFiles returns.
            FileInfo[] files = info.GetFiles("*" + LANGUAGE_FILE_EXTENSION);

            // Clear list.
            m_language_list.Clear();

            // Load all language definition files.
            if (files != null)
            {
                // Try to load language file.
                foreach (FileInfo file in files)
                {
                    cLanguage language = cLanguage.LoadLanguageFromFile(file.FullName);
                    // Files that fail to load or lack language_name or help_file are skipped
                    // silently.
                    if (language != null)
                    {
                        // Add language to avaiable language list.
                        m_language_list.Add(language);
                    }
                }
            }

            // Check if some language file is loaded.
            if (m_language_list.Count > 0)
            {
                // Check if last language exists.
                foreach (cLanguage language in m_language_list)
                {
                    if (language.m_language_name == last_language)
                    {
                        // Last language exists, set it.
                        return SetLanguage(language.m_language_name);
                    }
                }

                // Last language not exists, set file with index 0.
                return SetLanguage(m_language_list[0].m_language_name);

            }
            else
            {
                // Use default language.
                m_selected_language_name = DEFAULT_LANGUAGE;
                return DEFAULT_LANGUAGE;
            }
        }

        /// <summary>
        /// Sets specified language. Requested language must be loaded.
        /// </summary>
        /// <param name="language_name">language name</param>
        /// <returns>set language name</returns>
        public static string SetLanguage(string language_name)
        {
            // Find language in list.
            for (int li = 0; li < m_language_list.Count; li++)
            {
                if (m_language_list[li].m_language_name == language_name)
                {
                    // Set language.
                    m_selected_language_name = language_name;
                }
            }

            // Return set language, or default language (if requested language not exists).
            return m_selected_language_name;
        }

        /// <summary>
        /// Translate controls and its children. Every control contains unique language defind id in Tag item. If Tag item not exists, 
        /// control is still same (not translated).
        /// </summary>
        /// <param name="c">Control</param>
        public static void ReplaceRecursive(Control c)
        {
            // Do translation.
            if (c != null)
            {
                // Do translation of control.
                c.Text = GetLanguageItem(c);

                // Do translation of control children.
                foreach (Control child in c.Controls)
                {
                    ReplaceRecursive(child);
                }

                // Special case for menu strip
                if (c.GetType() == typeof(MenuStrip))
                {
                    foreach (ToolStripItem item in ((MenuStrip)c).Items)
                    {
                        ReplaceRecursive(item);
                    }
                }

                // Special case for  status strip
                if (c.GetType() == typeof(StatusStrip))
                {
                    foreach (ToolStripItem item in ((StatusStrip)c).Items)
                    {
                        ReplaceRecursive(item);
                    }
                }

                // Special case for  tool strip
                if (c.GetType() == typeof(ToolStrip))
                {
                    foreach (ToolStripItem item in ((ToolStrip)c).Items)
                    {
                        ReplaceRecursive(item);
                    }
                }

                // Special DataGridView, and controls derived from it
                if (c is DataGridView)
                {
                    // Columns
                    foreach (DataGridViewColumn column in ((DataGridView)c).Columns)
                    {
                        ReplaceRecursive(column);
                    }

                    // Rows
                    foreach (DataGridViewRow row in ((DataGridView)c).Rows)
                    {
                        // Cells
                        ReplaceRecursive(row.HeaderCell);
                        // Each cell Value is overwritten with a string. A cell without a
                        // translatable Tag has its value replaced by its ToString form, or by an
                        // empty string if it was null.
                        foreach (DataGridViewCell cell in row.Cells)
                        {
                            ReplaceRecursive(cell);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Translate tool strip items.
        /// Every item contains unique language defind id in Tag item. If Tag item not exists, 
        /// control is still same (not translated).
        /// </summary>
        /// <param name="ts">Tool strip</param>
        public static void ReplaceRecursive(ToolStripItem ts)
        {
            // Do translation.
            if (ts != null)
            {
                // Do translation of control.
                ts.Text = GetLanguageItem(ts);

                // Special case for tool strip menu item
                if (ts.GetType() == typeof(ToolStripMenuItem))
                {
                    foreach (ToolStripItem item in ((ToolStripMenuItem)ts).DropDownItems)
                    {
                        ReplaceRecursive(item);
                    }
                }

                // Special case for tool strip drop down button
                if (ts.GetType() == typeof(ToolStripDropDownButton))
                {
                    foreach (ToolStripItem item in ((ToolStripDropDownItem)ts).DropDownItems)
                    {
                        ReplaceRecursive(item);
                    }
                }
            }
        }

        /// <summary>
        /// Translate data grid view item header.
        /// Every item contains unique language defind id in Tag item. If Tag item not exists, 
        /// control is still same (not translated).
        /// </summary>
        /// <param name="dgvc">DataGridViewColumn</param>
        public static void ReplaceRecursive(DataGridViewColumn dgvc)
        {
            // Do translation.
            if (dgvc != null)
            {
                // Do translation of the header text; the column name stays for lookups.
                dgvc.HeaderText = GetLanguageItem(dgvc);
            }
        }

        /// <summary>
        /// Translate data grid view item header and cell value.
        /// </summary>
        /// <param name="cell">DataGridViewCell</param>
        public static void ReplaceRecursive(DataGridViewCell cell)
        {
            // Do translation.
            if (cell != null)
            {
                // Do translation of control.
                cell.Value = GetLanguageItem(cell);
            }
        }

        /// <summary>
        /// Function returns translated language item text.
        /// </summary>
        /// <param name="item_name">name of requested item</param>
        /// <returns>translated text</returns>
        public static string GetLanguageItem(string item_name)
        {
            // Special decoding for version.
            if (item_name.EndsWith("_ProductVersion"))
            {
                item_name = item_name.Replace("_ProductVersion", "");
                return GetLanguageItem(item_name) + Application.ProductVersion;
            }

            // Try to read and return property from selected language file.
            for (int i = 0; i < m_language_list.Count; i++)
            {
                // A key missing from the selected language falls back to the default language, and
                // then to an empty string.
                if (m_language_list[i].m_language_name == m_selected_language_name)
                {
                    string result = "";
                    if (m_language_list[i].m_config_handler.GetConfig(item_name, ref result))
                    {
                        return result;
                    }
                }
            }

            // Try to read and return property from default language file.
            string result_default = "";
            // m_default_language has no handler until a caller assigns one, so this check is
            // needed to avoid a null reference.
            if ((m_default_language.m_config_handler != null) && m_default_language.m_config_handler.GetConfig(item_name, ref result_default))
            {
                return result_default;
            }

            // String not exists, return empty string.
            return "";
        }

        /// <summary>
        /// Function returns translated language item text.
        /// </summary>
        /// <param name="c">Control which contains language id name</param>
        /// <returns>translated text</returns>
        public static string GetLanguageItem(Control c)
        {
            // Do translation.
            if (c != null)
            {
                // A non-string Tag makes the cast throw; the catch falls through to returning the
                // control's current text.
                if (c.Tag != null)
                {
                    try
                    {
                        // Convert to string.
                        string control_name = (string)c.Tag;

                        // Special encoding for Enabled.
                        if (control_name.EndsWith("_Enabled"))
                        {
                            control_name = control_name.Replace("_Enabled", "_" + c.Enabled.ToString());
                            return GetLanguageItem(control_name);
                        }
                        else if (control_name.EndsWith("_AccessDesc"))
                        {
                            // Special encoding for accessible description.
                            control_name = control_name.Replace("_AccessDesc", "_" + c.AccessibleDescription);
                            return GetLanguageItem(control_name);
                        }
                        else if (control_name.EndsWith("_StringReplace"))
                        {
                            // Special encoding string to replace "%s" with selected language control_name.
                            control_name = control_name.Replace("_StringReplace", "");
                            string to_insert = GetLanguageItem(control_name);
                            // AccessibleDescription acts as a template, so "%s" is replaced by the
                            // translated text. A null description throws and the control keeps its
                            // current text.
                            return c.AccessibleDescription.Replace("%s", to_insert);
                        }
                        else if (control_name != "")
                        {
                            // Return translated text.
                            return GetLanguageItem(control_name);
                        }
                    }
                    catch
                    {
                        // Do nothing.
                    }
                }

                // Return control text.
                return c.Text;
            }
            return "";
        }

        /// <summary>
        /// Function returns translated language item text.
        /// </summary>
        /// <param name="ts">Control tool strip which contains language id name</param>
        /// <returns>translated text</returns>
        public static string GetLanguageItem(ToolStripItem ts)
        {
            // Do translation.
            if (ts != null)
            {
                if (ts.Tag != null)
                {
                    try
                    {
                        // Convert to string.
                        string ts_name = (string)ts.Tag;

                        // Special encoding for Enabled.
                        if (ts_name.EndsWith("_Enabled"))
                        {
                            ts_name = ts_name.Replace("_Enabled", "_" + ts.Enabled.ToString());
                            return GetLanguageItem(ts_name);
                        }
                        else if (ts_name.EndsWith("_AccessDesc"))
                        {
                            // Special encoding for accessible description.
                            ts_name = ts_name.Replace("_AccessDesc", "_" + ts.AccessibleDescription);
                            return GetLanguageItem(ts_name);
                        }
                        else if (ts_name.EndsWith("_ProductVersion"))
                        {
                            // Special encoding for version.
                            ts_name = ts_name.Replace("_ProductVersion", "");
                            return GetLanguageItem(ts_name) + Application.ProductVersion;
                        }
                        else if (ts_name.EndsWith("_StringReplace"))
                        {
                            // Special encoding string to replace "%s" with selected language ts_name.
                            ts_name = ts_name.Replace("_StringReplace", "");
                            string to_insert = GetLanguageItem(ts_name);
                            return ts.AccessibleDescription.Replace("%s", to_insert);
                        }
                        else if (ts_name != "")
                        {
                            // Return translated text.
                            return GetLanguageItem(ts_name);
                        }
                    }
                    catch
                    {
                        // Do nothing.
                    }
                }

                // Return tool strip text.
                return ts.Text;
            }
            return "";
        }

        /// <summary>
        /// Function returns translated language item text.
        /// </summary>
        /// <param name="dgvc">Control data grid view image column which contains language id name</param>
        /// <returns>translated text</returns>
        public static string GetLanguageItem(DataGridViewColumn dgvc)
        {
            // Do translation.
            if (dgvc != null)
            {
                if (dgvc.Tag != null)
                {
                    try
                    {
                        // Convert to string.
                        string dgv_name = (string)dgvc.Tag;

                        // Special encoding for version.
                        if (dgv_name.EndsWith("_ProductVersion"))
                        {
                            dgv_name = dgv_name.Replace("_ProductVersion", "");
                            return GetLanguageItem(dgv_name) + Application.ProductVersion;
                        }
                        else if (dgv_name.EndsWith("_StringReplace"))
                        {
                            // Special encoding string to replace "%s" with selected language dgv_name.
                            dgv_name = dgv_name.Replace("_StringReplace", "");
                            string to_insert = GetLanguageItem(dgv_name);
                            // For columns and cells the "%s" template comes from ToolTipText
                            // rather than AccessibleDescription.
                            return dgvc.ToolTipText.Replace("%s", to_insert);
                        }
                        else if (dgv_name != "")
                        {
                            // Return translated text.
                            return GetLanguageItem(dgv_name);
                        }
                    }
                    catch
                    {
                        // Do nothing.
                    }
                }
                // Return data grid view image column header text.
                return dgvc.HeaderText;
            }
            return "";
        }

        /// <summary>
        /// Function returns translated language item text.
        /// </summary>
        /// <param name="dgvc">Control data grid view image column which contains language id name</param>
        /// <returns>translated text</returns>
        public static string GetLanguageItem(DataGridViewCell dgvc)
        {
            // Do translation.
            if (dgvc != null)
            {
                if (dgvc.Tag != null)
                {
                    string dgv_name = "";
                    // A Tag may be an object array whose first element holds the key. An empty
                    // array throws here outside any try block.
                    if (dgvc.Tag.GetType() == typeof(object[]))
                    {
                        if (((object[])dgvc.Tag)[0] != null)
                        {
                            try
                            {
                                // Convert to string.
                                dgv_name = (string)((object[])dgvc.Tag)[0];
                            }
                            catch
                            {
                                // Do nothing.
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Convert to string.
                            dgv_name = (string)dgvc.Tag;
                        }
                        catch
                        {
                            // Do nothing.
                        }
                    }

                    // If the Tag was not a string, dgv_name stays empty and the cell keeps its
                    // value.
                    try
                    {
                        // Special encoding for version.
                        if (dgv_name.EndsWith("_ProductVersion"))
                        {
                            dgv_name = dgv_name.Replace("_ProductVersion", "");
                            return GetLanguageItem(dgv_name) + Application.ProductVersion;
                        }
                        else if (dgv_name.EndsWith("_StringReplace"))
                        {
                            // Special encoding string to replace "%s" with selected language dgv_name.
                            dgv_name = dgv_name.Replace("_StringReplace", "");
                            string to_insert = GetLanguageItem(dgv_name);
                            return dgvc.ToolTipText.Replace("%s", to_insert);
                        }
                        else if (dgv_name != "")
                        {
                            // Return translated text.
                            return GetLanguageItem(dgv_name);
                        }
                    }
                    catch
                    {
                        // Do nothing.
                    }
                }

                // With no usable Tag the cell value is returned as text; a null value gives an
                // empty string.
                if (dgvc.Value != null)
                {
                    return dgvc.Value.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Function sets value to item and returns language item text.
        /// </summary>
        /// <param name="c">Control which contains language id name</param>
        /// <returns>translated text</returns>
        public static string SetAndGetLanguageItem(Control c, object value)
        {
            // Do translation.
            if ((c != null) && (c.Tag != null))
            {
                try
                {
                    // Convert to string.
                    string control_name = (string)c.Tag;

                    // Special encoding for Enabled.
                    if (control_name.EndsWith("_Enabled"))
                    {
                        // The Tag suffix decides what value must be: a bool for _Enabled, a string
                        // for _AccessDesc. A wrong type is ignored and the text is still looked
                        // up.
                        c.Enabled = (bool)value;
                    }
                    else if (control_name.EndsWith("_AccessDesc"))
                    {
                        // Special encoding for accessible description.
                        c.AccessibleDescription = (string)value;
                    }
                }
                catch
                {
                    // Do nothing.
                }
            }

            // Return control text.
            return GetLanguageItem(c);
        }

        /// <summary>
        /// Function sets value to item and returns language item text.
        /// </summary>
        /// <param name="ts">Tool strip item which contains language id name</param>
        /// <returns>translated text</returns>
        public static string SetAndGetLanguageItem(ToolStripItem ts, object value)
        {
            // Do translation.
            if ((ts != null) && (ts.Tag != null))
            {
                try
                {
                    // Convert to string.
                    string ts_name = (string)ts.Tag;

                    // Special encoding for Enabled
                    if (ts_name.EndsWith("_Enabled"))
                    {
                        ts.Enabled = (bool)value;
                    }
                    else if (ts_name.EndsWith("_AccessDesc"))
                    {
                        // Special encoding for accessible description.
                        ts.AccessibleDescription = (string)value;
                    }
                }
                catch
                {
                    // Do nothing.
                }
            }

            // Return control text.
            return GetLanguageItem(ts);
        }

        /// <summary>
        /// Language definition loaded from language file.
        /// </summary>
        public class cLanguage
        {
            public const string LANGUAGE_NAME_ITEM = "language_name";
            public const string HELP_FILE_ITEM = "help_file";

            public string m_language_name;
            public string m_help_file;

            public cConfigurationHandler m_config_handler;

            internal cLanguage()
            {
            }

            /// <summary>
            /// Load data from language file.
            /// </summary>
            /// <param name="file">file name</param>
            /// <returns>file loaded successfully</returns>
            public static cLanguage LoadLanguageFromFile(string file)
            {
                // Create object.
                cLanguage language = new cLanguage();

                // Create configuration handler.
                cConfigurationHandler config_handler = new cConfigurationHandler(file);

                // Try to load language file.
                bool result = config_handler.Load();
                // The &= operator evaluates both lookups even after a failure, but the file counts
                // as a language only when it loads and defines both keys.
                result &= config_handler.GetConfig(LANGUAGE_NAME_ITEM, ref language.m_language_name);
                result &= config_handler.GetConfig(HELP_FILE_ITEM, ref language.m_help_file);

                if (result)
                {
                    language.m_config_handler = config_handler;
                    return language;
                }
                else
                {
                    return null;
                }
            }
        }

        // Variables.
        public static cLanguage m_default_language = new cLanguage();
        /// <summary>
        /// Empty until LoadLanguages is called, so lookups before then use the default handler
        /// only.
        /// </summary>
        static private List<cLanguage> m_language_list = new List<cLanguage>();
        static private string m_selected_language_name = DEFAULT_LANGUAGE;
    }

}
