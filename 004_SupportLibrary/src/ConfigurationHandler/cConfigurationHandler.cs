using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace SupportLibrary.ConfigurationHandler
{
    /// <summary>
    /// Configuration file handler class.
    /// </summary>
    public class cConfigurationHandler
    {
        public cConfigurationHandler(string file_name)
        {
            m_file_name = file_name;
        }

        /// <summary>
        /// Load data from configuration file.
        /// </summary>
        /// <returns>true, if file was loaded successfully</returns>
        public bool Load()
        {
            // Delete old data.
            Clear();

            // Try to open configuration file.
            StreamReader sr = null;
            try
            {
                // A missing or locked file makes the constructor throw; the catch turns that into
                // a false return after the old data has already been cleared.
                sr = new StreamReader(m_file_name, Encoding.Default);
            }
            catch
            {
                sr = null;
            }
            if (sr != null)
            {
                // Create temporary list for read parameters.
                List<string> config_data = new List<string>();

                // Read line data.
                while (!sr.EndOfStream)
                {
                    try
                    {
                        // Read data line.
                        string line = sr.ReadLine();
                        config_data.Add(line);
                    }
                    catch
                    {
                        // On a read error the lines read so far are still parsed and kept.
                        break;
                    }
                }

                // Parse every read data and store parameters to list.
                for (int i = 0; i < config_data.Count; i++)
                {
                    // Split line.
                    string[] split_data = config_data[i].Split(SPLIT_STRING, 2, StringSplitOptions.None);
                    if (split_data != null)
                    {
                        // Trim split data.
                        for (int j = 0; j < split_data.Length; j++)
                        {
                            split_data[j] = split_data[j].Trim();
                        }

                        // Check format.
                        if ((split_data.Length == 2) && !split_data[0].Equals(""))
                        {
                            // Apply trick to allow store new lines, new lines are stored as \n and
                            // backslashes as \\, read in one pass so "\\n" stays a backslash and an n.
                            split_data[1] = Regex.Replace(split_data[1], @"\\([\\rn])", m => m.Groups[1].Value == "r" ? "\r" : (m.Groups[1].Value == "n" ? "\n" : "\\"));

                            // Store read data.
                            ModifyAddConfig(split_data[0], split_data[1]);
                        }
                    }
                }

                // Close file.
                sr.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Store configuration data into configuration file.
        /// </summary>
        /// <returns>true, if file was saved successfully</returns>
        public bool Store()
        {
            // Check if directory exists.
            FileInfo file_info = new FileInfo(m_file_name);
            // For a bare file name DirectoryName is the current directory, which already exists,
            // so nothing is created.
            if (!Directory.Exists(file_info.DirectoryName))
            {
                try
                {
                    // Create directory.
                    Directory.CreateDirectory(file_info.DirectoryName);
                }
                catch
                {
                    // Do nothing.
                }
            }

            // Create file.
            StreamWriter sw = null;
            try
            {
                // The false argument overwrites the file, so entries removed from the list
                // disappear from disk.
                sw = new StreamWriter(m_file_name, false, Encoding.Default);
            }
            catch
            {
                sw = null;
            }

            // Write data to file.
            if (sw != null)
            {
                bool written = true;
                try
                {
                    // Write data.
                    for (int i = 0; i < m_config_data.Count; i++)
                    {
                        // Entries are written in insertion order, so the file order after a load
                        // and store follows the order of the original lines.
                        sw.Write(m_config_data[i].ToString() + "\r\n");
                    }

                    // Flush data.
                    sw.Flush();
                }
                catch
                {
                    // A failed write or flush leaves the file incomplete.
                    written = false;
                }

                // Close file.
                sw.Close();
                return written;
            }

            return false;
        }

        /// <summary>
        /// Clear configuration parameter list.
        /// </summary>
        public void Clear()
        {
            // Clear list.
            m_config_data.Clear();
        }

        /// <summary>
        /// Function helps set configuration parameter to internal temporary list and modify its value.
        /// </summary>
        /// <param name="name">name of configuration parameter</param>
        /// <param name="value">value of configuration item</param>
        public void ModifyAddConfig(string name, string value)
        {
            // Trim name and value.
            name = name.Trim();
            // Values are trimmed before they are stored, so leading and trailing spaces never
            // survive a store and reload.
            value = value.Trim();

            // Find item.
            int config_index = -1;
            for (int i = 0; i < m_config_data.Count; i++)
            {
                // The name comparison is case-sensitive and ordinal, so "Port" and "port" are
                // separate entries.
                if (m_config_data[i].m_name.Equals(name))
                {
                    config_index = i;
                    break;
                }
            }
            if (config_index == -1)
            {
                // Add new item.
                cConfigData config_data = new cConfigData(name, value);
                m_config_data.Add(config_data);
            }
            else
            {
                // Change value.
                m_config_data[config_index].m_value = value;
            }
        }

        /// <summary>
        /// Function helps read configuration parameter from internal temporary list and get its value.
        /// </summary>
        /// <param name="name">name of configuration parameter</param>
        /// <param name="value">value of configuration item</param>
        /// <returns>true, if configuration value exists</returns>
        public bool GetConfig(string name, ref string value)
        {
            // Trim name and value.
            name = name.Trim();

            // Find item.
            int config_index = -1;
            for (int i = 0; i < m_config_data.Count; i++)
            {
                if (m_config_data[i].m_name.Equals(name))
                {
                    config_index = i;
                    break;
                }
            }
            if (config_index == -1)
            {
                // Item not exists.
                return false;
            }
            else
            {
                // Item exists, return its value.
                value = m_config_data[config_index].m_value;
                return true;
            }
        }

        /// <summary>
        /// Function helps read integer configuration parameter from internal temporary list and get its value.
        /// </summary>
        /// <param name="name">name of configuration parameter</param>
        /// <param name="value">value of configuration item</param>
        /// <returns>true, if configuration value exists</returns>
        public bool GetConfig(string name, ref int value)
        {
            return GetConfig(name, ref value, null, null);
        }

        /// <summary>
        /// Function helps read integer configuration parameter from internal temporary list and get its value.
        /// </summary>
        /// <param name="name">name of configuration parameter</param>
        /// <param name="value">value of configuration item</param>
        /// <param name="min">possible minimum</param>
        /// <param name="max">possible maximum</param>
        /// <returns>true, if configuration value exists</returns>
        public bool GetConfig(string name, ref int value, int? min, int? max)
        {
            // The value is assigned before the range check, so on an out-of-range result the
            // method returns false but value has already changed. A non-numeric or overflowing
            // string leaves value unchanged.
            string value_s = "";
            if (GetConfig(name, ref value_s))
            {
                try
                {
                    // Convert to integer.
                    value = Convert.ToInt32(value_s);

                    // Check allowed range.
                    if (min.HasValue && max.HasValue)
                    {
                        return ((value >= min.Value) && (value <= max.Value));
                    }
                    else if (min.HasValue)
                    {
                        return (value >= min.Value);
                    }
                    else if (max.HasValue)
                    {
                        return (value <= max.Value);
                    }
                    else
                    {
                        // All allowed.
                        return true;
                    }
                }
                catch
                {
                    // Do nothing.
                }
            }

            // Value not exists, or is wrong value type.
            return false;
        }

        /// <summary>
        /// Function helps read boolean configuration parameter from internal temporary list and get its value.
        /// </summary>
        /// <param name="name">name of configuration parameter</param>
        /// <param name="value">value of configuration item</param>
        /// <returns>true, if configuration value exists</returns>
        public bool GetConfig(string name, ref bool value)
        {
            string value_s = "";
            if (GetConfig(name, ref value_s))
            {
                try
                {
                    // Convert to boolean.
                    value = Convert.ToBoolean(value_s);
                    return true;
                }
                catch
                {
                    // Do nothing.
                }
            }

            // Value not exists, or is wrong value type.
            return false;
        }

        // Private class.
        private class cConfigData
        {
            public cConfigData(string name, string value)
            {
                m_name = name;
                m_value = value;
            }

            /// <summary>
            /// Produces the name=value line, escaping backslashes, CR and LF so the entry stays on
            /// one line and reads back unchanged; Load reverses this.
            /// </summary>
            public override string ToString()
            {
                // Apply trick to allow store new lines, new lines are stored as \n and backslashes
                // as \\.
                string result = m_value.Replace("\\", "\\\\");
                result = result.Replace("\r", "\\r");
                result = result.Replace("\n", "\\n");
                return m_name + SPLIT_STRING[0] + result;
            }

            public string m_name;
            public string m_value;
        }

        // Variables.
        private static string[] SPLIT_STRING = { "=" };
        private List<cConfigData> m_config_data = new List<cConfigData>();
        public string m_file_name = "";
    }
}
