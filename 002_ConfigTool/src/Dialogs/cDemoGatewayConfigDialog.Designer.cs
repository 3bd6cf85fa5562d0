namespace Config_Tool.Dialogs
{
  partial class cDemoGatewayConfigDialog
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
      this.CommunicationSelectGroup = new System.Windows.Forms.GroupBox();
      this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
      this.OKButton = new System.Windows.Forms.Button();
      this.AbortButton = new System.Windows.Forms.Button();
      this.CommunicationSelectGroup.SuspendLayout();
      this.SuspendLayout();
      // 
      // CommunicationSelectGroup
      // 
      this.CommunicationSelectGroup.Controls.Add(this.propertyGrid1);
      this.CommunicationSelectGroup.Location = new System.Drawing.Point(12, 9);
      this.CommunicationSelectGroup.Name = "CommunicationSelectGroup";
      this.CommunicationSelectGroup.Size = new System.Drawing.Size(370, 526);
      this.CommunicationSelectGroup.TabIndex = 0;
      this.CommunicationSelectGroup.TabStop = false;
      this.CommunicationSelectGroup.Tag = "DEMO_TXT_1";
      this.CommunicationSelectGroup.Text = "Demo Gateway Parameters:";
      // 
      // propertyGrid1
      // 
      this.propertyGrid1.HelpVisible = false;
      this.propertyGrid1.Location = new System.Drawing.Point(6, 19);
      this.propertyGrid1.Name = "propertyGrid1";
      this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
      this.propertyGrid1.Size = new System.Drawing.Size(358, 501);
      this.propertyGrid1.TabIndex = 0;
      this.propertyGrid1.ToolbarVisible = false;
      // 
      // OKButton
      // 
      this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.OKButton.Location = new System.Drawing.Point(12, 541);
      this.OKButton.Name = "OKButton";
      this.OKButton.Size = new System.Drawing.Size(182, 23);
      this.OKButton.TabIndex = 1;
      this.OKButton.Tag = "DEMO_TXT_2";
      this.OKButton.Text = "OK";
      this.OKButton.UseVisualStyleBackColor = true;
      this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
      // 
      // AbortButton
      // 
      this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.AbortButton.Location = new System.Drawing.Point(200, 541);
      this.AbortButton.Name = "AbortButton";
      this.AbortButton.Size = new System.Drawing.Size(182, 23);
      this.AbortButton.TabIndex = 2;
      this.AbortButton.Tag = "DEMO_TXT_3";
      this.AbortButton.Text = "Abbrechen";
      this.AbortButton.UseVisualStyleBackColor = true;
      // 
      // cDemoGatewayConfigDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(394, 576);
      this.Controls.Add(this.AbortButton);
      this.Controls.Add(this.OKButton);
      this.Controls.Add(this.CommunicationSelectGroup);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "cDemoGatewayConfigDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Tag = "DEMO_TXT_0";
      this.Text = "Demo Gateway konfigurieren";
      this.Shown += new System.EventHandler(this.cDemoGatewayConfigDialog_Shown);
      this.CommunicationSelectGroup.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox CommunicationSelectGroup;
    private System.Windows.Forms.Button OKButton;
    private System.Windows.Forms.Button AbortButton;
    private System.Windows.Forms.PropertyGrid propertyGrid1;

  }
}
