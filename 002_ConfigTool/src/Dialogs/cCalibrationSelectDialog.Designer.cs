namespace Config_Tool.Dialogs
{
  partial class cCalibrationSelectDialog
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
      this.DaylightButton = new System.Windows.Forms.Button();
      this.ArtificialLightButton = new System.Windows.Forms.Button();
      this.CalibratenTextLabel = new System.Windows.Forms.Label();
      this.AbortButton = new System.Windows.Forms.Button();
      this.InfoIconLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // DaylightButton
      // 
      this.DaylightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.DaylightButton.Location = new System.Drawing.Point(12, 56);
      this.DaylightButton.Name = "DaylightButton";
      this.DaylightButton.Size = new System.Drawing.Size(120, 23);
      this.DaylightButton.TabIndex = 2;
      this.DaylightButton.Tag = "SELECT_CALIBRATION_TXT_2";
      this.DaylightButton.Text = "Tageslicht";
      this.DaylightButton.UseVisualStyleBackColor = true;
      this.DaylightButton.Click += new System.EventHandler(this.DaylightButton_Click);
      // 
      // ArtificialLightButton
      // 
      this.ArtificialLightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.ArtificialLightButton.Location = new System.Drawing.Point(137, 56);
      this.ArtificialLightButton.Name = "ArtificialLightButton";
      this.ArtificialLightButton.Size = new System.Drawing.Size(120, 23);
      this.ArtificialLightButton.TabIndex = 3;
      this.ArtificialLightButton.Tag = "SELECT_CALIBRATION_TXT_3";
      this.ArtificialLightButton.Text = "Kunstlicht";
      this.ArtificialLightButton.UseVisualStyleBackColor = true;
      this.ArtificialLightButton.Click += new System.EventHandler(this.ArtificialLightButton_Click);
      // 
      // CalibratenTextLabel
      // 
      this.CalibratenTextLabel.AutoSize = true;
      this.CalibratenTextLabel.Location = new System.Drawing.Point(59, 18);
      this.CalibratenTextLabel.Name = "CalibratenTextLabel";
      this.CalibratenTextLabel.Size = new System.Drawing.Size(182, 13);
      this.CalibratenTextLabel.TabIndex = 1;
      this.CalibratenTextLabel.Tag = "SELECT_CALIBRATION_TXT_1";
      this.CalibratenTextLabel.Text = "Bitte wählen Sie den Abgleichmodus.";
      // 
      // AbortButton
      // 
      this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.AbortButton.Location = new System.Drawing.Point(262, 56);
      this.AbortButton.Name = "AbortButton";
      this.AbortButton.Size = new System.Drawing.Size(120, 23);
      this.AbortButton.TabIndex = 4;
      this.AbortButton.Tag = "SELECT_CALIBRATION_TXT_4";
      this.AbortButton.Text = "Abbrechen";
      this.AbortButton.UseVisualStyleBackColor = true;
      // 
      // InfoIconLabel
      // 
      this.InfoIconLabel.Location = new System.Drawing.Point(12, 9);
      this.InfoIconLabel.Name = "InfoIconLabel";
      this.InfoIconLabel.Size = new System.Drawing.Size(35, 36);
      this.InfoIconLabel.TabIndex = 0;
      // 
      // cCalibrationSelectDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(394, 91);
      this.Controls.Add(this.InfoIconLabel);
      this.Controls.Add(this.AbortButton);
      this.Controls.Add(this.CalibratenTextLabel);
      this.Controls.Add(this.ArtificialLightButton);
      this.Controls.Add(this.DaylightButton);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "cCalibrationSelectDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Tag = "SELECT_CALIBRATION_TXT_0";
      this.Text = "Abgleich freigeben";
      this.Shown += new System.EventHandler(this.cCalibrationSelectDialog_Shown);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Button DaylightButton;
    private System.Windows.Forms.Button ArtificialLightButton;
    private System.Windows.Forms.Label CalibratenTextLabel;
    private System.Windows.Forms.Button AbortButton;
    private System.Windows.Forms.Label InfoIconLabel;

  }
}
