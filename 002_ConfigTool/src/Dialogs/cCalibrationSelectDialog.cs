/*
 * Asks the user to pick daylight or artificial-light calibration, then requires two Yes answers
 * before reporting OK. The mode buttons set m_daylight_calibration and close with OK, and the
 * abort button closes with Cancel. The hiding ShowDialog then turns OK into Cancel unless both
 * prompts are confirmed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Dialogs
{
  public partial class cCalibrationSelectDialog : Form
  {
    /// <summary>
    /// The caller reads this after ShowDialog. It is reset to false on every call. It keeps the
    /// button's choice even when a prompt is declined, so check the result first.
    /// </summary>
    public bool m_daylight_calibration;

    public cCalibrationSelectDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Hides Form.ShowDialog with new, so a call through a Form-typed reference skips the reset and
    /// the prompts.
    /// </summary>
    public new DialogResult ShowDialog()
    {
      m_daylight_calibration = false;
      InfoIconLabel.Image = SystemIcons.Information.ToBitmap();
      DialogResult dialog_result = base.ShowDialog();
      if (dialog_result == DialogResult.OK)
      {
        // Starts as Cancel, so a No at either prompt is returned as Cancel.
        dialog_result = DialogResult.Cancel;
        if (MessageBox.Show(cLanguageHandler.GetLanguageItem("SELECT_CALIBRATION_TXT_5"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
        {
          if (MessageBox.Show(cLanguageHandler.GetLanguageItem("SELECT_CALIBRATION_TXT_6"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
          {
            dialog_result = DialogResult.OK;
          }          
        }
      }
      return dialog_result;
    }

    private void DaylightButton_Click(object sender, EventArgs e)
    {
      m_daylight_calibration = true;
      DialogResult = DialogResult.OK;
      this.Close();
    }

    private void ArtificialLightButton_Click(object sender, EventArgs e)
    {
      m_daylight_calibration = false;
      DialogResult = DialogResult.OK;
      this.Close();
    }

    private void cCalibrationSelectDialog_Shown(object sender, EventArgs e)
    {
      DaylightButton.Focus();
    }
  }
}
