// Stand-in for the KNX bus driver EIBA.Interop.Falcon, which cannot be had here.

using System;
using System.Collections.Generic;
using System.IO;

namespace EIBA.Interop.Falcon
{
    /// <summary>
    /// Lists the interfaces from EIBA.Interop.Falcon.Interfaces.txt beside this assembly, read once
    /// per instance. A missing or unreadable file gives an empty list. Names must stay free of
    /// overloads, because FalconAccess looks members up by name.
    /// </summary>
    public class ConnectionManagerClass
    {
        private const string INTERFACES_FILE_NAME = "EIBA.Interop.Falcon.Interfaces.txt";

        private readonly List<FalconConnection> m_connections = new List<FalconConnection>();

        public ConnectionManagerClass()
        {
            string[] lines;
            try
            {
                string folder = Path.GetDirectoryName(typeof(ConnectionManagerClass).Assembly.Location);
                lines = File.ReadAllLines(Path.Combine(folder, INTERFACES_FILE_NAME));
            }
            catch (Exception)
            {
                return;
            }

            foreach (string line in lines)
            {
                FalconConnection connection = ParseLine(line);
                if (connection != null)
                {
                    m_connections.Add(connection);
                }
            }
        }

        public int Count
        {
            get
            {
                return m_connections.Count;
            }
        }

        /// <summary>
        /// An index outside 0 to Count - 1 throws.
        /// </summary>
        public FalconConnection Item(int index)
        {
            return m_connections[index];
        }

        /// <summary>
        /// Shows a pick list of the configured interfaces and returns the one picked, or null when
        /// cancelled or when nothing is configured. Both arguments are accepted and ignored.
        /// </summary>
        public FalconConnection GetConnection(string text, int mode)
        {
            using (ConnectionPickForm form = new ConnectionPickForm(m_connections))
            {
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return form.SelectedConnection;
                }
            }
            return null;
        }

        /// <summary>
        /// "name;guid;parameters;flags". Everything between the guid and the last field counts as
        /// parameters, so parameters may themselves contain ';'. Comments, blank lines and lines
        /// that do not parse give null.
        /// </summary>
        private static FalconConnection ParseLine(string line)
        {
            if (line == null) return null;
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) return null;

            string[] parts = line.Split(';');
            if (parts.Length < 4) return null;

            try
            {
                FalconConnection connection = new FalconConnection();
                connection.Name = parts[0].Trim();
                connection.guidEdi = new Guid(parts[1].Trim());
                connection.Parameters = string.Join(";", parts, 2, parts.Length - 3).Trim();
                connection.fcmfFlags = int.Parse(parts[parts.Length - 1].Trim());
                return connection;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
