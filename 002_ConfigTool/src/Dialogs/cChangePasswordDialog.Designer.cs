namespace Config_Tool.Dialogs
{
  partial class cChangePasswordDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

 
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.OldPasswordEnterGroup = new System.Windows.Forms.GroupBox();
      this.OldPasswordText = new System.Windows.Forms.TextBox();
      this.OKButton = new System.Windows.Forms.Button();
      this.AbortButton = new System.Windows.Forms.Button();
      this.NewPasswordEnterGroup = new System.Windows.Forms.GroupBox();
      this.NewPasswordRepeatText = new System.Windows.Forms.TextBox();
      this.NewPasswordText = new System.Windows.Forms.TextBox();
      this.OldPasswordEnterGroup.SuspendLayout();
      this.NewPasswordEnterGroup.SuspendLayout();
      this.SuspendLayout();
      // 
      // OldPasswordEnterGroup
      // 
      this.OldPasswordEnterGroup.Controls.Add(this.OldPasswordText);
      this.OldPasswordEnterGroup.Location = new System.Drawing.Point(12, 9);
      this.OldPasswordEnterGroup.Name = "OldPasswordEnterGroup";
      this.OldPasswordEnterGroup.Size = new System.Drawing.Size(370, 56);
      this.OldPasswordEnterGroup.TabIndex = 0;
      this.OldPasswordEnterGroup.TabStop = false;
      this.OldPasswordEnterGroup.Tag = "PASS_TXT_1";
      this.OldPasswordEnterGroup.Text = "Altes Passwort eingeben:";
      // 
      // OldPasswordText
      // 
      this.OldPasswordText.Font = new System.Drawing.Font("Arial", 14.25F);
      this.OldPasswordText.Location = new System.Drawing.Point(6, 19);
      this.OldPasswordText.Name = "OldPasswordText";
      this.OldPasswordText.PasswordChar = '*';
      this.OldPasswordText.Size = new System.Drawing.Size(358, 29);
      this.OldPasswordText.TabIndex = 0;
      this.OldPasswordText.Tag = "";
      // 
      // OKButton
      // 
      this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.OKButton.Location = new System.Drawing.Point(12, 170);
      this.OKButton.Name = "OKButton";
      this.OKButton.Size = new System.Drawing.Size(182, 23);
      this.OKButton.TabIndex = 2;
      this.OKButton.Tag = "PASS_TXT_3";
      this.OKButton.Text = "OK";
      this.OKButton.UseVisualStyleBackColor = true;
      this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
      // 
      // AbortButton
      // 
      this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.AbortButton.Location = new System.Drawing.Point(200, 170);
      this.AbortButton.Name = "AbortButton";
      this.AbortButton.Size = new System.Drawing.Size(182, 23);
      this.AbortButton.TabIndex = 3;
      this.AbortButton.Tag = "PASS_TXT_4";
      this.AbortButton.Text = "Abbrechen";
      this.AbortButton.UseVisualStyleBackColor = true;
      // 
      // NewPasswordEnterGroup
      // 
      this.NewPasswordEnterGroup.Controls.Add(this.NewPasswordRepeatText);
      this.NewPasswordEnterGroup.Controls.Add(this.NewPasswordText);
      this.NewPasswordEnterGroup.Location = new System.Drawing.Point(12, 71);
      this.NewPasswordEnterGroup.Name = "NewPasswordEnterGroup";
      this.NewPasswordEnterGroup.Size = new System.Drawing.Size(370, 91);
      this.NewPasswordEnterGroup.TabIndex = 1;
      this.NewPasswordEnterGroup.TabStop = false;
      this.NewPasswordEnterGroup.Tag = "PASS_TXT_2";
      this.NewPasswordEnterGroup.Text = "Neues Passwort eingeben und wiederholen:";
      // 
      // NewPasswordRepeatText
      // 
      this.NewPasswordRepeatText.Font = new System.Drawing.Font("Arial", 14.25F);
      this.NewPasswordRepeatText.Location = new System.Drawing.Point(6, 54);
      this.NewPasswordRepeatText.Name = "NewPasswordRepeatText";
      this.NewPasswordRepeatText.PasswordChar = '*';
      this.NewPasswordRepeatText.Size = new System.Drawing.Size(358, 29);
      this.NewPasswordRepeatText.TabIndex = 1;
      this.NewPasswordRepeatText.Tag = "";
      // 
      // NewPasswordText
      // 
      this.NewPasswordText.Font = new System.Drawing.Font("Arial", 14.25F);
      this.NewPasswordText.Location = new System.Drawing.Point(6, 19);
      this.NewPasswordText.Name = "NewPasswordText";
      this.NewPasswordText.PasswordChar = '*';
      this.NewPasswordText.Size = new System.Drawing.Size(358, 29);
      this.NewPasswordText.TabIndex = 0;
      this.NewPasswordText.Tag = "";
      // 
      // cChangePasswordDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(394, 205);
      this.Controls.Add(this.AbortButton);
      this.Controls.Add(this.OKButton);
      this.Controls.Add(this.NewPasswordEnterGroup);
      this.Controls.Add(this.OldPasswordEnterGroup);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "cChangePasswordDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Tag = "PASS_TXT_0";
      this.Text = "Passwort ändern";
      this.Shown += new System.EventHandler(this.cChangePasswordDialog_Shown);
      this.OldPasswordEnterGroup.ResumeLayout(false);
      this.OldPasswordEnterGroup.PerformLayout();
      this.NewPasswordEnterGroup.ResumeLayout(false);
      this.NewPasswordEnterGroup.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox OldPasswordEnterGroup;
    private System.Windows.Forms.Button OKButton;
    private System.Windows.Forms.Button AbortButton;
    private System.Windows.Forms.TextBox OldPasswordText;
    private System.Windows.Forms.GroupBox NewPasswordEnterGroup;
    private System.Windows.Forms.TextBox NewPasswordRepeatText;
    private System.Windows.Forms.TextBox NewPasswordText;

  }
}
