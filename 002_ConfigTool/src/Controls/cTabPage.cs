using System.Drawing;
using System.Windows.Forms;

namespace Config_Tool.Controls
{
    /// <summary>
    /// TabPage class that draws itself using double buffering.
    /// </summary>
    internal class cTabPage : TabPage
    {
        /// <summary>
        /// Color used to draw the tab header.
        /// </summary>
        public Color HeaderColor
        {
            get
            {
                return m_header_color;
            }
            set
            {
                m_header_color = value;
            }
        }

        private Color m_header_color = Color.Transparent;

        /// <summary>
        /// New instance initialized with default values.
        /// </summary>
        public cTabPage()
        {
            DoubleBuffered = true;
            // Together with AllPaintingInWmPaint and UserPaint, this draws the page into an
            // off-screen buffer, which is what avoids flicker.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// New instance initialized with the specified tab page name and header color.
        /// </summary>
        /// <param name="name">Name of the tab page.</param>
        /// <param name="header_color">Color used to draw the tab header.</param>
        public cTabPage(string name, Color header_color)
        {
            // Only the parameterless constructor sets the extra control styles; this one sets
            // DoubleBuffered alone.
            DoubleBuffered = true;
            Text = name;
            HeaderColor = header_color;
        }

        /// <summary>
        /// New instance initialized with the children control.
        /// </summary>
        /// <param name="c">Control that is added as the first child of the tab page control.</param>
        /// <param name="docking_style">Specifies the border of the parent control to which the control should stick to and resize with.</param>
        /// <param name="auto_scroll">Automatically shows the scroll bars if any children controls are outside of the tab page boundary.</param>
        /// <param name="header_color">Color used to draw the tab header.</param>
        public cTabPage(Control c, DockStyle docking_style, bool auto_scroll, Color header_color)
        {
            DoubleBuffered = true;
            // Docking is set before the control is added, so the control is laid out once with its
            // final docking style.
            c.Dock = docking_style;
            Controls.Add(c);
            HeaderColor = header_color;
            AutoScroll = auto_scroll;
        }

        /// <summary>
        /// Text displayed in the tab header.
        /// </summary>
        public override string Text
        {
            get
            {
                // Once a child is hosted, the caption is read from the first child, so changes to
                // that control's text show up in the tab header.
                if (Controls.Count > 0) return Controls[0].Text;
                else return base.Text;
            }
            set
            {
                // Writes go to both the first child and the base, so the header keeps the value
                // after the last child is removed.
                if (Controls.Count > 0) Controls[0].Text = value;
                base.Text = value;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Only the first child added drives the caption; later children leave the text alone.
            if (Controls.Count == 1) Text = e.Control.Text;
            base.OnControlAdded(e);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // When the last child is removed, its text is kept as the page's own caption.
            if (Controls.Count == 0) Text = e.Control.Text;
            base.OnControlRemoved(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
