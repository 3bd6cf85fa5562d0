/*
 * Starts the application: turns on visual styles, sets the default text rendering, runs the cGUI
 * form, and shows the message of any exception that escapes it.
 */
using System;
using System.Windows.Forms;

namespace Config_Tool
{
  static class Program
    {
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new cGUI());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
