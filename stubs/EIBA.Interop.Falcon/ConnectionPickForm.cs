// Stand-in for the KNX bus driver EIBA.Interop.Falcon, which cannot be had here.

using System.Collections.Generic;
using System.Windows.Forms;

namespace EIBA.Interop.Falcon
{
    /// <summary>
    /// Minimal pick list behind ConnectionManagerClass.GetConnection: a list of interface names with
    /// OK and Cancel. Enter and double-click accept, Escape cancels.
    /// </summary>
    internal class ConnectionPickForm : Form
    {
        private readonly List<FalconConnection> m_connections;
        private readonly ListBox m_list = new ListBox();
        private readonly Button m_ok_button = new Button();
        private readonly Button m_cancel_button = new Button();

        public ConnectionPickForm(List<FalconConnection> connections)
        {
            m_connections = connections;

            Text = "KNX interfaces";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(320, 200);

            m_list.SetBounds(10, 10, 300, 140);
            foreach (FalconConnection connection in m_connections)
            {
                m_list.Items.Add(connection.Name);
            }
            if (m_list.Items.Count > 0) m_list.SelectedIndex = 0;
            m_list.DoubleClick += (sender, e) => { if (m_list.SelectedIndex >= 0) DialogResult = DialogResult.OK; };

            m_ok_button.Text = "OK";
            m_ok_button.SetBounds(154, 162, 75, 26);
            m_ok_button.DialogResult = DialogResult.OK;

            m_cancel_button.Text = "Cancel";
            m_cancel_button.SetBounds(235, 162, 75, 26);
            m_cancel_button.DialogResult = DialogResult.Cancel;

            Controls.Add(m_list);
            Controls.Add(m_ok_button);
            Controls.Add(m_cancel_button);
            AcceptButton = m_ok_button;
            CancelButton = m_cancel_button;
        }

        /// <summary>
        /// The highlighted interface, or null when none is.
        /// </summary>
        public FalconConnection SelectedConnection
        {
            get
            {
                if (m_list.SelectedIndex < 0) return null;
                return m_connections[m_list.SelectedIndex];
            }
        }
    }
}
