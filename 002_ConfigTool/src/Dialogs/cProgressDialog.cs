/*
 * Shows a small topmost modal progress bar that a worker reports into through m_callback, passing
 * an object array whose first element is a double percentage and whose optional second element is
 * either a status string or an int abort code. The callback stores these under m_progress_lock.
 * Once the window handle exists and the timer runs, it also asks the UI thread through Invoke to
 * refresh. A 200 ms Windows Forms timer repaints the bar and animates dots in the caption. When it
 * sees the finished or error state, it counts down a few ticks and then closes the dialog with OK
 * or Abort, and the abort button sets the same abort state from the user side.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using SupportLibrary.Numbers;

namespace Config_Tool.Dialogs
{
    public class cProgressDialog : System.Windows.Forms.Form
    {
        #region Variables

        // Constants

        private const int MAX_DOT_CNT = 3;
        /// <summary>
        /// Number of extra end-state or error-state ticks that TimerTick lets pass before it closes
        /// the dialog, so the final colour and text stay visible briefly.
        /// </summary>
        private const int CLOSING_COUNTDOWN_VALUE = 3;
        private const int PROGRESS_UPDATE_RATE = 200;

        // Public

        public double m_progress_value;
        /// <summary>
        /// Optional status text drawn inside the bar in place of the percentage; null falls back to
        /// showing the percentage.
        /// </summary>
        public String m_progress_text;

        public String m_abort_text = "";
        public String m_abort_caption = "";
        /// <summary>
        /// -1 means not aborted; any value of 0 or more marks the aborted state. It is set by the
        /// callback or by the abort button (0), and once set it is kept.
        /// </summary>
        public int m_abort_type = -1;

        /// <summary>
        /// Handed to the worker; the constructor binds it to ProgressCallback, which may run on a
        /// thread other than the UI thread.
        /// </summary>
        public SupportLibrary.Delegates.dVoidMethodObjectArray m_callback;
        
        // Local

        private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Guards the progress fields and DialogResult between the worker calling m_callback and
        /// the UI thread running TimerTick and AbortButton_Click.
        /// </summary>
        private object m_progress_lock = new object();

        /// <summary>
        /// When true, reported values below the current one are ignored so the bar never moves
        /// backwards.
        /// </summary>
        private bool m_progress_step_back_protection;
        private bool m_color_fade;
        /// <summary>
        /// Dot count for the caption animation, cycling 0, 1, 2, 3 with each SetLabelText call.
        /// </summary>
        private int m_dot_cnt;
        private int m_closing_countdown;
        
        #endregion

        #region Windows Designer Variables

        private IContainer components;
        private Controls.cProgressBar ProgressBar;
        private Button AbortButton;
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the dialog in its running state. progress_step_back_protection and color_fade
        /// choose the update behaviour, and an empty abort_text makes the abort button close
        /// without asking.
        /// </summary>
        public cProgressDialog(bool progress_step_back_protection, bool color_fade, bool show_abort_button, String abort_text, String abort_caption)
		{
			InitializeComponent();
            m_progress_value = 0;

            m_abort_type = -1;

            m_callback = new SupportLibrary.Delegates.dVoidMethodObjectArray(ProgressCallback);
            m_progress_step_back_protection = progress_step_back_protection;
            m_color_fade = color_fade;

            // Start colour that UpdateProgress fades from when color_fade is on.
            ProgressBar.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Highlight);
            ProgressBar.Value = 0;

            SetLabelText();

            m_closing_countdown = 0;

            AbortButton.Visible = show_abort_button;
            AbortButton.Enabled = show_abort_button;
            m_abort_text = abort_text;
            m_abort_caption = abort_caption;
		}

		/// <summary>
		/// If the worker already finished or failed before display, the result is returned at once
		/// and the window is never shown. Otherwise the timer starts and the call blocks until
		/// TimerTick or the abort button closes the form.
		/// </summary>
		public DialogResult ShowDialog()
		{
            if(m_progress_value < 0 || m_abort_type > -1)
            {
                return DialogResult.Abort;
            }

            if(m_progress_value >= 100)
            {
                return DialogResult.OK;
            }

            // Reset here so the closing countdown only starts once the dialog is being shown.
            m_closing_countdown = CLOSING_COUNTDOWN_VALUE;

            m_timer.Tick += new System.EventHandler(TimerTick);
            m_timer.Interval = PROGRESS_UPDATE_RATE;
            m_timer.Start();

			return base.ShowDialog();
		}
        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on the worker's thread. Example: {42.0, "Writing"} sets value 42 and the text.
        /// {50.0, 3} sets 50 and records abort code 3 unless a code is already set. Values outside
        /// 0-100 leave the value unchanged.
        /// </summary>
        private void ProgressCallback(Object [] o)
        {
            Boolean refresh_l = false;

            lock(m_progress_lock)
            {
                // Once the dialog has ended with OK or Abort, later reports are dropped and no
                // refresh is requested.
                if(this.DialogResult != System.Windows.Forms.DialogResult.Abort &&
                    this.DialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    refresh_l = true;

                    try
                    {
                        // The unboxing cast needs a boxed double. A boxed int or any other type
                        // throws, and the catch stores -1, which TimerTick treats as the error
                        // state.
                        double value_l = (double)o[0];

                        // Range check

                        if(value_l >= 0d && value_l <= 100d)
                        {
                            // progress protection

                            if(m_progress_step_back_protection == true)
                            {
                                // With protection, a current value of 60 and a report of 55 leaves
                                // 60.
                                if(value_l > m_progress_value)
                                {
                                    m_progress_value = value_l;
                                }
                            }
                            else
                            {
                                m_progress_value = value_l;
                            }
                        }
                    }
                    catch
                    {
                        m_progress_value = -1;
                    }

                    if(o.Length > 1)
                    {
                        // The runtime type of the second element picks its meaning: a string is
                        // status text and an int is an abort code.
                        if(o[1].GetType() == typeof(String))
                        {
                            try
                            {
                                m_progress_text = (String)o[1];
                            }
                            catch
                            {
                                m_progress_text = null;
                            }
                        }
                        else if(o[1].GetType() == typeof(int))
                        {
                            // Only the first abort code reported is kept.
                            if(m_abort_type < 0)
                            {
                                try
                                {
                                    m_abort_type = (int)o[1];
                                }
                                catch
                                {
                                    m_abort_type = -1;
                                }
                            }
                        }
                    }
                }
            }

            // Refreshes at once on the UI thread instead of waiting for the next tick; this is
            // skipped before ShowDialog starts the timer. The Invoke is made outside the lock,
            // because TimerTick takes the same lock, and holding it here would block the UI thread
            // while this thread waits for it.
            if(refresh_l == true && m_timer.Enabled == true && this.IsHandleCreated == true)
            {
                // Only invoke if the handle has been created

                try
                {
                    this.Invoke(new EventHandler(TimerTick), new object [] { null, null });
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Maps the stored state onto the bar. The error state (value below 0 or an abort code set)
        /// and the finished state (100 or more) both fill the bar completely. Otherwise the value
        /// is rounded to a whole percent.
        /// </summary>
        private void UpdateProgress()
        {
            if(m_color_fade == true)
            {
                System.Drawing.Color color_l = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Highlight);

                int r = color_l.R;
                int g = color_l.G;
                int b = color_l.B;
            
                // Fades from Highlight toward white as progress grows; e.g. r=0 at 100 % gives
                // 255/180*100 ≈ 142. The error progress -1 would take a channel of 0 below 0, so
                // each channel is kept within 0-255. The end states override the colour afterwards.
                r = Convert.ToInt32(cNumbers.Round((255 -  r)/(double)180 * (m_progress_value) + r));
                g = Convert.ToInt32(cNumbers.Round((255 -  g)/(double)140 * (m_progress_value) + g));
                b = Convert.ToInt32(cNumbers.Round((255 -  b)/(double)120 * (m_progress_value) + b));
            
                ProgressBar.ForeColor = System.Drawing.Color.FromArgb(cNumbers.Clip(r, 255, 0), cNumbers.Clip(g, 255, 0), cNumbers.Clip(b, 255, 0));
            }

            if(m_progress_value < 0 || m_abort_type > -1)
            {
                if(m_color_fade == true)
                {
                    ProgressBar.ForeColor = System.Drawing.Color.Red;
                }

                ProgressBar.Value = 100;
            }
            else if(m_progress_value >= 100)
            {
                if(m_color_fade == true)
                {
                    ProgressBar.ForeColor = System.Drawing.Color.LimeGreen;
                }

                ProgressBar.Value = 100;
            }
            else
            {
                ProgressBar.Value = Convert.ToInt32(cNumbers.Round(m_progress_value));
            }

            SetLabelText();
        }

        /// <summary>
        /// Builds a four-character dot field, e.g. m_dot_cnt 2 gives two dots then two spaces, so
        /// the caption keeps its width while the dots cycle.
        /// </summary>
        private void SetLabelText()
        {
            String dot_text_l = "";
            
            for(int i = 0; i <= MAX_DOT_CNT; i++)
            {
                if(i < m_dot_cnt)
                {
                    dot_text_l = dot_text_l + ".";
                }
                else
                {
                    dot_text_l = dot_text_l + " ";
                }
            }

            m_dot_cnt++;
            
            if(m_dot_cnt > MAX_DOT_CNT)
            {
                m_dot_cnt = 0;
            }

            // The caption uses the bar's integer Value, which only follows m_progress_value after
            // UpdateProgress has set it.
            this.Text = ProgressBar.Value + " % " + dot_text_l;

            if(m_progress_text != null)
            {
                ProgressBar.Text = " " + m_progress_text;
            }
            else
            {
                ProgressBar.Text = ProgressBar.Value + " % ";
            }
        }

        /// <summary>
        /// Called both by the timer and through Invoke from ProgressCallback, so the countdown can
        /// run faster than every 200 ms while reports arrive. In the end or error state, each call
        /// decrements the countdown, and the call that finds it at zero closes the form. Starting
        /// from 3, that is the fourth such call.
        /// </summary>
        private void TimerTick(System.Object sender, System.EventArgs e)
        {
            lock(m_progress_lock)
            {
                UpdateProgress();

                if(m_progress_value < 0 || m_abort_type > -1)
                {
                    // Error

                    if(m_closing_countdown == 0)
                    {
                        m_timer.Stop();

                        this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                        this.Close();
                    }
                    else
                    {
                        m_closing_countdown--;
                    }
                }
                else if(m_progress_value >= 100)
                {
                    // End

                    if(m_closing_countdown == 0)
                    {
                        m_timer.Stop();

                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        this.Close();
                    }
                    else
                    {
                        m_closing_countdown--;
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Asks for confirmation only when abort text was given; otherwise the default Yes aborts
        /// directly.
        /// </summary>
        private void AbortButton_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DialogResult result_l = System.Windows.Forms.DialogResult.Yes;

            if(m_abort_text != "")
            {
                result_l = System.Windows.Forms.MessageBox.Show(m_abort_text, m_abort_caption, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }

            if(result_l == System.Windows.Forms.DialogResult.Yes)
            {
                m_timer.Stop();

                // Taken under the lock so ProgressCallback sees DialogResult Abort and stops
                // accepting reports.
                lock(m_progress_lock)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                    // Code 0 marks a user abort and is set only if the worker has not already
                    // reported a code.
                    if(m_abort_type < 0)
                    {
                        m_abort_type = 0;
                    }
                }
                this.Close();
            }
        }
        #region Windows Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.AbortButton = new System.Windows.Forms.Button();
            this.ProgressBar = new Config_Tool.Controls.cProgressBar();
            this.SuspendLayout();
            // 
            // AbortButton
            // 
            this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AbortButton.BackColor = System.Drawing.Color.Transparent;
            this.AbortButton.Location = new System.Drawing.Point(372, 1);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(21, 21);
            this.AbortButton.TabIndex = 1;
            this.AbortButton.Text = "X";
            this.AbortButton.UseVisualStyleBackColor = false;
            this.AbortButton.Click += new System.EventHandler(this.AbortButton_Click);
            // 
            // ProgressBar
            // 
            this.ProgressBar.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ProgressBar.BackgroundHighlightColor = System.Drawing.SystemColors.Control;
            this.ProgressBar.BackgroundHighlightWidth = 300;
            this.ProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ProgressBar.HighlightColor = System.Drawing.Color.LightSteelBlue;
            this.ProgressBar.HighlightWidth = 200;
            this.ProgressBar.Location = new System.Drawing.Point(0, 0);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Size = new System.Drawing.Size(394, 23);
            this.ProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ProgressBar.TabIndex = 0;
            this.ProgressBar.TextColor = System.Drawing.Color.White;
            this.ProgressBar.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            // 
            // cProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 23);
            this.ControlBox = false;
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.ProgressBar);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 60);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 25);
            this.Name = "cProgressDialog";
            this.RightToLeftLayout = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
