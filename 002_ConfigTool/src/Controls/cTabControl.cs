/*
 * Tab control that paints through an off-screen bitmap and draws its own tab headers. OnPaint lets
 * the native control render into m_buffer via DrawToBitmap over a background cleared to the
 * parent's color, then copies the bitmap to the screen in one call. OnResize keeps that buffer
 * matched to the control size. OnDrawItem fills each header, with a colored band and fade for a
 * cTabPage with a HeaderColor, and centers the page text, bold for the selected tab. BeginUpdate
 * and EndUpdate bracket batch changes: while the lock is set both paint paths draw nothing, and
 * EndUpdate repaints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Controls
{
    class cTabControl : TabControl
    {
        /// <summary>
        /// Brush in the default control color, used to fill headers that have no color of their own
        /// and as the end color of the header fade; one instance lives as long as the control.
        /// </summary>
        private SolidBrush m_back_brush_default = new SolidBrush(Control.DefaultBackColor);
        /// <summary>
        /// Off-screen image the control renders into, sized Width x Height; replaced on each
        /// non-zero resize and created lazily in OnPaint if no resize came first.
        /// </summary>
        private Bitmap m_buffer;
        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate; while true, OnPaint and OnDrawItem return
        /// without drawing anything.
        /// </summary>
        private bool m_update_lock = false;

        public cTabControl() : base()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Skipped while locked and whenever either dimension is zero, since a Bitmap of zero
            // width or height cannot be created.
            if (!m_update_lock && Width > 0 && Height > 0)
            {
                // UserPaint is switched off for this block so the base control draws natively,
                // including into the DrawToBitmap capture below, and is switched back on at its
                // end.
                SetStyle(ControlStyles.UserPaint, false);

                base.OnPaint(e);

                // Bitmap vor dem Ersten aufruf erstellen, da das TCC außerhalb von OnPaint gezeichnet wird (sehen aus wie Buttons)
                if (m_buffer == null)
                {
                    m_buffer = new Bitmap(Width, Height);
                }

                Rectangle tab_rectangle = ClientRectangle;
                Graphics buffergraphics = Graphics.FromImage(m_buffer);
                // Clearing to the parent's background, or the system control color without a
                // parent, makes any pixels the capture leaves uncovered match the surroundings.
                if (Parent != null)
                {
                    buffergraphics.Clear(Parent.BackColor);
                }
                else
                {
                    buffergraphics.Clear(Color.FromKnownColor(KnownColor.Control));
                }
                buffergraphics.Dispose();
                if (tab_rectangle.Width > 0 && tab_rectangle.Height > 0)
                {
                    // Only the client-area height is captured; if the client area is empty the
                    // capture is skipped and just the cleared background reaches the screen.
                    DrawToBitmap(m_buffer, new Rectangle(0, 0, Width, tab_rectangle.Height));
                }

                e.Graphics.DrawImageUnscaled(m_buffer, 0, 0);
                SetStyle(ControlStyles.UserPaint, true);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (Width > 0 && Height > 0)
            {
                // A new bitmap is needed on every resize because the buffer must match the client
                // size; a zero-sized bitmap would throw, so that case keeps the old buffer. The
                // old buffer is released first.
                if (m_buffer != null)
                {
                    m_buffer.Dispose();
                }
                m_buffer = new Bitmap(Width, Height);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (!m_update_lock)
            {
                base.OnDrawItem(e);

                TabPage tab_page = TabPages[e.Index];
                if (tab_page != null)
                {
                    SolidBrush back_brush = new SolidBrush(tab_page.BackColor);
                    bool use_default_color = true;
                    // Only a page whose exact type is cTabPage (a subclass fails the GetType test)
                    // with a HeaderColor other than Transparent gets a colored header; every other
                    // page is filled with the default brush.
                    if (tab_page.GetType() == typeof(cTabPage) && ((cTabPage)tab_page).HeaderColor != Color.Transparent)
                    {
                        back_brush.Dispose();
                        back_brush = new SolidBrush(((cTabPage)tab_page).HeaderColor);
                        use_default_color = false;
                    }

                    if (use_default_color)
                    {
                        e.Graphics.FillRectangle(m_back_brush_default, e.Bounds);
                    }
                    else
                    {
                        // Selektierter Rahmen um den Text
                        Rectangle bounds;
                        // The selected header is filled one pixel shorter and the others two
                        // pixels taller; with a Bounds height of 20 the fill is 19 for the
                        // selected tab and 22 for the rest.
                        if (e.Index == SelectedIndex)
                        {
                            bounds = new Rectangle(e.Bounds.X, e.Bounds.Y,
                                                   e.Bounds.Width,
                                                   e.Bounds.Height - 1);
                        }
                        else
                        {
                            bounds = new Rectangle(e.Bounds.X, e.Bounds.Y,
                                                   e.Bounds.Width,
                                                   e.Bounds.Height + 2);
                        }
                        e.Graphics.FillRectangle(back_brush, bounds);

                        // The bottom 7 pixels of that fill get a vertical fade from the header
                        // color to the default color; for a selected tab at Y=0 with fill height
                        // 19, the band covers Y=12 to 19 and the gradient starts one pixel above
                        // it.
                        bounds = new Rectangle(bounds.X, bounds.Y + bounds.Height - 7, bounds.Width, 7);
                        LinearGradientBrush gb = new LinearGradientBrush(new Point(0, bounds.Top - 1), new Point(0, bounds.Bottom), back_brush.Color, m_back_brush_default.Color);
                        e.Graphics.FillRectangle(gb, bounds);
                        gb.Dispose();
                    }

                    // TabPage Text
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    Brush fb = new SolidBrush(tab_page.ForeColor);
                    Font f = e.Font;
                    // Only the selected tab gets a newly created bold Font; otherwise f is the
                    // event's own font, which this method does not dispose.
                    if (e.Index == SelectedIndex)
                    {
                        f = new Font(e.Font, FontStyle.Bold);
                    }
                    // The text rectangle is 2 pixels wider on each side and 5 pixels lower than
                    // the header bounds, and the text is centered horizontally in it.
                    Rectangle bounds_new = new Rectangle(e.Bounds.X - 2, e.Bounds.Y + 5, e.Bounds.Width + 4, e.Bounds.Height);
                    e.Graphics.DrawString(tab_page.Text, f, fb, bounds_new, sf);

                    sf.Dispose();
                    // The font is disposed only in the selected case because only then was it
                    // created here; both brushes are disposed in either case.
                    if (e.Index == SelectedIndex)
                    {
                        f.Dispose();
                        back_brush.Dispose();
                        fb.Dispose();
                    }
                    else
                    {
                        back_brush.Dispose();
                        fb.Dispose();
                    }
                }
            }
        }

        public void BeginUpdate()
        {
            m_update_lock = true;
        }

        /// <summary>
        /// Clears the lock and invalidates, so the control repaints once with everything changed
        /// while locked.
        /// </summary>
        public void EndUpdate()
        {
            m_update_lock = false;
            Invalidate();
        }

        /// <summary>
        /// Setting every page's text again makes the control lay out and redraw the headers, for
        /// instance after their text has changed. Assigning a page to its own slot instead fails
        /// on Mono ("Not a child control").
        /// </summary>
        public void UpdateTabHeaders()
        {
            // Pages are first copied to a list, and the loop is bounded by both counts, so
            // reassigning texts walks a fixed snapshot of the pages.
            List<TabPage> save_list = new List<TabPage>();
            foreach (TabPage tab_page in TabPages)
            {
                save_list.Add(tab_page);
            }
            for (int i = 0; i < TabPages.Count && i < save_list.Count; i++)
            {
                save_list[i].Text = save_list[i].Text;
            }

            Invalidate();
        }

        public void UpdateTabHeader(TabPage update_page)
        {
            // IndexOf gives -1 for a page that is not in this control, so only own pages are
            // refreshed and invalidated.
            int tab_index = TabPages.IndexOf(update_page);
            if (tab_index >= 0 && tab_index < TabPages.Count)
            {
                update_page.Text = update_page.Text;

                Invalidate();
            }
        }
    }
}
