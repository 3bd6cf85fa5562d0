/*
 * Changes the application password: the old password must match the stored hash, and the new one
 * must be typed twice identically. ShowDialog snapshots cApplicationHub.PasswordHash and clears
 * the boxes. OKButton_Click validates the input and closes with OK. Only then does ShowDialog hash
 * the new text and write it back.
 */
using System;
using System.Windows.Forms;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Dialogs
{
  public partial class cChangePasswordDialog : Form
  {
    /// <summary>
    /// Captured by ShowDialog before the form opens; OKButton_Click checks the old password against
    /// this snapshot.
    /// </summary>
    private string m_old_password_hash = "";

    public cChangePasswordDialog()
    {
      InitializeComponent();
    }

    public new DialogResult ShowDialog()
    {
      m_old_password_hash = cApplicationHub.PasswordHash;
      OldPasswordText.Text = "";
      NewPasswordText.Text = "";
      NewPasswordRepeatText.Text = "";
      DialogResult dialog_result = base.ShowDialog();
      if (dialog_result == DialogResult.OK)
      {
        // Runs only after OKButton_Click accepted the input; Cancel leaves the stored hash
        // unchanged.
        cApplicationHub.PasswordHash = cApplicationHub.GetPasswordHash(NewPasswordText.Text);
      }
      return dialog_result;
    }

    private void OKButton_Click(object sender, EventArgs e)
    {
      if (cApplicationHub.ComparePassword(OldPasswordText.Text, m_old_password_hash) == true)
      {
        // This is plain string equality, so two empty boxes count as matching.
        if (NewPasswordText.Text == NewPasswordRepeatText.Text)
        {
          DialogResult = DialogResult.OK;
          this.Close();
        }
        else
        {
          // The dialog stays open, and focus and selection move to the box that must be retyped.
          MessageBox.Show(cLanguageHandler.GetLanguageItem("PASS_TXT_6"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          NewPasswordText.Focus();
          NewPasswordText.SelectAll();
        }
      }
      else
      {
        MessageBox.Show(cLanguageHandler.GetLanguageItem("PASS_TXT_5"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        OldPasswordText.Focus();
        OldPasswordText.SelectAll();
      }
    }

    private void cChangePasswordDialog_Shown(object sender, EventArgs e)
    {
      OldPasswordText.Focus();
    }
  }
}
