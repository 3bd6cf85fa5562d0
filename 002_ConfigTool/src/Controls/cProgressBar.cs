/*
 * A ProgressBar subclass that paints itself in layers: an inset background, a gradient strip at
 * the right end of the track, a fill scaled to Value, a gradient strip at the right end of that
 * fill, and finally Text over the whole bar. Each appearance property stores its field and calls
 * Invalidate, so any change is repainted through OnPaint. OnPaint reads every field fresh on each
 * pass. The two highlight widths are pixel counts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Config_Tool.Controls
{
    public class cProgressBar : ProgressBar
    {
        private Color m_text_color = Color.Black;
        /// <summary>
        /// Font for the drawn Text; OnPaint uses this field and never the control's own Font
        /// property.
        /// </summary>
        private Font m_text_font = new Font("Microsoft Sans Serif", 8.25f);

        /// <summary>
        /// Width in pixels of the gradient strip at the right end of the filled part; if the fill
        /// is not wider than this, the whole fill gets the gradient.
        /// </summary>
        private int m_highlight_width = 30;
        private Color m_highlight_color = Color.White;

        /// <summary>
        /// Width of the gradient strip at the right end of the whole track, drawn beneath the fill.
        /// </summary>
        private int m_bg_highlight_width = 30;
        private Color m_bg_highlight_color = Color.White;

        public cProgressBar() : base()
        {
            // UserPaint routes painting to OnPaint instead of the native bar, and double buffering
            // with AllPaintingInWmPaint draws all stacked layers off-screen in one pass so they do
            // not flicker.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true); // not really needed here; but anyway
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);       // Allow transparent backcolor
        }

        [Category("Darstellung")]
        [Description("The text that is displayed on the progress bar.")]
        [Browsable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Base Text is set first so the repaint queued by Invalidate draws the new string.
                base.Text = value;
                this.Invalidate();
            }
        }

        [Category("Darstellung")]
        [Description("The text color.")]
        [Browsable(true)]
        public Color TextColor
        {
            get
            {
                return m_text_color;
            }
            set
            {
                m_text_color = value;
                this.Invalidate();
            }
        }

        [Category("Darstellung")]
        [Description("The text font.")]
        [Browsable(true)]
        public Font TextFont
        {
            get
            {
                return m_text_font;
            }
            set
            {
                m_text_font = value;
                this.Invalidate();
            }
        }

        [Category("Darstellung")]
        [Description("The highlight width.")]
        [Browsable(true)]
        public int HighlightWidth
        {
            get
            {
                return m_highlight_width;
            }
            set
            {
                m_highlight_width = value;
                this.Invalidate();
            }
        }

        [Category("Darstellung")]
        [Description("The highlight color.")]
        [Browsable(true)]
        public Color HighlightColor
        {
            get
            {
                return m_highlight_color;
            }
            set
            {
                m_highlight_color = value;
                this.Invalidate();
            }
        }

        [Category("Darstellung")]
        [Description("The background highlight width.")]
        [Browsable(true)]
        public int BackgroundHighlightWidth
        {
            get
            {
                return m_bg_highlight_width;
            }
            set
            {
                m_bg_highlight_width = value;
                this.Invalidate();
            }
        }

        [Category("Darstellung")]
        [Description("The background highlight color.")]
        [Browsable(true)]
        public Color BackgroundHighlightColor
        {
            get
            {
                return m_bg_highlight_color;
            }
            set
            {
                m_bg_highlight_color = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Inner box inset one pixel from every edge; for example, a 200x20 client area gives
            // (1,1,198,18). The fill and text layers rebuild this box from the client area.
            RectangleF rect = new RectangleF(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2);
            using (Brush b = new SolidBrush(this.BackColor))
            {
                e.Graphics.FillRectangle(b, rect);
            }

            // Background
            RectangleF bg_highlight_rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            // The strip is moved to the right end only when the track is wider than it; otherwise
            // the gradient covers the whole track. For example, a track width of 198 with a strip
            // of 30 gives X = 1+198-30 = 169 and a width of 30.
            if (bg_highlight_rect.Width - this.BackgroundHighlightWidth > 0)
            {
                bg_highlight_rect.X = bg_highlight_rect.Right - this.BackgroundHighlightWidth;
                bg_highlight_rect.Width = this.BackgroundHighlightWidth;
            }
            if (bg_highlight_rect.Width > 0)
            {
                // The gradient runs horizontally from BackColor on the left to the highlight color
                // on the right, starting one pixel left of the strip.
                using (Brush b = new LinearGradientBrush(new PointF(bg_highlight_rect.Left - 1, 0), new PointF(bg_highlight_rect.Right, 0), this.BackColor, this.BackgroundHighlightColor))
                {
                    e.Graphics.FillRectangle(b, bg_highlight_rect);
                }
            }

            // Foreground
            rect = new RectangleF(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2);
            // If Maximum is not above Minimum, the fill keeps the full width. For example, Minimum
            // 0, Maximum 100, Value 25 and an inner width of 198 give a fill 49.5 pixels wide.
            if (this.Maximum > this.Minimum)
                rect.Width *= (Convert.ToSingle(this.Value - this.Minimum) / Convert.ToSingle(this.Maximum - this.Minimum));
            using (Brush b = new SolidBrush(this.ForeColor))
            {
                e.Graphics.FillRectangle(b, rect);
            }

            RectangleF highlight_rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            // The fill highlight sits at the fill's right edge: a fill width of 49.5 with
            // HighlightWidth 30 starts at 1+49.5-30 = 20.5. At Value equal to Minimum the width is
            // 0 and nothing is drawn.
            if (highlight_rect.Width - this.HighlightWidth > 0)
            {
                highlight_rect.X = rect.Right - this.HighlightWidth;
                highlight_rect.Width = this.HighlightWidth;
            }
            if (highlight_rect.Width > 0)
            {
                using (Brush b = new LinearGradientBrush(new PointF(highlight_rect.Left - 1, 0), new PointF(highlight_rect.Right, 0), this.ForeColor, this.HighlightColor))
                {
                    e.Graphics.FillRectangle(b, highlight_rect);
                }
            }

            // The text uses the full inner box whatever the Value is, left-aligned and vertically
            // centered. It is painted last so it stays on top of both fills.
            rect = new RectangleF(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            using (Brush b = new SolidBrush(this.TextColor))
            {
                e.Graphics.DrawString(this.Text, this.TextFont, b, rect, format);
            }
            format.Dispose();
        }
    }
}
