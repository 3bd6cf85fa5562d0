namespace Config_Tool
{
	partial class cGUI
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGUI));
			this.GUIMenuStrip = new System.Windows.Forms.MenuStrip();
			this.MenuItem_File = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_Communication = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_Export = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_Close = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_Settings = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_ActivateConfigMode = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_ChangePassword = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_Language = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_Question = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_Help = new System.Windows.Forms.ToolStripMenuItem();
			this.StatusLabelConnection = new System.Windows.Forms.ToolStripStatusLabel();
			this.SplitLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.StatusLabelDevice = new System.Windows.Forms.ToolStripStatusLabel();
			this.GUIStatusStrip = new System.Windows.Forms.StatusStrip();
			this.SplitLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.SplitLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
			this.QueueIndicatorLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.OutputSelectionSplitButton = new System.Windows.Forms.ToolStripSplitButton();
			this.kanalBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.kanalAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStrip = new System.Windows.Forms.ToolStrip();
			this.MainframeTabControl = new Config_Tool.Controls.cTabControl();
			this.GUIMenuStrip.SuspendLayout();
			this.GUIStatusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// GUIMenuStrip
			// 
			this.GUIMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.MenuItem_File,
			this.MenuItem_Settings,
			this.MenuItem_Question});
			this.GUIMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.GUIMenuStrip.Name = "GUIMenuStrip";
			this.GUIMenuStrip.Size = new System.Drawing.Size(632, 24);
			this.GUIMenuStrip.TabIndex = 0;
			this.GUIMenuStrip.Text = "menuStrip1";
			// 
			// MenuItem_File
			// 
			this.MenuItem_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.MenuItem_Communication,
			this.MenuItem_Export,
			this.MenuItem_Close});
			this.MenuItem_File.Name = "MenuItem_File";
			this.MenuItem_File.Size = new System.Drawing.Size(46, 20);
			this.MenuItem_File.Tag = "GUI_TXT_1";
			this.MenuItem_File.Text = "Datei";
			// 
			// MenuItem_Communication
			// 
			this.MenuItem_Communication.Name = "MenuItem_Communication";
			this.MenuItem_Communication.Size = new System.Drawing.Size(160, 22);
			this.MenuItem_Communication.Tag = "GUI_TXT_2";
			this.MenuItem_Communication.Text = "Kommunikation";
			this.MenuItem_Communication.Click += new System.EventHandler(this.MenuItem_Communication_Click);
			// 
			// MenuItem_Export
			// 
			this.MenuItem_Export.Name = "MenuItem_Export";
			this.MenuItem_Export.Size = new System.Drawing.Size(160, 22);
			this.MenuItem_Export.Tag = "GUI_TXT_3";
			this.MenuItem_Export.Text = "Export";
			this.MenuItem_Export.Click += new System.EventHandler(this.MenuItem_Export_Click);
			// 
			// MenuItem_Close
			// 
			this.MenuItem_Close.Name = "MenuItem_Close";
			this.MenuItem_Close.Size = new System.Drawing.Size(160, 22);
			this.MenuItem_Close.Tag = "GUI_TXT_4";
			this.MenuItem_Close.Text = "Beenden";
			this.MenuItem_Close.Click += new System.EventHandler(this.MenuItem_Close_Click);
			// 
			// MenuItem_Settings
			// 
			this.MenuItem_Settings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.MenuItem_ActivateConfigMode,
			this.MenuItem_ChangePassword,
			this.MenuItem_Language});
			this.MenuItem_Settings.Name = "MenuItem_Settings";
			this.MenuItem_Settings.Size = new System.Drawing.Size(90, 20);
			this.MenuItem_Settings.Tag = "GUI_TXT_5";
			this.MenuItem_Settings.Text = "Einstellungen";
			// 
			// MenuItem_ActivateConfigMode
			// 
			this.MenuItem_ActivateConfigMode.AccessibleDescription = "False";
			this.MenuItem_ActivateConfigMode.Name = "MenuItem_ActivateConfigMode";
			this.MenuItem_ActivateConfigMode.Size = new System.Drawing.Size(243, 22);
			this.MenuItem_ActivateConfigMode.Tag = "GUI_TXT_6_AccessDesc";
			this.MenuItem_ActivateConfigMode.Text = "Konfigurationsmodus aktivieren";
			this.MenuItem_ActivateConfigMode.Click += new System.EventHandler(this.MenuItem_ActivateConfigMode_Click);
			// 
			// MenuItem_ChangePassword
			// 
			this.MenuItem_ChangePassword.Name = "MenuItem_ChangePassword";
			this.MenuItem_ChangePassword.Size = new System.Drawing.Size(243, 22);
			this.MenuItem_ChangePassword.Tag = "GUI_TXT_7";
			this.MenuItem_ChangePassword.Text = "Passwort ändern";
			this.MenuItem_ChangePassword.Click += new System.EventHandler(this.MenuItem_ChangePassword_Click);
			// 
			// MenuItem_Language
			// 
			this.MenuItem_Language.Name = "MenuItem_Language";
			this.MenuItem_Language.Size = new System.Drawing.Size(243, 22);
			this.MenuItem_Language.Tag = "GUI_TXT_8";
			this.MenuItem_Language.Text = "Sprache/Language";
			// 
			// MenuItem_Question
			// 
			this.MenuItem_Question.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.MenuItem_Help});
			this.MenuItem_Question.Name = "MenuItem_Question";
			this.MenuItem_Question.Size = new System.Drawing.Size(24, 20);
			this.MenuItem_Question.Tag = "GUI_TXT_9";
			this.MenuItem_Question.Text = "?";
			// 
			// MenuItem_Help
			// 
			this.MenuItem_Help.Name = "MenuItem_Help";
			this.MenuItem_Help.Size = new System.Drawing.Size(99, 22);
			this.MenuItem_Help.Tag = "GUI_TXT_10";
			this.MenuItem_Help.Text = "Help";
			this.MenuItem_Help.Click += new System.EventHandler(this.MenuItem_Help_Click);
			// 
			// StatusLabelConnection
			// 
			this.StatusLabelConnection.Name = "StatusLabelConnection";
			this.StatusLabelConnection.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.StatusLabelConnection.Size = new System.Drawing.Size(12, 19);
			this.StatusLabelConnection.Tag = "GUI_NOT_CONNECTED";
			this.StatusLabelConnection.Text = "-";
			// 
			// SplitLabel1
			// 
			this.SplitLabel1.AutoSize = false;
			this.SplitLabel1.Name = "SplitLabel1";
			this.SplitLabel1.Size = new System.Drawing.Size(10, 19);
			this.SplitLabel1.Text = "    ";
			// 
			// StatusLabelDevice
			// 
			this.StatusLabelDevice.Name = "StatusLabelDevice";
			this.StatusLabelDevice.Size = new System.Drawing.Size(12, 19);
			this.StatusLabelDevice.Text = "-";
			// 
			// GUIStatusStrip
			// 
			this.GUIStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.StatusLabelConnection,
			this.SplitLabel2,
			this.StatusLabelDevice,
			this.SplitLabel3,
			this.QueueIndicatorLabel,
			this.SplitLabel1,
			this.toolStripStatusLabel1,
			this.OutputSelectionSplitButton});
			this.GUIStatusStrip.Location = new System.Drawing.Point(0, 649);
			this.GUIStatusStrip.Name = "GUIStatusStrip";
			this.GUIStatusStrip.Size = new System.Drawing.Size(632, 24);
			this.GUIStatusStrip.TabIndex = 1;
			// 
			// SplitLabel2
			// 
			this.SplitLabel2.AutoSize = false;
			this.SplitLabel2.Name = "SplitLabel2";
			this.SplitLabel2.Size = new System.Drawing.Size(10, 19);
			this.SplitLabel2.Text = "    ";
			// 
			// SplitLabel3
			// 
			this.SplitLabel3.AutoSize = false;
			this.SplitLabel3.Name = "SplitLabel3";
			this.SplitLabel3.Size = new System.Drawing.Size(10, 19);
			this.SplitLabel3.Text = "    ";
			// 
			// QueueIndicatorLabel
			// 
			this.QueueIndicatorLabel.AutoSize = false;
			this.QueueIndicatorLabel.BackColor = System.Drawing.SystemColors.Control;
			this.QueueIndicatorLabel.Name = "QueueIndicatorLabel";
			this.QueueIndicatorLabel.Size = new System.Drawing.Size(100, 19);
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(400, 19);
			this.toolStripStatusLabel1.Spring = true;
			// 
			// OutputSelectionSplitButton
			// 
			this.OutputSelectionSplitButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.OutputSelectionSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.OutputSelectionSplitButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.kanalBToolStripMenuItem,
			this.kanalAToolStripMenuItem});
			this.OutputSelectionSplitButton.Image = ((System.Drawing.Image)(resources.GetObject("OutputSelectionSplitButton.Image")));
			this.OutputSelectionSplitButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.OutputSelectionSplitButton.Name = "OutputSelectionSplitButton";
			this.OutputSelectionSplitButton.Size = new System.Drawing.Size(63, 22);
			this.OutputSelectionSplitButton.Text = "Kanal A";
			this.OutputSelectionSplitButton.ButtonClick += new System.EventHandler(this.OutputSelectionSplitButton_ButtonClick);
			// 
			// kanalBToolStripMenuItem
			// 
			this.kanalBToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.kanalBToolStripMenuItem.Name = "kanalBToolStripMenuItem";
			this.kanalBToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
			this.kanalBToolStripMenuItem.Text = "Kanal B";
			// 
			// kanalAToolStripMenuItem
			// 
			this.kanalAToolStripMenuItem.Checked = true;
			this.kanalAToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.kanalAToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.kanalAToolStripMenuItem.Name = "kanalAToolStripMenuItem";
			this.kanalAToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
			this.kanalAToolStripMenuItem.Text = "Kanal A";
			// 
			// ToolStrip
			// 
			this.ToolStrip.AutoSize = false;
			this.ToolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.ToolStrip.Location = new System.Drawing.Point(0, 24);
			this.ToolStrip.Name = "ToolStrip";
			this.ToolStrip.Size = new System.Drawing.Size(632, 40);
			this.ToolStrip.TabIndex = 3;
			this.ToolStrip.Text = "ToolStrip";
			// 
			// MainframeTabControl
			// 
			this.MainframeTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainframeTabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.MainframeTabControl.ItemSize = new System.Drawing.Size(0, 20);
			this.MainframeTabControl.Location = new System.Drawing.Point(0, 64);
			this.MainframeTabControl.Name = "MainframeTabControl";
			this.MainframeTabControl.SelectedIndex = 0;
			this.MainframeTabControl.Size = new System.Drawing.Size(632, 585);
			this.MainframeTabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
			this.MainframeTabControl.TabIndex = 2;
			this.MainframeTabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.MainframeTabControl_Selected);
			this.MainframeTabControl.Deselected += new System.Windows.Forms.TabControlEventHandler(this.MainframeTabControl_Deselected);
			// 
			// cGUI
			// 
			this.AccessibleDescription = "";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(632, 673);
			this.Controls.Add(this.MainframeTabControl);
			this.Controls.Add(this.ToolStrip);
			this.Controls.Add(this.GUIMenuStrip);
			this.Controls.Add(this.GUIStatusStrip);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.GUIMenuStrip;
			this.MinimumSize = new System.Drawing.Size(640, 700);
			this.Name = "cGUI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Tag = "GUI_TXT_0_ProductVersion";
			this.Text = "DALI-Tool v2.0";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.cGUI_FormClosed);
			this.GUIMenuStrip.ResumeLayout(false);
			this.GUIMenuStrip.PerformLayout();
			this.GUIStatusStrip.ResumeLayout(false);
			this.GUIStatusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip GUIMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_File;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_Close;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_Communication;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_Export;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_Settings;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_ActivateConfigMode;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_ChangePassword;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_Language;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_Question;
		private Config_Tool.Controls.cTabControl MainframeTabControl;
		private System.Windows.Forms.ToolStripStatusLabel StatusLabelConnection;
		private System.Windows.Forms.ToolStripStatusLabel SplitLabel1;
		private System.Windows.Forms.ToolStripStatusLabel StatusLabelDevice;
		private System.Windows.Forms.StatusStrip GUIStatusStrip;
		private System.Windows.Forms.ToolStripSplitButton OutputSelectionSplitButton;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripMenuItem kanalBToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem kanalAToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem MenuItem_Help;
		private System.Windows.Forms.ToolStripStatusLabel SplitLabel2;
		private System.Windows.Forms.ToolStrip ToolStrip;
		private System.Windows.Forms.ToolStripStatusLabel QueueIndicatorLabel;
		private System.Windows.Forms.ToolStripStatusLabel SplitLabel3;
	}
}
