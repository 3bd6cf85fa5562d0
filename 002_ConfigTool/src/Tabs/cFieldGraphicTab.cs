/*
 * Draws the ballasts and groups of the gateway's selected output as a grid of square fields and
 * lets the user edit them with the mouse and a set of toolbar buttons. UpdateTab(true) rebuilds
 * the field lists from cTORRILOR.m_gateway.SelectedOutput, CalculateFieldSize gives each field its
 * rectangles and refreshes the gradient brushes, and OnPaint draws every field through
 * DrawBallastField and DrawGroupField. The mouse handlers keep the hover highlight and tooltip up
 * to date; in CONFIG mode they also select, change group membership and swap ballasts by drag and
 * drop, and a short timer lock blocks repeated clicks. The clear and reset buttons stop periodic
 * gateway updates, run one batch of commands and wait on it before restarting the updates. All
 * device state comes from the global gateway object; this control only keeps layout, hover and
 * drag state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORRILOR;
using TORRILOR.Gateway;

using SupportLibrary;
using SupportLibrary.LanguageHandler;

namespace Config_Tool.Tabs
{
    
    /// <summary>
    /// User control that paints the field grid itself rather than hosting child controls. Its mode,
    /// either STATUS or CONFIG, decides whether clicks edit anything and whether failures are
    /// coloured. The hover, drag and mouse-lock fields below are changed only by the mouse
    /// handlers, and OnPaint reads them back.
    /// </summary>
    public class cFieldGraphicTab : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Number of ballast fields per row before the grid wraps to the next row. In the vertical
        /// layout the groups use the same column count. With 20 ballasts and 8 columns there are
        /// (20 + 7) / 8 = 3 ballast rows.
        /// </summary>
        public const int DEFAULT_BALLAST_WRAPPING_NUMBER = 8;

        /// <summary>
        /// Holds the set of rectangles for one grid cell. The protected constructor means only the
        /// ballast and group subclasses create instances. All rectangles are in client coordinates
        /// and stay at their default values until SetArea is called.
        /// </summary>
        private class cField
        {
            /// <summary>
            /// Name text sits in a strip 20 px high along the bottom of the cell and is 4 px
            /// narrower than the cell, so right-aligned text clears the etched border.
            /// </summary>
            private const int m_text_area_height = 20;
            private const int m_text_area_width_offset = 4;
            
            /// <summary>
            /// The icon starts 2 px inside the top-left corner and is 3 px shorter than the cell.
            /// </summary>
            private const int m_icon_area_offset = 2;
            private const int m_icon_area_height_offset = 3;

            /// <summary>
            /// The 16 x 16 add/remove button sits 1 px inside the top-left corner, over the icon
            /// area.
            /// </summary>
            private const int m_function_area_offset = 1;
            private const int m_function_area_height = 16;
            private const int m_function_area_width = 16;

            /// <summary>
            /// m_area is the whole cell and is used for filling and for mouse hit tests.
            /// m_text_area, m_icon_area and m_function_area are derived from it by SetArea.
            /// </summary>
            public Rectangle m_area;
            public Rectangle m_text_area;
            public Rectangle m_icon_area;
            public Rectangle m_function_area;

            protected cField() : base() { }

            /// <summary>
            /// Recomputes all four rectangles from one cell rectangle. For x = 4, y = 4, w = h = 51
            /// the text strip is (4, 35, 47, 20), the icon is (6, 6, 48, 48) and the button is (5,
            /// 5, 16, 16).
            /// </summary>
            public void SetArea(int x, int y, int w, int h)
            {
                this.m_area.X = x;
                this.m_area.Y = y;
                this.m_area.Width = w;
                this.m_area.Height = h;

                this.m_text_area.X = x;
                this.m_text_area.Y = y + (h - m_text_area_height);
                this.m_text_area.Width = w - m_text_area_width_offset;
                this.m_text_area.Height = m_text_area_height;

                this.m_icon_area.X = x + m_icon_area_offset;
                this.m_icon_area.Y = y + m_icon_area_offset;
                this.m_icon_area.Height = h - m_icon_area_height_offset;
                // The icon width is copied from its height, so the icon stays square whatever w is
                // passed in.
                this.m_icon_area.Width = this.m_icon_area.Height;

                this.m_function_area.X = x + m_function_area_offset;
                this.m_function_area.Y = y + m_function_area_offset;
                this.m_function_area.Width = m_function_area_width;
                this.m_function_area.Height = m_function_area_height;
            }
        }
        
        /// <summary>
        /// Pairs a cell with a ballast slot. The slot is null only in the template instance that
        /// keeps the current field size.
        /// </summary>
        private class cBallastField : cField
        {
            public cBallastSlot m_ballast;
            public cBallastField(cBallastSlot ballast) : base()
            {
                this.m_ballast = ballast;
            }
        }

        /// <summary>
        /// Pairs a cell with a group slot. The slot is null only in the template instance that
        /// keeps the current group field size.
        /// </summary>
        private class cGroupField : cField
        {
            public cGroupSlot m_group;
            public cGroupField(cGroupSlot group) : base()
            {
                this.m_group = group;
            }
        }
    
        #region Members

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip ToolTip;

        /// <summary>
        /// STATUS or CONFIG. It gates editing clicks, selection outlines, the on-state images and
        /// the error colouring, and it is set by the named constructor or by SelectMode.
        /// </summary>
        private cApplicationHub.eMode m_mode;
        /// <summary>
        /// Output captured by the last UpdateTab(true). The toolbar rules and the click handlers
        /// ask it about the current selection. CalculateFieldSize instead reads the gateway's
        /// selected output directly.
        /// </summary>
        private cOutput m_current_output;

        /// <summary>
        /// One field per ballast and per group of the current output, kept in the gateway's list
        /// order. Only UpdateTab(true) rebuilds these lists, while CalculateFieldSize repositions
        /// the entries already in them.
        /// </summary>
        private List<cBallastField> m_ballast_fields = new List<cBallastField>();
        private List<cGroupField> m_group_fields = new List<cGroupField>();

        /// <summary>
        /// Template fields with no slot that copy the geometry of the first real field, or of a w x
        /// h cell at the origin when a list is empty. The dragged icon takes its size from the
        /// ballast template, and the gradient brushes are anchored to both templates.
        /// </summary>
        private cBallastField m_current_ballast_field_dimensions = new cBallastField(null);
        private cGroupField m_current_group_field_dimensions = new cGroupField(null);

        /// <summary>
        /// Non-null while a mouse lock is running. cStatusTab_MouseDown returns at once in that
        /// state, and UnlockMouseEvent clears it when the timer ticks.
        /// </summary>
        private System.Windows.Forms.Timer m_lock_mouse_timer;
        
        /// <summary>
        /// When true the grid is fitted into the docked control size. When false the control is
        /// sized from the default cell size.
        /// </summary>
        private bool m_auto_size_fitting;
        /// <summary>
        /// Cell edge length used when auto-size fitting is off. The cell edge becomes min(width /
        /// columns, height / rows) in both layouts.
        /// </summary>
        private const int default_field_width = 51;
        private const int default_field_height = 51;
        /// <summary>
        /// Margin kept between the control edge and the grid on each side.
        /// </summary>
        private const int offset_top = 4;
        private const int offset_bottom = 4;
        private const int offset_left = 4;
        private const int offsett_right = 4;
        /// <summary>
        /// Gap in pixels between the ballast block and the group block. It is added horizontally or
        /// vertically depending on the group layout, and only when the gateway supports groups.
        /// </summary>
        private const int distance_ballast_group_fields = 20;
        /// <summary>
        /// True puts the group block to the right of the ballasts with the same row count. False
        /// puts it below them, using the ballast column count.
        /// </summary>
        private bool m_groups_horizontal_mode;
        private int m_ballast_wrapping_number = DEFAULT_BALLAST_WRAPPING_NUMBER;
        /// <summary>
        /// Lets CONFIG mode show failure colours too. STATUS mode always shows them.
        /// </summary>
        private bool m_show_errors_in_config_mode;
        /// <summary>
        /// The user's choice to hide the gateway's last group. The HideLastGroup getter only
        /// honours it while the gateway also has add-to-last-group mode enabled.
        /// </summary>
        private bool m_hide_last_group_mode;
        #endregion

        #region Brushes & Pens & Fonts ...

        #region Private DCI ... Data Collection Interface

        private System.Drawing.Pen m_field_outline_pen = new Pen(Color.Black);
        /// <summary>
        /// Two-pixel outlines drawn on a field's icon area: green for a selected slot and blue for
        /// an indirectly selected one.
        /// </summary>
        private System.Drawing.Pen m_field_selected_pen = new Pen(Color.Green, 2);
        private System.Drawing.Pen m_field_indirect_selected_pen = new Pen(Color.RoyalBlue, 2);

        /// <summary>
        /// The four field and error brushes are replaced on every CalculateFieldSize with vertical
        /// gradients fitted to the current cell. The two highlight brushes are solid and are
        /// created once in InitDrawing.
        /// </summary>
        private System.Drawing.Brush m_field_brush;
        private System.Drawing.Brush m_error_brush;
        private System.Drawing.Brush m_field_group_brush;
        private System.Drawing.Brush m_error_group_brush;
        private System.Drawing.Brush m_field_highlight_brush;
        private System.Drawing.Brush m_error_highlight_brush;
        
        /// <summary>
        /// One bold font is used both for field names and for the + and - glyphs on the function
        /// buttons.
        /// </summary>
        private System.Drawing.Font m_field_text_font = new Font("Microsoft Sans Serif", 11, FontStyle.Bold);
        private System.Drawing.Brush m_field_text_brush = new SolidBrush(ControlPaint.Dark(Color.DimGray));
        /// <summary>
        /// Lighter text brush used for a ballast that does not exist or a group without members.
        /// </summary>
        private System.Drawing.Brush m_field_lighted_text_brush = new SolidBrush(Color.DimGray);
        /// <summary>
        /// Alignment and trimming for these two formats are set in InitDrawing: bottom-right with
        /// ellipsis for names, centred for the button glyph.
        /// </summary>
        private System.Drawing.StringFormat m_field_text_format = new StringFormat();
        private System.Drawing.StringFormat m_field_function_text_format = new StringFormat();

        /// <summary>
        /// The *_color2 values are the top colour of each gradient and the *_color values the
        /// bottom. The highlight colours are used only as solid fills.
        /// </summary>
        private System.Drawing.Color m_error_color = ControlPaint.Light(Color.Red);
        private System.Drawing.Color m_error_color2 = ControlPaint.Light(Color.FromArgb(212, 208, 200));
        private System.Drawing.Color m_error_highlight_color = ControlPaint.LightLight(System.Drawing.Color.LightCoral);

        private System.Drawing.Color m_field_color = Color.FromArgb(212, 208, 200);
        private System.Drawing.Color m_field_color2 = ControlPaint.Light(Color.FromArgb(212, 208, 200));
        private System.Drawing.Color m_field_highlight_color = ControlPaint.LightLight(Color.FromArgb(212, 208, 200));
        #endregion

        #endregion

        /// <summary>
        /// Number of the hovered field, or -1 when the pointer is over no field. Ballast and group
        /// numbers are separate ranges, so m_is_ballast_highlighted says which one it refers to.
        /// </summary>
        private int m_highlighted_field_number = -1;
        /// <summary>
        /// Says what m_highlighted_members holds. When true, the hovered field is a ballast and the
        /// list holds the numbers of its groups. When false, a group is hovered and the list holds
        /// its ballast numbers, so the related fields on the other side are highlighted as well.
        /// </summary>
        private bool m_is_ballast_highlighted = true;
        private List<int> m_highlighted_members = new List<int>();

        /// <summary>
        /// Ballast being dragged in CONFIG mode, or null. Set on mouse down over an existing
        /// ballast and cleared on mouse up or on a click that selects nothing.
        /// </summary>
        private cBallastSlot m_dragged_ballast;
        private Point m_dragged_ballast_location = new Point();
        /// <summary>
        /// Offset from the cursor to the icon's top-left at the moment the drag started. It keeps
        /// the floating icon from jumping to the cursor position.
        /// </summary>
        private Point m_dragged_ballast_offset = new Point();
        /// <summary>
        /// Last Ctrl state reported by the key events. It turns a ballast or group click into a
        /// pure membership toggle.
        /// </summary>
        private bool m_ctrl_key_pressed;

        
        #region Tools & ToolTips

        /// <summary>
        /// Toolbar buttons created with fixed captions. CreateTools wires their click handlers,
        /// tags and images, and UpdateToolbar sets their Enabled and Visible state from the mode,
        /// the gateway capabilities and the selection.
        /// </summary>
        private System.Windows.Forms.ToolStripButton m_group_alignment = new System.Windows.Forms.ToolStripButton("Gruppenausrichtung");
        private System.Windows.Forms.ToolStripButton m_auto_size = new System.Windows.Forms.ToolStripButton("Automatische Größenanpassung");
        private System.Windows.Forms.ToolStripButton m_show_errors = new System.Windows.Forms.ToolStripButton("Fehler anzeigen");
        private System.Windows.Forms.ToolStripButton m_hide_last_group = new System.Windows.Forms.ToolStripButton("Letzte Gruppe ausblenden");
        private System.Windows.Forms.ToolStripButton m_clear_all_groupmemberships = new System.Windows.Forms.ToolStripButton("Lösche jegliche Gruppenmitgliedschaften");
        private System.Windows.Forms.ToolStripButton m_clear_groupmemberships = new System.Windows.Forms.ToolStripButton("Lösche alle Gruppenmitgliedschaften des Teilnehmers");
        private System.Windows.Forms.ToolStripButton m_clear_group = new System.Windows.Forms.ToolStripButton("Lösche alle Teilnehmer der Gruppe");
        private System.Windows.Forms.ToolStripButton m_reset_all_ballasts = new System.Windows.Forms.ToolStripButton("Setze alle Teilnehmer zurück");
        private System.Windows.Forms.ToolStripButton m_reset_ballast = new System.Windows.Forms.ToolStripButton("Setze Teilnehmer zurück");
        private System.Windows.Forms.ToolStripButton m_reset_group = new System.Windows.Forms.ToolStripButton("Setze alle Teilnehmer einer Gruppe zurück");
        
        /// <summary>
        /// Items handed out through Tools. The list stays empty until CreateTools runs.
        /// </summary>
        private List<ToolStripItem> m_tool_strip_items = new List<ToolStripItem>();
        #endregion

        /// <summary>
        /// Designer constructor. m_mode keeps the enum's default value until SelectMode is called.
        /// </summary>
        public cFieldGraphicTab() : base()
        {
            InitializeComponent();

            // With UserPaint, AllPaintingInWmPaint and the double-buffer flags, all drawing
            // happens in OnPaint into an off-screen buffer. ResizeRedraw repaints the whole
            // control on every size change, which the size-dependent layout needs.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Init runs after InitializeComponent so the callbacks are registered and the text
            // formats and starting brushes exist before any paint.
            this.Init();
        }

        /// <summary>
        /// Sets the caption and mode up front. The Tag given here matches the value SelectMode
        /// assigns for STATUS.
        /// </summary>
        public cFieldGraphicTab(string name, cApplicationHub.eMode mode) : base()
        {
            InitializeComponent();

            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            this.Text = name;
            this.Tag = "ADDRESS_TXT_0";
            this.m_mode = mode;

            this.Init();
        }

        public override string Text
        {
            set
            {
                base.Text = value;
            }
            get
            {
                return base.Text;
            }
        }

        /// <summary>
        /// Switches between STATUS and CONFIG. The Tag value is chosen by mode, the toolbar is
        /// re-evaluated, the language handler is re-run on the control, and the parent is
        /// repainted. Parent is dereferenced without a check, so the control must already be placed
        /// in a parent.
        /// </summary>
        public void SelectMode(cApplicationHub.eMode mode)
        {
            this.m_mode = mode;

            if (this.m_mode == cApplicationHub.eMode.STATUS)
            {
                this.Tag = "ADDRESS_TXT_0";
            }
            else
            {
                this.Tag = "ADDRESS_TXT_1";
            }

            this.UpdateToolbar();
            this.Invalidate();

            cLanguageHandler.ReplaceRecursive(this);
            this.Parent.Invalidate();
        }

        /// <summary>
        /// Registered in Init as the gateway update callback. It only refreshes the toolbar and
        /// repaints, so changed slot states show up without rebuilding or re-laying out the fields.
        /// </summary>
        public void UpdateTab()
        {
            this.UpdateTab(false);
        }

        /// <summary>
        /// With refresh_field true, the field lists are rebuilt from the gateway's selected output
        /// before re-laying out. A null output leaves both lists empty, so nothing is drawn.
        /// </summary>
        public void UpdateTab(bool refresh_field)
        {
            if (refresh_field == true)
            {
                // Captured here so the toolbar and the click handlers work with the same output
                // the fields were built from.
                this.m_current_output = cTORRILOR.m_gateway.SelectedOutput;

                // Fill field arrays
                this.m_ballast_fields.Clear();
                this.m_group_fields.Clear();
                if (this.m_current_output != null)
                {
                    for (int i = 0; i < this.m_current_output.m_ballast_list.Count; i++)
                    {
                        this.m_ballast_fields.Add(new cBallastField(this.m_current_output.m_ballast_list[i]));
                    }

                    for (int i = 0; i < this.m_current_output.m_group_list.Count; i++)
                    {
                        this.m_group_fields.Add(new cGroupField(this.m_current_output.m_group_list[i]));
                    }
                }

                // Calculate Field Size
                this.CalculateFieldSize();
            }

            this.UpdateToolbar();
            this.Invalidate();
        }

        /// <summary>
        /// Language-change callback. It runs the replacement from the parent when there is one, so
        /// the surrounding tab gets the new texts too, and otherwise from this control.
        /// </summary>
        public void UpdateLanguage()
        {
            if (this.Parent != null)
            {
                cLanguageHandler.ReplaceRecursive(this.Parent);
            }
            else
            {
                cLanguageHandler.ReplaceRecursive(this);
            }
        }

        /// <summary>
        /// Recomputes Enabled and Visible for every tool button. Buttons that need a selection stay
        /// visible when only the selection is missing, so they show greyed out instead of
        /// disappearing.
        /// </summary>
        public void UpdateToolbar()
        {
            this.m_show_errors.Enabled = (this.m_mode == cApplicationHub.eMode.CONFIG);
            this.m_show_errors.Visible = (this.m_mode == cApplicationHub.eMode.CONFIG);
            
            // Hide-last-group is offered only when the gateway supports groups and has
            // add-to-last-group mode enabled, which are the same conditions the HideLastGroup
            // getter checks.
            this.m_hide_last_group.Enabled = (cTORRILOR.m_gateway.NumGroupsSupported > 0 && cTORRILOR.m_gateway.AddToLastGroupModeEnabled == true);
            this.m_hide_last_group.Visible = (cTORRILOR.m_gateway.NumGroupsSupported > 0 && cTORRILOR.m_gateway.AddToLastGroupModeEnabled == true);
            
            this.m_group_alignment.Enabled = (cTORRILOR.m_gateway.NumGroupsSupported > 0);
            this.m_group_alignment.Visible = (cTORRILOR.m_gateway.NumGroupsSupported > 0);
                

            // Switch availability
            if (this.m_current_output != null)
            {
                // The clear buttons need group support and CONFIG mode. Clearing one ballast's
                // memberships additionally needs a selected ballast, and clearing a group needs a
                // selected group.
                this.m_clear_all_groupmemberships.Enabled =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && this.m_mode == cApplicationHub.eMode.CONFIG);
                this.m_clear_all_groupmemberships.Visible =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && this.m_mode == cApplicationHub.eMode.CONFIG);
                this.m_clear_groupmemberships.Enabled =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && this.m_mode == cApplicationHub.eMode.CONFIG
                                && this.m_current_output.IsBallastSelected);
                this.m_clear_groupmemberships.Visible =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && this.m_mode == cApplicationHub.eMode.CONFIG);
                this.m_clear_group.Enabled =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && this.m_mode == cApplicationHub.eMode.CONFIG
                                && this.m_current_output.IsGroupSelected);
                this.m_clear_group.Visible =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && this.m_mode == cApplicationHub.eMode.CONFIG);
                // The reset buttons depend on the gateway's own ConfigModeEnabled flag, not on
                // this control's m_mode. They also require reset and auto-addressing capability
                // with auto addressing currently off.
                this.m_reset_all_ballasts.Enabled =
                               (cTORRILOR.m_gateway.ResetBallastsCapable
                                && cTORRILOR.m_gateway.AutoAddressingCapable
                                && !cTORRILOR.m_gateway.AutoAddressingEnabled
                                && cTORRILOR.m_gateway.ConfigModeEnabled);
                this.m_reset_all_ballasts.Visible =
                               (cTORRILOR.m_gateway.ResetBallastsCapable
                                && cTORRILOR.m_gateway.AutoAddressingCapable
                                && !cTORRILOR.m_gateway.AutoAddressingEnabled
                                && cTORRILOR.m_gateway.ConfigModeEnabled);
                this.m_reset_ballast.Enabled =
                               (cTORRILOR.m_gateway.ResetBallastsCapable
                                && cTORRILOR.m_gateway.AutoAddressingCapable
                                && !cTORRILOR.m_gateway.AutoAddressingEnabled
                                && cTORRILOR.m_gateway.ConfigModeEnabled
                                && this.m_current_output.IsBallastSelected);
                this.m_reset_ballast.Visible =
                               (cTORRILOR.m_gateway.ResetBallastsCapable
                                && cTORRILOR.m_gateway.AutoAddressingCapable
                                && !cTORRILOR.m_gateway.AutoAddressingEnabled
                                && cTORRILOR.m_gateway.ConfigModeEnabled);
                this.m_reset_group.Enabled =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && cTORRILOR.m_gateway.ResetBallastsCapable
                                && cTORRILOR.m_gateway.AutoAddressingCapable
                                && !cTORRILOR.m_gateway.AutoAddressingEnabled
                                && cTORRILOR.m_gateway.ConfigModeEnabled
                                && this.m_current_output.IsGroupSelected);
                this.m_reset_group.Visible =
                               (cTORRILOR.m_gateway.NumGroupsSupported > 0
                                && cTORRILOR.m_gateway.ResetBallastsCapable
                                && cTORRILOR.m_gateway.AutoAddressingCapable
                                && !cTORRILOR.m_gateway.AutoAddressingEnabled
                                && cTORRILOR.m_gateway.ConfigModeEnabled);
            }
            else
            {
                // With no output captured, every selection-dependent button is both disabled and
                // hidden.
                this.m_clear_all_groupmemberships.Enabled = false;
                this.m_clear_all_groupmemberships.Visible = this.m_clear_all_groupmemberships.Enabled;
                this.m_clear_groupmemberships.Enabled = false;
                this.m_clear_groupmemberships.Visible = this.m_clear_groupmemberships.Enabled;
                this.m_clear_group.Enabled = false;
                this.m_clear_group.Visible = this.m_clear_group.Enabled;
                this.m_reset_all_ballasts.Enabled = false;
                this.m_reset_all_ballasts.Visible = this.m_reset_all_ballasts.Enabled;
                this.m_reset_ballast.Enabled = false;
                this.m_reset_ballast.Visible = this.m_reset_ballast.Enabled;
                this.m_reset_group.Enabled = false;
                this.m_reset_group.Visible = this.m_reset_group.Enabled;
            }
        }

        /// <summary>
        /// Hooks this control into the application-wide gateway and language callbacks, then
        /// prepares the drawing objects. Each call adds another subscription, and both constructors
        /// call it once.
        /// </summary>
        public void Init()
        {
            cApplicationHub.m_gateway_update_callback += new SupportLibrary.Delegates.dVoidMethod(this.UpdateTab);
            cApplicationHub.m_update_language_callback += new SupportLibrary.Delegates.dVoidMethod(this.UpdateLanguage);

            this.InitDrawing();
        }

        #region Properties

        /// <summary>
        /// True docks the control to fill its parent and fits the grid into that space. False
        /// undocks it, moves it to the origin and lets CalculateFieldSize size it from the 51-pixel
        /// default cells.
        /// </summary>
        public bool AutoSizeFitting
        {
            set
            {
                this.m_auto_size_fitting = value;

                if (this.m_auto_size_fitting == true)
                {
                    this.Dock = DockStyle.Fill;
                }
                else
                {
                    this.Dock = DockStyle.None;
                    this.Location = new Point(0, 0);
                }

                this.CalculateFieldSize();
                this.Invalidate();
            }
            get
            {
                return this.m_auto_size_fitting;
            }
        }
        
        /// <summary>
        /// Changing the group layout needs a full re-layout, because it changes both the column
        /// count and where the group block sits.
        /// </summary>
        public bool GroupsHorizontalMode
        {
            set
            {
                this.m_groups_horizontal_mode = value;

                this.CalculateFieldSize();
                this.Invalidate();
            }
            get
            {
                return this.m_groups_horizontal_mode;
            }
        }

        /// <summary>
        /// Columns per ballast row. It should be positive, because CalculateFieldSize divides by it
        /// and by values derived from it.
        /// </summary>
        public int BallastWrappingNumber
        {
            set
            {
                this.m_ballast_wrapping_number = value;

                this.CalculateFieldSize();
                this.Invalidate();
            }
            get
            {
                return this.m_ballast_wrapping_number;
            }
        }

        /// <summary>
        /// Only a repaint is needed, since DrawField reads this flag while filling each field.
        /// </summary>
        public bool ShowErrorsInConfigMode
        {
            set
            {
                this.m_show_errors_in_config_mode = value;
                this.Invalidate();
            }
            get
            {
                return this.m_show_errors_in_config_mode;
            }
        }

        /// <summary>
        /// The getter returns true only while the gateway exists, is valid and has
        /// add-to-last-group mode enabled, and the user has chosen to hide it. The setter only
        /// stores the user's choice.
        /// </summary>
        public bool HideLastGroup
        {
            set
            {
                this.m_hide_last_group_mode = value;
                this.Invalidate();
            }
            get
            {
                return (cTORRILOR.m_gateway != null
                        && cTORRILOR.m_gateway.Valid
                        && this.m_hide_last_group_mode == true
                        && cTORRILOR.m_gateway.AddToLastGroupModeEnabled == true);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Draws the ballast fields, then the group fields, and in CONFIG mode draws the dragged
        /// icon last so it floats above every field.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            foreach (cBallastField ballast_field in m_ballast_fields)
            {
                this.DrawBallastField(e.Graphics, ballast_field);
            }

            foreach (cGroupField group_field in m_group_fields)
            {
                this.DrawGroupField(e.Graphics, group_field);
            }

            if (this.m_mode == cApplicationHub.eMode.CONFIG)
            {
                if (this.m_dragged_ballast != null)
                {
                    // The floating icon takes its size from the ballast template and is placed at
                    // the cursor plus the offset saved on mouse down, so it moves with the grab
                    // point.
                    Rectangle r = this.m_current_ballast_field_dimensions.m_icon_area;
                    r.Location = new Point(this.m_dragged_ballast_location.X + this.m_dragged_ballast_offset.X, this.m_dragged_ballast_location.Y + this.m_dragged_ballast_offset.Y);

                    this.DrawBallast(e.Graphics, r, this.GetBallastOnlyImage(this.m_dragged_ballast));
                }
            }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Right-aligned, bottom-aligned names are truncated with an ellipsis, and the +/- glyph is
        /// centred. The brushes made here are solid placeholders until the first CalculateFieldSize
        /// replaces the non-highlight ones.
        /// </summary>
        private void InitDrawing()
        {
            this.m_field_text_format.Alignment = StringAlignment.Far;
            this.m_field_text_format.LineAlignment = StringAlignment.Far;
            this.m_field_text_format.Trimming = StringTrimming.EllipsisCharacter;
            this.m_field_function_text_format.Alignment = StringAlignment.Center;
            this.m_field_function_text_format.LineAlignment = StringAlignment.Center;
            this.m_field_function_text_format.Trimming = StringTrimming.EllipsisCharacter;
            
            this.m_field_brush = new SolidBrush(this.m_field_color);
            this.m_error_brush = new SolidBrush(this.m_error_color);
            this.m_field_group_brush = new SolidBrush(this.m_field_color);
            this.m_error_group_brush = new SolidBrush(this.m_error_color);
            this.m_field_highlight_brush = new SolidBrush(this.m_field_highlight_color);
            this.m_error_highlight_brush = new SolidBrush(this.m_error_highlight_color);
        }

        /// <summary>
        /// Fills one field, draws its etched border and writes its name. A highlight overrides the
        /// choice between ballast and group brushes. The error colour wins only in STATUS mode or
        /// when showing errors in CONFIG mode is switched on.
        /// </summary>
        private void DrawField(Graphics g, cField field, string text, bool highlight, bool error, bool lighted_text)
        {
            // The exact type check picks the group brushes, which are anchored to the group
            // block's own position.
            bool is_group_field = field.GetType() == typeof(cGroupField);
            
            if (highlight == true)
            {
                if (error == true && (this.m_mode == cApplicationHub.eMode.STATUS || this.ShowErrorsInConfigMode == true))
                {
                    g.FillRectangle(this.m_error_highlight_brush, field.m_area);
                }
                else
                {
                    g.FillRectangle(this.m_field_highlight_brush, field.m_area);
                }
            }
            else
            {
                if (error == true && (this.m_mode == cApplicationHub.eMode.STATUS || this.ShowErrorsInConfigMode == true))
                {
                    if (is_group_field)
                    {
                        g.FillRectangle(this.m_error_group_brush, field.m_area);
                    }
                    else
                    {
                        g.FillRectangle(this.m_error_brush, field.m_area);
                    }

                }
                else
                {
                    if (is_group_field)
                    {
                        g.FillRectangle(this.m_field_group_brush, field.m_area);
                    }
                    else
                    {
                        g.FillRectangle(this.m_field_brush, field.m_area);
                    }
                }
            }

            // The border is drawn after the fill so the fill does not cover it.
            ControlPaint.DrawBorder3D(g, field.m_area, Border3DStyle.Etched);

            if (lighted_text == true)
            {
                g.DrawString(text, this.m_field_text_font, this.m_field_lighted_text_brush, field.m_text_area, this.m_field_text_format);
            }
            else
            {
                g.DrawString(text, this.m_field_text_font, this.m_field_text_brush, field.m_text_area, this.m_field_text_format);
            }
        }

        /// <summary>
        /// With add set, draws a push button with "+" for a possible join or "-" for a possible
        /// leave. With add null, no button is drawn. The selected outline takes precedence over the
        /// indirect-selection outline.
        /// </summary>
        private void DrawFieldFunctions(Graphics g, cField field, bool selected, bool indirect_selected, bool? add)
        {
            if (add.HasValue == true)
            {
                ControlPaint.DrawButton(g, field.m_function_area, ButtonState.Normal);

                if (add.Value == true)
                {
                    g.DrawString("+", this.m_field_text_font, this.m_field_text_brush, field.m_function_area, this.m_field_function_text_format);
                }
                else
                {
                    g.DrawString("-", this.m_field_text_font, this.m_field_text_brush, field.m_function_area, this.m_field_function_text_format);
                }
            }

            if (selected == true)
            {
                g.DrawRectangle(this.m_field_selected_pen, field.m_icon_area);
            }
            else if (indirect_selected == true)
            {
                g.DrawRectangle(this.m_field_indirect_selected_pen, field.m_icon_area);
            }
        }

        /// <summary>
        /// Picks the highlight state, the image and the button for one ballast field. A field whose
        /// slot is null is skipped.
        /// </summary>
        private void DrawBallastField(Graphics g, cBallastField ballast_field)
        {
            if (ballast_field != null
                && ballast_field.m_ballast != null)
            {
                // Datafield
                if (m_is_ballast_highlighted == true)
                {
                    if (this.m_highlighted_field_number == ballast_field.m_ballast.Number)
                    {
                        this.DrawField(g, ballast_field, ballast_field.m_ballast.Name, true, this.HasBallastError(ballast_field.m_ballast), !ballast_field.m_ballast.Exist);
                    }
                    else
                    {
                        this.DrawField(g, ballast_field, ballast_field.m_ballast.Name, false, this.HasBallastError(ballast_field.m_ballast), !ballast_field.m_ballast.Exist);
                    }
                }
                else
                {
                    if (this.m_highlighted_members.Contains(ballast_field.m_ballast.Number))
                    {
                        this.DrawField(g, ballast_field, ballast_field.m_ballast.Name, true, this.HasBallastError(ballast_field.m_ballast), !ballast_field.m_ballast.Exist);
                    }
                    else
                    {
                        this.DrawField(g, ballast_field, ballast_field.m_ballast.Name, false, this.HasBallastError(ballast_field.m_ballast), !ballast_field.m_ballast.Exist);
                    }
                }

                // The field a drag started from shows the image from GetBallastFieldStatusImage,
                // while the icon itself is drawn under the cursor by OnPaint.
                if (this.m_mode == cApplicationHub.eMode.CONFIG
                    && this.m_dragged_ballast != null
                    && this.m_dragged_ballast == ballast_field.m_ballast)
                {
                    this.DrawBallast(g, ballast_field.m_icon_area, this.GetBallastFieldStatusImage(ballast_field.m_ballast));
                }
                else
                {
                    this.DrawBallast(g, ballast_field.m_icon_area, this.GetBallastImage(ballast_field.m_ballast));
                }

                // Functions
                Nullable<bool> add = null;
                if (this.m_mode == cApplicationHub.eMode.CONFIG)
                {
                    cGroupSlot selected_group = cTORRILOR.m_gateway.SelectedGroup;

                    if (selected_group != null)
                    {
                        add = (!selected_group.m_ballast_members.Contains(ballast_field.m_ballast));
                    }
                }

                // Passing null means only the "selected group is the last group" case can block
                // the button on ballast fields.
                if (this.LastGroupFunctionBlock(null) == false)
                {
                    this.DrawFieldFunctions(g, ballast_field, (this.m_mode == cApplicationHub.eMode.CONFIG && ballast_field.m_ballast.Selected == true), (this.m_mode == cApplicationHub.eMode.CONFIG && ballast_field.m_ballast.IndirectSelected == true), add);
                }
                else
                {
                    this.DrawFieldFunctions(g, ballast_field, (this.m_mode == cApplicationHub.eMode.CONFIG && ballast_field.m_ballast.Selected == true), (this.m_mode == cApplicationHub.eMode.CONFIG && ballast_field.m_ballast.IndirectSelected == true), null);
                }
            }
        }

        /// <summary>
        /// A null image is skipped, because GetBallast*Image returns null for a null slot.
        /// </summary>
        private void DrawBallast(Graphics g, Rectangle area, Image ballast_img)
        {
            if (ballast_img != null)
            {
                g.DrawImage(ballast_img, area);
            }
        }

        /// <summary>
        /// The gateway's last group is not drawn at all while HideLastGroup is true. Otherwise the
        /// highlight, outline, image and membership button are drawn as for ballasts, with the
        /// roles of the two sides swapped.
        /// </summary>
        private void DrawGroupField(Graphics g, cGroupField group_field)
        {
            if (group_field != null
                && group_field.m_group != null
                && !(this.HideLastGroup == true && group_field.m_group.Number == cTORRILOR.m_gateway.LastGroupNumber))
            {
                // Datafield
                if (m_is_ballast_highlighted == true)
                {
                    if (this.m_highlighted_members.Contains(group_field.m_group.Number))
                    {
                        this.DrawField(g, group_field, group_field.m_group.Name, true, this.HasGroupError(group_field.m_group), (group_field.m_group.m_ballast_members.Count <= 0));
                    }
                    else
                    {
                        this.DrawField(g, group_field, group_field.m_group.Name, false, this.HasGroupError(group_field.m_group), (group_field.m_group.m_ballast_members.Count <= 0));
                    }
                }
                else
                {
                    if (this.m_highlighted_field_number == group_field.m_group.Number)
                    {
                        this.DrawField(g, group_field, group_field.m_group.Name, true, this.HasGroupError(group_field.m_group), (group_field.m_group.m_ballast_members.Count <= 0));
                    }
                    else
                    {
                        this.DrawField(g, group_field, group_field.m_group.Name, false, this.HasGroupError(group_field.m_group), (group_field.m_group.m_ballast_members.Count <= 0));
                    }
                }

                // The selection outline is drawn before the group image and again by
                // DrawFieldFunctions, so it shows both under and over the image edges.
                if (this.m_mode == cApplicationHub.eMode.CONFIG && group_field.m_group.Selected == true)
                {
                    g.DrawRectangle(this.m_field_selected_pen, group_field.m_icon_area);
                }
                this.DrawGroup(g, group_field.m_icon_area, this.GetGroupImage(group_field.m_group));

                // Functions
                Nullable<bool> add = null;
                // In CONFIG mode with a ballast selected, "+" means this group does not yet
                // contain that ballast and "-" means it does.
                if (this.m_mode == cApplicationHub.eMode.CONFIG)
                {
                    cBallastSlot ballast = cTORRILOR.m_gateway.SelectedBallast;

                    if (ballast != null)
                    {
                        add = (!ballast.m_group_memberships.Contains(group_field.m_group));
                    }
                }

                if (LastGroupFunctionBlock(group_field.m_group) == false)
                {
                    this.DrawFieldFunctions(g, group_field, (this.m_mode == cApplicationHub.eMode.CONFIG && group_field.m_group.Selected == true), (this.m_mode == cApplicationHub.eMode.CONFIG && group_field.m_group.IndirectSelected == true), add);
                }
                else
                {
                    this.DrawFieldFunctions(g, group_field, (this.m_mode == cApplicationHub.eMode.CONFIG && group_field.m_group.Selected == true), (this.m_mode == cApplicationHub.eMode.CONFIG && group_field.m_group.IndirectSelected == true), null);
                }
            }
        }

        /// <summary>
        /// Draws the image three times to suggest a stack: shifted 6 px right and 3 px up, then 6
        /// px left and 3 px up, then at the area itself, so the unshifted copy ends up in front.
        /// </summary>
        private void DrawGroup(Graphics g, Rectangle area, Image group_img)
        {
            if (group_img != null)
            {
                Rectangle r = area;
                r.Offset(6, -3);
                g.DrawImage(group_img, r);

                r.Offset(-12, 0);  // 2 * - ... because one offset has been added
                g.DrawImage(group_img, r);

                g.DrawImage(group_img, area);                
            }
        }

        /// <summary>
        /// Chooses a ballast field icon in three levels. First, whether the slot exists. Second,
        /// the device family: a plain ballast, or one of two converter image sets. Third, the
        /// monitoring variant, where lamp failure wins over the CONFIG-mode selected ("on") image,
        /// and any other case falls to "off". A null slot gives null.
        /// </summary>
        private Image GetBallastImage(cBallastSlot ballast)
        {
            if (ballast != null)
            {
                if (ballast.Exist == true)
                {
                    if (ballast.m_ballast.EmergencyCapable == true)
                    {
                        // The converter2 image set is used when the gateway can detect emergency
                        // lights but is not itself emergency-light capable. The same test picks
                        // the error rules in HasBallastError and GetToolTip.
                        if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                            && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                        {
                            // A monitored slot uses one variant when its converter is monitored
                            // too and another when it is not. A slot that is not monitored falls
                            // through to the plain images below, even when ConverterMonitored is
                            // set.
                            if (ballast.Monitored == true
                                && ballast.ConverterMonitored == true)
                            {
                                if (ballast.LampFailure == true)
                                {
                                    return cApplicationHub.m_converter2_lamp_failure_monitored;
                                }
                                else if (ballast.Selected == true || ballast.IndirectSelected == true)
                                {
                                    if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                    {
                                        return cApplicationHub.m_converter2_on_monitored;
                                    }
                                }
                                return cApplicationHub.m_converter2_off_monitored;
                            }
                            else if (ballast.Monitored == true
                                     && ballast.ConverterMonitored == false)
                            {
                                if (ballast.LampFailure == true)
                                {
                                    return cApplicationHub.m_converter2_lamp_failure_monitored;
                                }
                                else if (ballast.Selected == true || ballast.IndirectSelected == true)
                                {
                                    if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                    {
                                        return cApplicationHub.m_converter2_on_monitored;
                                    }
                                }
                                return cApplicationHub.m_converter2_off_monitored;
                            }
                            // Plain images for slots that are not monitored, following the same
                            // order: lamp failure, then selected in CONFIG mode, then off.
                            if (ballast.LampFailure == true)
                            {
                                return cApplicationHub.m_converter2_lamp_failure;
                            }
                            else if (ballast.Selected == true || ballast.IndirectSelected == true)
                            {
                                if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    return cApplicationHub.m_converter2_on;
                                }
                            }
                            return cApplicationHub.m_converter2_off;
                        }
                        else
                        {
                            if (ballast.Monitored == true
                                && ballast.ConverterMonitored == true)
                            {
                                if (ballast.LampFailure == true)
                                {
                                    return cApplicationHub.m_converter_lamp_failure_monitored;
                                }
                                else if (ballast.Selected == true || ballast.IndirectSelected == true)
                                {
                                    if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                    {
                                        return cApplicationHub.m_converter_on_monitored;
                                    }
                                }
                                return cApplicationHub.m_converter_off_monitored;
                            }
                            else if (ballast.Monitored == true
                                     && ballast.ConverterMonitored == false)
                            {
                                if (ballast.LampFailure == true)
                                {
                                    return cApplicationHub.m_converter_lamp_failure_ballast_monitored;
                                }
                                else if (ballast.Selected == true || ballast.IndirectSelected == true)
                                {
                                    if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                    {
                                        return cApplicationHub.m_converter_on_ballast_monitored;
                                    }
                                }
                                return cApplicationHub.m_converter_off_ballast_monitored;
                            }
                            if (ballast.LampFailure == true)
                            {
                                return cApplicationHub.m_converter_lamp_failure;
                            }
                            else if (ballast.Selected == true || ballast.IndirectSelected == true)
                            {
                                if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    return cApplicationHub.m_converter_on;
                                }
                            }
                            return cApplicationHub.m_converter_off;
                        }
                    }
                    else
                    {
                        if (ballast.Monitored == true
                            && ballast.ConverterMonitored == true)
                        {
                            if (ballast.LampFailure == true)
                            {
                                return cApplicationHub.m_ballast_lamp_failure_converter_monitored;
                            }
                            else if (ballast.Selected == true || ballast.IndirectSelected == true)
                            {
                                if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    return cApplicationHub.m_ballast_on_converter_monitored;
                                }
                            }
                            return cApplicationHub.m_ballast_off_converter_monitored;
                        }
                        else if (ballast.Monitored == true
                                 && ballast.ConverterMonitored == false)
                        {
                            if (ballast.LampFailure == true)
                            {
                                return cApplicationHub.m_ballast_lamp_failure_monitored;
                            }
                            else if (ballast.Selected == true || ballast.IndirectSelected == true)
                            {
                                if (this.m_mode == cApplicationHub.eMode.CONFIG)
                                {
                                    return cApplicationHub.m_ballast_on_monitored;
                                }
                            }
                            return cApplicationHub.m_ballast_off_monitored;
                        }
                        if (ballast.LampFailure == true)
                        {
                            return cApplicationHub.m_ballast_lamp_failure;
                        }
                        else if (ballast.Selected == true || ballast.IndirectSelected == true)
                        {
                            if (this.m_mode == cApplicationHub.eMode.CONFIG)
                            {
                                return cApplicationHub.m_ballast_on;
                            }
                        }
                        return cApplicationHub.m_ballast_off;
                    }
                }
                else
                {
                    if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                        && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                    {
                        if (ballast.Monitored == true
                            && ballast.ConverterMonitored == true)
                        {
                            return cApplicationHub.m_none_existent_converter2_monitored;
                        }
                        else if (ballast.Monitored == true
                                 && ballast.ConverterMonitored == false)
                        {
                            return cApplicationHub.m_none_existent_ballast_monitored;
                        }
                        return cApplicationHub.m_none_existent;
                    }
                    else
                    {
                        if (ballast.Monitored == true
                            && ballast.ConverterMonitored == true)
                        {
                            return cApplicationHub.m_none_existent_converter_monitored;
                        }
                        else if (ballast.Monitored == true
                                 && ballast.ConverterMonitored == false)
                        {
                            return cApplicationHub.m_none_existent_ballast_monitored;
                        }
                        return cApplicationHub.m_none_existent;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Icon for the dragged ballast. It follows the same device-family choice as
        /// GetBallastImage but ignores monitoring and selection and shows "off" only when
        /// Brightness is 0. Example: an existing plain ballast at brightness 40 without lamp
        /// failure gives the ballast "on" image.
        /// </summary>
        private Image GetBallastOnlyImage(cBallastSlot ballast)
        {
            if (ballast != null)
            {
                if (ballast.Exist == true)
                {
                    if (ballast.m_ballast.EmergencyCapable == true)
                    {
                        if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                            && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                        {
                            if (ballast.LampFailure == true)
                            {
                                return cApplicationHub.m_converter2_lamp_failure;
                            }
                            else if (ballast.Brightness == 0)
                            {
                                return cApplicationHub.m_converter2_off;
                            }
                            return cApplicationHub.m_converter2_on;
                        }
                        else
                        {
                            if (ballast.LampFailure == true)
                            {
                                return cApplicationHub.m_converter_lamp_failure;
                            }
                            else if (ballast.Brightness == 0)
                            {
                                return cApplicationHub.m_converter_off;
                            }
                            return cApplicationHub.m_converter_on;
                        }
                    }
                    else
                    {
                        if (ballast.LampFailure == true)
                        {
                            return cApplicationHub.m_ballast_lamp_failure;
                        }
                        else if (ballast.Brightness == 0)
                        {
                            return cApplicationHub.m_ballast_off;
                        }
                        return cApplicationHub.m_ballast_on;
                    }
                }
                return cApplicationHub.m_none_existent;
            }
            return null;
        }
        
        /// <summary>
        /// Image left behind in the field a drag started from: the missing image or its monitored
        /// variant, chosen by the same gateway test as elsewhere, whether or not the slot exists.
        /// </summary>
        private Image GetBallastFieldStatusImage(cBallastSlot ballast)
        {
            if (ballast != null)
            {
                if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                    && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                {
                    if (ballast.Monitored == true
                        && ballast.ConverterMonitored == true)
                    {
                        return cApplicationHub.m_none_existent_converter2_monitored_temp;
                    }
                    else if (ballast.Monitored == true
                             && ballast.ConverterMonitored == false)
                    {
                        return cApplicationHub.m_none_existent_ballast_monitored_temp;
                    }
                    return cApplicationHub.m_none_existent;
                }
                else
                {
                    if (ballast.Monitored == true
                        && ballast.ConverterMonitored == true)
                    {
                        return cApplicationHub.m_none_existent_converter_monitored_temp;
                    }
                    else if (ballast.Monitored == true
                             && ballast.ConverterMonitored == false)
                    {
                        return cApplicationHub.m_none_existent_ballast_monitored_temp;
                    }
                    return cApplicationHub.m_none_existent;
                }
            }
            return null;
        }
        
        /// <summary>
        /// A ballast is in error on lamp failure or on a monitor failure. Under the
        /// emergency-light-detection gateway mode the check uses the variant that skips converter
        /// monitoring. DrawField and GetToolTip both use this result.
        /// </summary>
        private bool HasBallastError(cBallastSlot ballast)
        {
            if (ballast != null)
            {
                if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                    && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                {
                    return ballast.LampFailure || ballast.MonitorFailureNoConverterCheck;
                }
                return ballast.LampFailure || ballast.MonitorFailure;
            }
            return false;
        }

        /// <summary>
        /// A group shows the ballast "on" image when selected in CONFIG mode and "off" otherwise,
        /// provided any member exists. With no existing member it still shows ballast images while
        /// it has members, and shows the missing image only when it is empty.
        /// </summary>
        private Image GetGroupImage(cGroupSlot group)
        {
            if (group != null)
            {
                if (group.AnyBallastIsExistent == true)
                {
                    if (group.Selected == true || group.IndirectSelected == true)
                    {
                        if (this.m_mode == cApplicationHub.eMode.CONFIG)
                        {
                            return cApplicationHub.m_ballast_on;
                        }
                    }
                    return cApplicationHub.m_ballast_off;
                }
                else
                {
                    if (group.Selected == true || group.IndirectSelected == true)
                    {
                        if (group.m_ballast_members.Count > 0 && this.m_mode == cApplicationHub.eMode.CONFIG)
                        {
                            return cApplicationHub.m_ballast_on;
                        }
                    }

                    if (group.m_ballast_members.Count > 0)
                    {
                        return cApplicationHub.m_ballast_off;
                    }
                    return cApplicationHub.m_none_existent;
                }
            }
            return null;
        }

        /// <summary>
        /// Group counterpart of HasBallastError, built from the group's aggregate lamp and monitor
        /// failure flags under the same gateway test.
        /// </summary>
        private bool HasGroupError(cGroupSlot group)
        {
            if (group != null)
            {
                if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                    && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                {
                    return group.AnyBallastHasLampFailure || group.AnyBallastHasMonitorFailureNoConverterCheck;
                }
                return group.AnyBallastHasLampFailure || group.AnyBallastHasMonitorFailure;
            }
            return false;
        }

        /// <summary>
        /// True means the add/remove button must be hidden and membership clicks ignored. That
        /// happens only in add-to-last-group mode, when either the selected group is the gateway's
        /// last group, or a ballast is selected and g is that last group.
        /// </summary>
        private bool LastGroupFunctionBlock(cGroupSlot g)
        {
            if (cTORRILOR.m_gateway.AddToLastGroupModeEnabled == true)
            {
                if (this.m_current_output.IsGroupSelected == true)
                {
                    return (cTORRILOR.m_gateway.SelectedGroup.Number == cTORRILOR.m_gateway.LastGroupNumber);
                }
                else if (this.m_current_output.IsBallastSelected == true && g != null)
                {
                    return (g.Number == cTORRILOR.m_gateway.LastGroupNumber);
                }
            }
            return false;
        }
        #endregion

        #region Functonality & Handles

        #region Private DCI ... Data Collection Interface

        /// <summary>
        /// Every size change, including the one CalculateFieldSize itself makes when not
        /// auto-fitting, re-runs the layout.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            CalculateFieldSize();
        }
        
        /// <summary>
        /// Works out the grid shape from the slot counts, sizes the control or fits into it, makes
        /// square cells, places each field by its slot number and rebuilds the gradient brushes.
        /// Without a selected output it returns and keeps the previous layout.
        /// </summary>
        private void CalculateFieldSize()
        {
            cOutput active_output = cTORRILOR.m_gateway.SelectedOutput;

            if (active_output == null)
            {
                return;
            }

            int ballast_wrapping_number = this.m_ballast_wrapping_number;
            // Ceiling division. With 20 ballasts and 8 columns, (20 + 7) / 8 = 3 rows, and 16
            // groups give (16 + 7) / 8 = 2 group rows.
            int num_wrapping_ballast_rows = (active_output.m_ballast_list.Count + (ballast_wrapping_number - 1)) / ballast_wrapping_number;
            int group_wrapping_number = ballast_wrapping_number;
            int num_wrapping_group_rows = (active_output.m_group_list.Count + (group_wrapping_number - 1)) / group_wrapping_number;
            int num_wrapping_rows = 0;
            int num_wrapping_cols = 0;
            // Side by side, the group block gets as many rows as the ballast block and just enough
            // columns to hold every group. With 3 rows and 16 groups that is (16 + 2) / 3 = 6
            // group columns, so 8 + 6 = 14 columns in total.
            if (this.m_groups_horizontal_mode == true)
            {
                num_wrapping_group_rows = num_wrapping_ballast_rows;
                group_wrapping_number = (active_output.m_group_list.Count + (num_wrapping_group_rows - 1)) / num_wrapping_group_rows;

                num_wrapping_rows = num_wrapping_ballast_rows;
                if (num_wrapping_ballast_rows < num_wrapping_group_rows)
                {
                    num_wrapping_rows = num_wrapping_group_rows;
                }

                num_wrapping_cols = ballast_wrapping_number + group_wrapping_number;
            }
            else
            {
                // Stacked, the width is the wider of the two blocks and the rows add up. With the
                // counts above that gives 8 columns and 3 + 2 = 5 rows.
                num_wrapping_cols = ballast_wrapping_number;
                if (ballast_wrapping_number < group_wrapping_number)
                {
                    num_wrapping_cols = group_wrapping_number;
                }

                num_wrapping_rows = num_wrapping_ballast_rows + num_wrapping_group_rows;
            }

            int field_width = 1;
            int field_height = 1;

            // FieldSize Calculation
            if (this.m_auto_size_fitting == true)
            {
                // When auto-fitting, the grid takes whatever space the docked control has, minus
                // the margins and the gap between the blocks. Example: 600 x 300 side by side with
                // groups gives 572 x 292.
                field_width = this.Width - offset_left - offsett_right;
                field_height = this.Height - offset_top - offset_bottom;

                if (cTORRILOR.m_gateway.NumGroupsSupported > 0)
                {
                    if (this.m_groups_horizontal_mode == true)
                    {
                        field_width -= distance_ballast_group_fields;
                    }
                    else
                    {
                        field_height -= distance_ballast_group_fields;
                    }
                }
            }
            else
            {
                // When not auto-fitting, the grid is columns and rows times 51 px, and the control
                // is grown or shrunk to that plus margins and the gap. Example: 8 x 5 stacked
                // gives a control of 416 x 283.
                field_width = num_wrapping_cols * default_field_width;
                field_height = num_wrapping_rows * default_field_height;

                int new_width = field_width + offset_left + offsett_right;
                int new_height = field_height + offset_top + offset_bottom;

                if (cTORRILOR.m_gateway.NumGroupsSupported > 0)
                {
                    if (this.m_groups_horizontal_mode == true)
                    {
                        new_width += distance_ballast_group_fields;
                    }
                    else
                    {
                        new_height += distance_ballast_group_fields;
                    }
                }

                // Size is only assigned when it changes. The OnResize it triggers runs this method
                // again, and on that second pass the sizes already match, so the calls stop there.
                if (this.Width != new_width || this.Height != new_height)
                {
                    this.Size = new Size(new_width, new_height);
                }
            }

            // Cells are square, using the smaller of the two fits. Example: 572 / 14 = 40 and 292
            // / 3 = 97, so every cell is 40 x 40.
            int w = field_width / num_wrapping_cols;
            int h = field_height / num_wrapping_rows;

            if (w < h)
            {
                h = w;
            }
            else
            {
                w = h;
            }

            // Ballasts
            foreach (cBallastField ballast_field in m_ballast_fields)
            {
                if (ballast_field.m_ballast != null)
                {
                    // The slot number, not the list index, decides the cell. Ballast 11 with 8
                    // columns lands in row 1, column 3, at x = 4 + 3 * 51 = 157 and y = 4 + 51 =
                    // 55.
                    int i = ballast_field.m_ballast.Number;

                    int r = i / ballast_wrapping_number;
                    int c = i % ballast_wrapping_number;

                    ballast_field.SetArea(offset_left + c * w, offset_top + r * h, w, h);
                }
            }

            foreach (cGroupField group_field in m_group_fields)
            {
                if (group_field.m_group != null)
                {
                    int i = group_field.m_group.Number;

                    if (this.m_groups_horizontal_mode == true)
                    {
                        // Horizontal groups fill row by row across the group columns. Group 7
                        // with 6 columns lands in row 1 of column 1 of the group block.
                        int r = i / group_wrapping_number;
                        int c = i % group_wrapping_number;

                        // The group block starts after all ballast columns plus the 20 px gap, so
                        // with 8 columns of 40 px it begins at x = 4 + 320 + 20 = 344.
                        group_field.SetArea(offset_left + (ballast_wrapping_number * w) + distance_ballast_group_fields + (c * w), offset_top + r * h, w, h);
                    }
                    else
                    {
                        int r = i / group_wrapping_number;
                        int c = i % group_wrapping_number;

                        // Stacked groups start below every ballast row plus the gap. With 3
                        // ballast rows of 51 px, group row 0 is at y = 4 + 153 + 20 = 177.
                        group_field.SetArea(offset_left + c * w, offset_top + (num_wrapping_ballast_rows * h) + distance_ballast_group_fields + (r * h), w, h);
                    }
                }
            }

            // Field Brushes ...
            if (this.m_ballast_fields.Count > 0)
            {
                // The templates copy the first field's cell so the dragged icon and the brushes
                // match the current cell size.
                this.m_current_ballast_field_dimensions.SetArea(this.m_ballast_fields[0].m_area.X, this.m_ballast_fields[0].m_area.Y, this.m_ballast_fields[0].m_area.Width, this.m_ballast_fields[0].m_area.Height);
            }
            else
            {
                this.m_current_ballast_field_dimensions.SetArea(0, 0, w, h);
            }

            if (this.m_group_fields.Count > 0)
            {
                this.m_current_group_field_dimensions.SetArea(this.m_group_fields[0].m_area.X, this.m_group_fields[0].m_area.Y, this.m_group_fields[0].m_area.Width, this.m_group_fields[0].m_area.Height);
            }
            else
            {
                this.m_current_group_field_dimensions.SetArea(0, 0, w, h);
            }

            // The brushes of the last calculation are released before they are replaced. A resize
            // during construction comes here before InitDrawing has made the first ones.
            foreach (Brush old_brush in new Brush[] { this.m_field_brush, this.m_error_brush, this.m_field_group_brush, this.m_error_group_brush })
            {
                if (old_brush != null)
                {
                    old_brush.Dispose();
                }
            }

            // A zero-size template falls back to solid brushes. Otherwise the gradients run from
            // the top to the bottom of the first cell, and since a linear gradient brush tiles by
            // default, every row of the same height repeats it. The group block is shifted by the
            // gap, so it needs its own anchored pair.
            if (this.m_current_ballast_field_dimensions.m_area.Width == 0 || this.m_current_ballast_field_dimensions.m_area.Height == 0)
            {
                this.m_field_brush = new SolidBrush(this.m_field_color);
                this.m_error_brush = new SolidBrush(this.m_error_color);
            }
            else
            {
                this.m_field_brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(this.m_current_ballast_field_dimensions.m_area.Left, this.m_current_ballast_field_dimensions.m_area.Top), new Point(this.m_current_ballast_field_dimensions.m_area.Left, this.m_current_ballast_field_dimensions.m_area.Bottom), this.m_field_color2, this.m_field_color);
                this.m_error_brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(this.m_current_ballast_field_dimensions.m_area.Left, this.m_current_ballast_field_dimensions.m_area.Top), new Point(this.m_current_ballast_field_dimensions.m_area.Left, this.m_current_ballast_field_dimensions.m_area.Bottom), this.m_error_color2, this.m_error_color);
            }            

            if (this.m_current_group_field_dimensions.m_area.Width == 0 || this.m_current_group_field_dimensions.m_area.Height == 0)
            {
                this.m_field_group_brush = new SolidBrush(this.m_field_color);
                this.m_error_group_brush = new SolidBrush(this.m_error_color);
            }
            else
            {
                this.m_field_group_brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(this.m_current_group_field_dimensions.m_area.Left, this.m_current_group_field_dimensions.m_area.Top), new Point(this.m_current_group_field_dimensions.m_area.Left, this.m_current_group_field_dimensions.m_area.Bottom), this.m_field_color2, this.m_field_color);
                this.m_error_group_brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(this.m_current_group_field_dimensions.m_area.Left, this.m_current_group_field_dimensions.m_area.Top), new Point(this.m_current_group_field_dimensions.m_area.Left, this.m_current_group_field_dimensions.m_area.Bottom), this.m_error_color2, this.m_error_color);
            }
        }
        #endregion


        #region Events & Handles

        /// <summary>
        /// Keeps the floating drag icon under the cursor and tracks which field is hovered.
        /// Ballasts are tested before groups, and the first hit ends the search. State and tooltip
        /// change only when the hovered field changes, so moving inside one field does not repaint.
        /// </summary>
        private void cStatusTab_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.m_dragged_ballast != null)
            {
                this.m_dragged_ballast_location = e.Location;
                this.Invalidate();
            }

            foreach (cBallastField ballast_field in this.m_ballast_fields)
            {
                if (ballast_field.m_area.Contains(e.Location) == true)
                {
                    if (this.m_highlighted_field_number != ballast_field.m_ballast.Number
                        || this.m_is_ballast_highlighted == false)
                    {
                        this.m_highlighted_field_number = ballast_field.m_ballast.Number;
                        this.m_is_ballast_highlighted = true;
                        this.m_highlighted_members.Clear();
                        // The group numbers of the hovered ballast become the highlighted members,
                        // so its groups light up too.
                        foreach (cGroupSlot group in ballast_field.m_ballast.m_group_memberships)
                        {
                            this.m_highlighted_members.Add(group.Number);
                        }

                        // The tooltip is switched off and on again before its text is replaced, so
                        // it starts again for the newly entered field.
                        this.ToolTip.Active = false;
                        this.ToolTip.Active = true;
                        this.ToolTip.SetToolTip(this, this.GetToolTip(ballast_field));
                        this.Invalidate();
                    }
                    return;
                }
            }

            foreach (cGroupField group_field in this.m_group_fields)
            {
                // A hidden last group cannot be hovered, matching the fact that it is not drawn.
                if (this.HideLastGroup == true && group_field.m_group.Number == cTORRILOR.m_gateway.LastGroupNumber)
                {
                    continue;
                }
                
                if (group_field.m_area.Contains(e.Location) == true)
                {
                    if (this.m_highlighted_field_number != group_field.m_group.Number
                        || this.m_is_ballast_highlighted == true)
                    {
                        this.m_highlighted_field_number = group_field.m_group.Number;
                        this.m_is_ballast_highlighted = false;
                        this.m_highlighted_members.Clear();
                        foreach (cBallastSlot ballast in group_field.m_group.m_ballast_members)
                        {
                            this.m_highlighted_members.Add(ballast.Number);
                        }
                                       
                        this.ToolTip.Active = false;
                        this.ToolTip.Active = true;
                        this.ToolTip.SetToolTip(this, this.GetToolTip(group_field));
                        this.Invalidate();
                    }
                    return;
                }
            }

            // Leaving all fields clears the highlight and hides the tooltip, once only.
            if (this.m_highlighted_field_number != -1)
            {
                this.m_highlighted_field_number = -1;
                this.m_highlighted_members.Clear();
                this.ToolTip.Active = false;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Handles CONFIG-mode clicks. Ctrl+click on a field toggles membership between that field
        /// and the selected item on the other side. A plain click on the +/- button does the same.
        /// Any other click on a field selects it, and on an existing ballast it also starts a drag.
        /// Clicks during a mouse lock are ignored.
        /// </summary>
        private void cStatusTab_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.m_lock_mouse_timer != null)
            {
                return;
            }

            // The click counts only when the left button alone is down, both in the event and in
            // the live button state, so chords with other buttons do nothing.
            if (e.Button == MouseButtons.Left
                && e.Button != MouseButtons.Right
                && e.Button != MouseButtons.Middle
                && Control.MouseButtons == MouseButtons.Left
                && Control.MouseButtons != MouseButtons.Right
                && Control.MouseButtons != MouseButtons.Middle)
            {
                if (this.m_mode == cApplicationHub.eMode.CONFIG)
                {
                    bool ballast_select = false;

                    foreach (cBallastField ballast_field in this.m_ballast_fields)
                    {
                        if (ballast_field.m_area.Contains(e.Location) == true)
                        {
                            // With Ctrl held, a ballast click only toggles membership in the
                            // selected group, and only when the last-group block allows it. Either
                            // way it never selects the ballast.
                            if (this.m_ctrl_key_pressed == true)
                            {
                                if (this.m_current_output.IsGroupSelected == true 
                                    && this.LastGroupFunctionBlock(null) == false)
                                {
                                    this.AddRemoveGroup(ballast_field.m_ballast, cTORRILOR.m_gateway.SelectedGroup);
                                    this.Invalidate();
                                    this.StartMouseLock(cApplicationHub.LockMouseIntervalGroupMembership);
                                }

                                break;
                            }
                            
                            // A plain click on the button toggles membership and stops there. A
                            // click anywhere else on the field, or on a blocked button, falls
                            // through to selecting the ballast.
                            if (this.m_current_output.IsGroupSelected == true)
                            {
                                if (ballast_field.m_function_area.Contains(e.Location) == true)
                                {
                                    if (this.LastGroupFunctionBlock(null) == false)
                                    {
                                        this.AddRemoveGroup(ballast_field.m_ballast, cTORRILOR.m_gateway.SelectedGroup);
                                        this.Invalidate();
                                        this.StartMouseLock(cApplicationHub.LockMouseIntervalGroupMembership);
                                        break;
                                    }
                                }
                            }

                            // Only existing ballasts can be dragged. The offset is measured to the
                            // icon corner so the floating icon keeps its position under the
                            // cursor.
                            if (ballast_field.m_ballast.Exist == true)
                            {
                                this.m_dragged_ballast = ballast_field.m_ballast;
                                this.m_dragged_ballast_location = e.Location;
                                this.m_dragged_ballast_offset.X = ballast_field.m_icon_area.Location.X - e.Location.X;
                                this.m_dragged_ballast_offset.Y = ballast_field.m_icon_area.Location.Y - e.Location.Y;

                                ballast_select = true;
                            }

                            // Selection goes through the gateway with the application's selected
                            // and unselected brightness values. The lock then blocks further
                            // clicks for the selection interval.
                            cTORRILOR.m_gateway.SelectBallast(ballast_field.m_ballast.Number, cApplicationHub.SelectedBrightness, cApplicationHub.UnselectedBrightness, true, null);
                            this.Invalidate();
                            this.StartMouseLock(cApplicationHub.LockMouseIntervalSelect);
                            break;
                        }
                    }

                    // Groups are checked only when no drag started. A Ctrl+click or a click on a
                    // missing ballast therefore still reaches this loop, and then the
                    // leftover-drag clear below.
                    if (ballast_select == false)
                    {
                        foreach (cGroupField group_field in this.m_group_fields)
                        {
                            if (this.HideLastGroup == true && group_field.m_group.Number == cTORRILOR.m_gateway.LastGroupNumber)
                            {
                                continue;
                            }
                            else if (group_field.m_area.Contains(e.Location) == true)
                            {
                                if (this.m_ctrl_key_pressed == true)
                                {
                                    if (this.m_current_output.IsBallastSelected == true
                                        && this.LastGroupFunctionBlock(group_field.m_group) == false)
                                    {
                                        this.AddRemoveGroup(cTORRILOR.m_gateway.SelectedBallast, group_field.m_group);
                                        this.Invalidate();
                                        this.StartMouseLock(cApplicationHub.LockMouseIntervalGroupMembership);
                                    }

                                    break;
                                }
                                else if (this.m_current_output.IsBallastSelected == true)
                                {
                                    if (group_field.m_function_area.Contains(e.Location) == true)
                                    {
                                        if (this.LastGroupFunctionBlock(group_field.m_group) == false)
                                        {
                                            this.AddRemoveGroup(cTORRILOR.m_gateway.SelectedBallast, group_field.m_group);
                                            this.Invalidate();
                                            this.StartMouseLock(cApplicationHub.LockMouseIntervalGroupMembership);
                                            break;
                                        }
                                    }
                                }

                                cTORRILOR.m_gateway.SelectGroup(group_field.m_group.Number, cApplicationHub.SelectedBrightness, cApplicationHub.UnselectedBrightness, true, null);
                                this.Invalidate();
                                this.StartMouseLock(cApplicationHub.LockMouseIntervalSelect);
                                break;
                            }
                        }

                        // Any drag state left over from an earlier press is dropped here, so a
                        // click that does not start a drag never leaves a floating icon behind.
                        if (this.m_dragged_ballast != null)
                        {
                            this.m_dragged_ballast = null;
                            this.Invalidate();
                        }
                    }
                }

                // The selection may have changed, and the clear and reset buttons depend on it.
                this.UpdateToolbar();
            }
        }

        /// <summary>
        /// Ends a drag. Dropping on a different ballast field asks the gateway to swap the two slot
        /// numbers and starts the swap lock. Dropping anywhere else, including on the source field,
        /// just cancels the drag.
        /// </summary>
        private void cStatusTab_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.m_dragged_ballast != null)
            {
                this.m_dragged_ballast_location = e.Location;

                bool swap = false;
                cBallastSlot target_ballast = null;
                foreach (cBallastField ballast_field in this.m_ballast_fields)
                {
                    if (ballast_field.m_area.Contains(e.Location) == true)
                    {
                        target_ballast = ballast_field.m_ballast;

                        // Only the first field containing the drop point is considered. Dropping
                        // on the source field leaves swap false.
                        swap = (target_ballast != this.m_dragged_ballast);
                        break;
                    }
                }

                if (swap == true)
                {
                    cTORRILOR.m_gateway.Swap(this.m_dragged_ballast.Number, target_ballast.Number, null);
                    this.m_dragged_ballast = null;
                    this.Invalidate();
                    this.StartMouseLock(cApplicationHub.LockMouseIntervalSwap);
                }
                else
                {
                    this.m_dragged_ballast = null;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Toggles membership through the gateway: it removes the ballast when it is already in the
        /// group and adds it otherwise. Null arguments do nothing. The local hover list is updated
        /// right away so the highlight matches before the gateway's next update.
        /// </summary>
        private void AddRemoveGroup(cBallastSlot ballast, cGroupSlot group)
        {
            if (ballast != null && group != null)
            {
                bool add = false;
                if (ballast.m_group_memberships.Contains(group) == true)
                {
                    cTORRILOR.m_gateway.RemoveFromGroup(ballast.Number, group.Number, null);
                }
                else
                {
                    cTORRILOR.m_gateway.AddToGroup(ballast.Number, group.Number, null);
                    add = true;
                }

                // The number is removed first and added back only on a join, so the list never
                // holds it twice. With a ballast hovered the list holds group numbers; with a
                // group hovered it holds ballast numbers.
                if (this.m_is_ballast_highlighted == true)
                {
                    this.m_highlighted_members.Remove(group.Number);
                    if (add == true)
                    {
                        this.m_highlighted_members.Add(group.Number);
                    }
                }
                else
                {
                    this.m_highlighted_members.Remove(ballast.Number);
                    if (add == true)
                    {
                        this.m_highlighted_members.Add(ballast.Number);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the hover text from the field's exact type: name, monitored flag and group count
        /// for a ballast, or name and member count for a group. A "failures" block follows when
        /// HasBallastError or HasGroupError reports one. Other objects give their ToString, and
        /// null gives an empty string.
        /// </summary>
        private string GetToolTip(object o)
        {
            if (o != null)
            {
                if (o.GetType() == typeof(cBallastField))
                {
                    cBallastField ballast_field = (cBallastField)o;

                    string s = ballast_field.m_ballast.Name;
                    s += " (";

                    if (ballast_field.m_ballast.Monitored == true)
                    {
                        s = s + cLanguageHandler.GetLanguageItem("TOOL_TIP_MONITORED") + ", ";
                    }

                    // The singular text is used only for a count of exactly 1, so 0 uses the
                    // plural text too. Example: "Name (monitored-text, 2 groups-text)".
                    if (ballast_field.m_ballast.m_group_memberships.Count != 1)
                    {
                        s = s + ballast_field.m_ballast.m_group_memberships.Count + " " + cLanguageHandler.GetLanguageItem("TOOL_TIP_GROUPS_ASSIGNED") + ")";
                    }
                    else
                    {
                        s = s + ballast_field.m_ballast.m_group_memberships.Count + " " + cLanguageHandler.GetLanguageItem("TOOL_TIP_GROUP_ASSIGNED") + ")";
                    }

                    // The brightness line is added only for an existing ballast.
                    if (ballast_field.m_ballast.Exist == true)
                    {
                        s = s + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_BRIGHTNESS") + ": " + ballast_field.m_ballast.BrightnessText;
                    }

                    string error = "";
                    if (this.HasBallastError(ballast_field.m_ballast) == true)
                    {
                        error = cLanguageHandler.GetLanguageItem("TOOL_TIP_FAILURES") + ":";

                        // Which lost-device line appears depends on the same gateway test as
                        // HasBallastError. In detection mode only a missing monitored ballast is
                        // reported. Otherwise, existing and missing slots are told apart by their
                        // monitoring flags and emergency capability.
                        if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                            && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                        {
                            if (ballast_field.m_ballast.Exist == false
                                && ballast_field.m_ballast.Monitored == true)
                            {
                                error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_BALLAST_LOST");
                            }
                        }
                        else
                        {
                            if (ballast_field.m_ballast.Exist == true)
                            {
                                if (ballast_field.m_ballast.Monitored == true
                                    && ballast_field.m_ballast.ConverterMonitored == true
                                    && ballast_field.m_ballast.EmergencyCapable == false)
                                {
                                    error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_CONVERTER_LOST_BUT_BALLAST");
                                }
                                else if (ballast_field.m_ballast.Monitored == true
                                         && ballast_field.m_ballast.ConverterMonitored == false
                                         && ballast_field.m_ballast.EmergencyCapable == true)
                                {
                                    error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_BALLAST_LOST_BUT_CONVERTER");
                                }
                            }
                            else
                            {
                                if (ballast_field.m_ballast.Monitored == true
                                        && ballast_field.m_ballast.ConverterMonitored == true)
                                {
                                    error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_CONVERTER_LOST");
                                }
                                else if (ballast_field.m_ballast.Monitored == true
                                         && ballast_field.m_ballast.ConverterMonitored == false)
                                {
                                    error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_BALLAST_LOST");
                                }
                            }                            
                        }

                        if (ballast_field.m_ballast.LampFailure == true)
                        {
                            error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_LAMP_FAILURE");
                        }

                        if (ballast_field.m_ballast.Conflict == true)
                        {
                            error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_CONFLICT");
                        }
                        // The status part and the error block are separated by a blank line.
                        return s + "\r\n\r\n" + error;
                    }
                    return s;
                }
                else if (o.GetType() == typeof(cGroupField))
                {
                    cGroupField group_field = (cGroupField)o;

                    // Groups list members and at most two failure lines: one for lost ballasts,
                    // chosen by the same gateway test, and one for lamp failures.
                    string s = group_field.m_group.Name;
                    
                    if (group_field.m_group.m_ballast_members.Count != 1)
                    {
                        s = s + " (" + group_field.m_group.m_ballast_members.Count + " " + cLanguageHandler.GetLanguageItem("TOOL_TIP_BALLASTS_ASSIGNED") + ")";
                    }
                    else
                    {
                        s = s + " (" + group_field.m_group.m_ballast_members.Count + " " + cLanguageHandler.GetLanguageItem("TOOL_TIP_BALLAST_ASSIGNED") + ")";
                    }

                    string error = "";
                    if (this.HasGroupError(group_field.m_group) == true)
                    {
                        error = cLanguageHandler.GetLanguageItem("TOOL_TIP_FAILURES") + ":";

                        if (cTORRILOR.m_gateway.EmergencyLightDetectionCapable == true
                              && cTORRILOR.m_gateway.EmergencyLightCapable == false)
                        {
                            if (group_field.m_group.AnyBallastHasMonitorFailureNoConverterCheck == true)
                            {
                                error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_BALLASTS_LOST");
                            }
                        }
                        else
                        {
                            if (group_field.m_group.AnyBallastHasMonitorFailure == true)
                            {
                                error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_BALLASTS_LOST");
                            }
                        }
                        
                        if (group_field.m_group.AnyBallastHasLampFailure == true)
                        {
                            error = error + "\r\n" + cLanguageHandler.GetLanguageItem("TOOL_TIP_LAMP_FAILURES");
                        }
                        return s + "\r\n\r\n" + error;
                    }
                    return s;
                }
                return o.ToString();
            }
            return "";
        }
        #endregion

        #region Tools

        /// <summary>
        /// Filled only by CreateTools. Before that the list is empty.
        /// </summary>
        public List<ToolStripItem> Tools
        {
            get
            {
                return this.m_tool_strip_items;
            }
        }

        /// <summary>
        /// Applies the saved settings from cApplicationHub first, which re-lays out and repaints,
        /// then wires each button's click handler, tag and image, and fills the tool list in
        /// display order. Each call adds the handlers and items again, so it should run once.
        /// </summary>
        public void CreateTools()
        {
            this.GroupsHorizontalMode = cApplicationHub.GroupHorizontalMode;
            this.AutoSizeFitting = cApplicationHub.AutoSizeFitting;
            this.ShowErrorsInConfigMode = cApplicationHub.ShowErrorsInConfigMode;
            this.HideLastGroup = cApplicationHub.HideLastGroup;
            
            this.m_group_alignment.Click += new System.EventHandler(this.ToggleGroupAlignment);
            this.m_group_alignment.Tag = "ADDRESS_TXT_2";
            this.m_group_alignment.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_group_alignment.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_group_alignment.ImageScaling = ToolStripItemImageScaling.None;
            this.m_group_alignment.Enabled = true;
            if (this.GroupsHorizontalMode == true)
            {
                this.m_group_alignment.Image = cApplicationHub.m_groups_side_checked;
            }
            else
            {
                this.m_group_alignment.Image = cApplicationHub.m_groups_side;
            }

            this.m_auto_size.Click += new System.EventHandler(this.ToggleAutoSize);
            this.m_auto_size.Tag = "ADDRESS_TXT_3";
            this.m_auto_size.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_auto_size.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_auto_size.ImageScaling = ToolStripItemImageScaling.None;
            this.m_auto_size.Enabled = true;
            if (this.AutoSizeFitting == true)
            {
                this.m_auto_size.Image = cApplicationHub.m_auto_size_checked;
            }
            else
            {
                this.m_auto_size.Image = cApplicationHub.m_auto_size;
            }
            
            this.m_show_errors.Click += new System.EventHandler(this.ToggleShowErrors);
            this.m_show_errors.Tag = "ADDRESS_TXT_4";
            this.m_show_errors.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_show_errors.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_show_errors.ImageScaling = ToolStripItemImageScaling.None;
            // These Enabled values are preliminary; UpdateToolbar overwrites them on its next run.
            this.m_show_errors.Enabled = (this.m_mode == cApplicationHub.eMode.CONFIG);
            if (this.ShowErrorsInConfigMode == true)
            {
                this.m_show_errors.Image = cApplicationHub.m_show_errors_checked;
            }
            else
            {
                this.m_show_errors.Image = cApplicationHub.m_show_errors;
            }
            
            this.m_hide_last_group.Click += new System.EventHandler(this.ToggleHideLastGroup);
            this.m_hide_last_group.Tag = "ADDRESS_TXT_5";
            this.m_hide_last_group.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_hide_last_group.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_hide_last_group.ImageScaling = ToolStripItemImageScaling.None;
            this.m_hide_last_group.Enabled = true;
            // The image follows the stored choice rather than the HideLastGroup getter, so the
            // button shows the user's setting even while the gateway does not allow hiding.
            if (this.m_hide_last_group_mode == true)
            {
                this.m_hide_last_group.Image = cApplicationHub.m_hide_last_group_checked;
            }
            else
            {
                this.m_hide_last_group.Image = cApplicationHub.m_hide_last_group;
            }

            this.m_clear_all_groupmemberships.Click += new System.EventHandler(this.ClearAllGroupMemberships);
            this.m_clear_all_groupmemberships.Tag = "ADDRESS_TXT_6";
            this.m_clear_all_groupmemberships.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_clear_all_groupmemberships.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_clear_all_groupmemberships.ImageScaling = ToolStripItemImageScaling.None;
            this.m_clear_all_groupmemberships.Enabled = this.m_mode == cApplicationHub.eMode.CONFIG;
            this.m_clear_all_groupmemberships.Image = cApplicationHub.m_clear_all_group_memberships;
            
            this.m_clear_groupmemberships.Click += new System.EventHandler(this.ClearGroupMemberships);
            this.m_clear_groupmemberships.Tag = "ADDRESS_TXT_7";
            this.m_clear_groupmemberships.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_clear_groupmemberships.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_clear_groupmemberships.ImageScaling = ToolStripItemImageScaling.None;
            this.m_clear_groupmemberships.Enabled = this.m_mode == cApplicationHub.eMode.CONFIG;
            this.m_clear_groupmemberships.Image = cApplicationHub.m_clear_group_memberships;

            this.m_clear_group.Click += new System.EventHandler(this.ClearGroup);
            this.m_clear_group.Tag = "ADDRESS_TXT_8";
            this.m_clear_group.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_clear_group.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_clear_group.ImageScaling = ToolStripItemImageScaling.None;
            this.m_clear_group.Enabled = this.m_mode == cApplicationHub.eMode.CONFIG;
            this.m_clear_group.Image = cApplicationHub.m_clear_group;

            this.m_reset_all_ballasts.Click += new System.EventHandler(this.ResetAllBallasts);
            this.m_reset_all_ballasts.Tag = "ADDRESS_TXT_9";
            this.m_reset_all_ballasts.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_reset_all_ballasts.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_reset_all_ballasts.ImageScaling = ToolStripItemImageScaling.None;
            this.m_reset_all_ballasts.Enabled = this.m_mode == cApplicationHub.eMode.CONFIG;
            this.m_reset_all_ballasts.Image = cApplicationHub.m_reset_all_ballasts;

            this.m_reset_ballast.Click += new System.EventHandler(this.ResetBallast);
            this.m_reset_ballast.Tag = "ADDRESS_TXT_10";
            this.m_reset_ballast.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_reset_ballast.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_reset_ballast.ImageScaling = ToolStripItemImageScaling.None;
            this.m_reset_ballast.Enabled = this.m_mode == cApplicationHub.eMode.CONFIG;
            this.m_reset_ballast.Image = cApplicationHub.m_reset_ballast;

            this.m_reset_group.Click += new System.EventHandler(this.ResetGroup);
            this.m_reset_group.Tag = "ADDRESS_TXT_11";
            this.m_reset_group.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.m_reset_group.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_reset_group.ImageScaling = ToolStripItemImageScaling.None;
            this.m_reset_group.Enabled = this.m_mode == cApplicationHub.eMode.CONFIG;
            this.m_reset_group.Image = cApplicationHub.m_reset_group;

            // Blank labels act as spacers between the view settings, the membership-clearing
            // buttons and the reset buttons.
            this.m_tool_strip_items.Add(m_group_alignment);
            this.m_tool_strip_items.Add(m_auto_size);
            this.m_tool_strip_items.Add(m_show_errors);
            this.m_tool_strip_items.Add(m_hide_last_group);
            this.m_tool_strip_items.Add(new ToolStripLabel(" "));
            this.m_tool_strip_items.Add(m_clear_all_groupmemberships);
            this.m_tool_strip_items.Add(m_clear_groupmemberships);
            this.m_tool_strip_items.Add(m_clear_group);
            this.m_tool_strip_items.Add(new ToolStripLabel(" "));
            this.m_tool_strip_items.Add(m_reset_all_ballasts);
            this.m_tool_strip_items.Add(m_reset_ballast);
            this.m_tool_strip_items.Add(m_reset_group);
            this.m_tool_strip_items.Add(new ToolStripLabel(" "));
        }

        /// <summary>
        /// Flips the layout through the property so it is re-laid out at once, swaps the button
        /// image to match, and stores the choice in cApplicationHub.
        /// </summary>
        private void ToggleGroupAlignment(object sender, EventArgs e)
        {
            this.GroupsHorizontalMode = (!this.GroupsHorizontalMode);

            if (this.GroupsHorizontalMode == true)
            {
                this.m_group_alignment.Image = cApplicationHub.m_groups_side_checked;
            }
            else
            {
                this.m_group_alignment.Image = cApplicationHub.m_groups_side;
            }

            cApplicationHub.GroupHorizontalMode = this.GroupsHorizontalMode;
        }

        /// <summary>
        /// Flips auto-fitting through the property, so docking and layout change at once, then
        /// updates the image and stores the choice.
        /// </summary>
        private void ToggleAutoSize(object sender, EventArgs e)
        {
            this.AutoSizeFitting = (!this.AutoSizeFitting);

            if (this.AutoSizeFitting == true)
            {
                this.m_auto_size.Image = cApplicationHub.m_auto_size_checked;
            }
            else
            {
                this.m_auto_size.Image = cApplicationHub.m_auto_size;
            }

            cApplicationHub.AutoSizeFitting = this.AutoSizeFitting;
        }

        /// <summary>
        /// Flips the error display for CONFIG mode, updates the image and stores the choice.
        /// </summary>
        private void ToggleShowErrors(object sender, EventArgs e)
        {
            this.ShowErrorsInConfigMode = (!this.ShowErrorsInConfigMode);

            if (this.ShowErrorsInConfigMode == true)
            {
                this.m_show_errors.Image = cApplicationHub.m_show_errors_checked;
            }
            else
            {
                this.m_show_errors.Image = cApplicationHub.m_show_errors;
            }

            cApplicationHub.ShowErrorsInConfigMode = this.ShowErrorsInConfigMode;
        }

        /// <summary>
        /// The toggle negates the getter, not the stored choice. While the gateway does not allow
        /// hiding, the getter reads false, so a click stores true.
        /// </summary>
        private void ToggleHideLastGroup(object sender, EventArgs e)
        {
            this.HideLastGroup = !(this.HideLastGroup);

            if (this.m_hide_last_group_mode == true)
            {
                this.m_hide_last_group.Image = cApplicationHub.m_hide_last_group_checked;
            }
            else
            {
                this.m_hide_last_group.Image = cApplicationHub.m_hide_last_group;
            }

            cApplicationHub.HideLastGroup = this.HideLastGroup;
        }

        /// <summary>
        /// Asks for confirmation and then clears every group membership through the gateway. The
        /// tab refreshes whether or not the user confirmed.
        /// </summary>
        private void ClearAllGroupMemberships(object sender, EventArgs e)
        {
            DialogResult r = System.Windows.Forms.MessageBox.Show(cLanguageHandler.GetLanguageItem("ADDRESS_TXT_6A"), this.m_clear_all_groupmemberships.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (r == DialogResult.Yes)
            {
                object request_obj = new object();

                // Periodic updates are stopped and the low-priority queue cleared before the
                // command is issued. The command and the follow-up update request share
                // request_obj, which is the object WaitForQueueWithProgressBar waits on before
                // periodic updates restart.
                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.ClearAllGroupMemberships(request_obj);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, request_obj);
                cApplicationHub.WaitForQueueWithProgressBar(request_obj, false);

                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }
            // The parameterless UpdateTab repaints and refreshes the toolbar without rebuilding
            // the field lists.
            this.UpdateTab();
        }

        /// <summary>
        /// Works only when the captured output has a selected ballast, and it returns before asking
        /// otherwise. It runs the same stop, clear, command, update, wait and restart sequence for
        /// that ballast's memberships.
        /// </summary>
        private void ClearGroupMemberships(object sender, EventArgs e)
        {
            cBallastSlot selected_ballast = null;

            if (this.m_current_output != null
                 && this.m_current_output.IsBallastSelected == true)
            {
                selected_ballast = this.m_current_output.GetBallast(this.m_current_output.SelectedBallast);
            }

            if (selected_ballast == null)
            {
                return;
            }
            
            DialogResult r = System.Windows.Forms.MessageBox.Show(cLanguageHandler.GetLanguageItem("ADDRESS_TXT_7A"), this.m_clear_groupmemberships.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (r == DialogResult.Yes)
            {
                object request_obj = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.ClearGroupMemberships(selected_ballast.Number, request_obj);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, request_obj);
                cApplicationHub.WaitForQueueWithProgressBar(request_obj, false);

                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }

            this.UpdateTab();
        }

        /// <summary>
        /// Works only when a group is selected. It removes every member of that group, using the
        /// same sequence guarded by a confirmation.
        /// </summary>
        private void ClearGroup(object sender, EventArgs e)
        {
            cGroupSlot selected_group = null;

            if (this.m_current_output != null
                 && this.m_current_output.IsGroupSelected == true)
            {
                selected_group = this.m_current_output.GetGroup(this.m_current_output.SelectedGroup);
            }

            if (selected_group == null)
            {
                return;
            }
            
            DialogResult r = System.Windows.Forms.MessageBox.Show(cLanguageHandler.GetLanguageItem("ADDRESS_TXT_8A"), this.m_clear_group.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (r == DialogResult.Yes)
            {
                object request_obj = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.ClearGroup(selected_group.Number, request_obj);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, request_obj);
                cApplicationHub.WaitForQueueWithProgressBar(request_obj, false);

                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }

            this.UpdateTab();
        }

        /// <summary>
        /// Resets every ballast after confirmation, using the same stop, clear, command, update,
        /// wait and restart sequence.
        /// </summary>
        private void ResetAllBallasts(object sender, EventArgs e)
        {
            DialogResult r = System.Windows.Forms.MessageBox.Show(cLanguageHandler.GetLanguageItem("ADDRESS_TXT_9A"), this.m_reset_all_ballasts.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (r == DialogResult.Yes)
            {
                object request_obj = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.ResetAllBallasts(true, request_obj);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, request_obj);
                cApplicationHub.WaitForQueueWithProgressBar(request_obj, false);

                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }

            this.UpdateTab();
        }
        
        /// <summary>
        /// Resets only the selected ballast. It returns before asking when nothing is selected.
        /// </summary>
        private void ResetBallast(object sender, EventArgs e)
        {
            cBallastSlot selected_ballast = null;
            
            if (this.m_current_output != null
                 && this.m_current_output.IsBallastSelected == true)
            {
                selected_ballast = this.m_current_output.GetBallast(this.m_current_output.SelectedBallast);
            }

            if (selected_ballast == null)
            {
                return;
            }
            
            DialogResult r = System.Windows.Forms.MessageBox.Show(cLanguageHandler.GetLanguageItem("ADDRESS_TXT_10A"), this.m_reset_ballast.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (r == DialogResult.Yes)
            {
                object request_obj = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.ResetBallast(selected_ballast.Number, true, request_obj);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, request_obj);
                cApplicationHub.WaitForQueueWithProgressBar(request_obj, false);

                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }

            this.UpdateTab();
        }
        
        /// <summary>
        /// Resets the members of the selected group. It returns before asking when no group is
        /// selected.
        /// </summary>
        private void ResetGroup(object sender, EventArgs e)
        {
            cGroupSlot selected_group = null;

            if (this.m_current_output != null
                 && this.m_current_output.IsGroupSelected == true)
            {
                selected_group = this.m_current_output.GetGroup(this.m_current_output.SelectedGroup);
            }

            if (selected_group == null)
            {
                return;
            }

            DialogResult r = System.Windows.Forms.MessageBox.Show(cLanguageHandler.GetLanguageItem("ADDRESS_TXT_11A"), this.m_reset_group.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            
            if (r == DialogResult.Yes)
            {
                object request_obj = new object();

                cTORRILOR.m_gateway.StopPeriodicUpdateRequests();
                cTORRILOR.ClearQueue(cTORRILOR.eAccessPriority.LOW);
                cTORRILOR.m_gateway.ResetGroup(selected_group.Number, true, request_obj);
                cTORRILOR.m_gateway.RequestUpdates(cTORRILOR.eAccessPriority.LOW, true, request_obj);
                cApplicationHub.WaitForQueueWithProgressBar(request_obj, false);

                cTORRILOR.m_gateway.StartPeriodicUpdateRequests(cApplicationHub.UpdateStatusInterval);
            }

            this.UpdateTab();
        }
        #endregion

        /// <summary>
        /// Both key events store the current Ctrl state, so releasing Ctrl or pressing another key
        /// while it is held keeps the flag right. It only updates while the control receives
        /// keyboard input.
        /// </summary>
        private void cFieldGraphicTab_KeyDown(object sender, KeyEventArgs e)
        {
            this.m_ctrl_key_pressed = e.Control;
        }

        private void cFieldGraphicTab_KeyUp(object sender, KeyEventArgs e)
        {
            this.m_ctrl_key_pressed = e.Control;
        }

        /// <summary>
        /// Starts a mouse lock, usefull to prevent multiple timecritical actions due repeated clicks.
        /// </summary>
        /// <param name="intervall_ms">In Milliseconds.</param>
        private void StartMouseLock(int intervall_ms)
        {
            // An interval of zero or less starts no lock. Otherwise the cursor shows busy and a
            // new one-shot timer replaces any running one, so the lock lasts the full new
            // interval.
            if (intervall_ms > 0)
            {
                this.Cursor = Cursors.WaitCursor;

                if (this.m_lock_mouse_timer != null)
                {
                    this.m_lock_mouse_timer.Stop();
                }
                this.m_lock_mouse_timer = null;
                this.m_lock_mouse_timer = new System.Windows.Forms.Timer();
                this.m_lock_mouse_timer.Interval = intervall_ms;
                this.m_lock_mouse_timer.Tick += new System.EventHandler(this.UnlockMouseEvent);
                this.m_lock_mouse_timer.Start();
            }
        }

        /// <summary>
        /// Runs on the first tick only. It stops the timer and clears the field, which lets
        /// cStatusTab_MouseDown accept clicks again, and then restores the arrow cursor.
        /// </summary>
        private void UnlockMouseEvent(object sender, EventArgs e)
        {
            if (this.m_lock_mouse_timer != null)
            {
                this.m_lock_mouse_timer.Stop();
                this.m_lock_mouse_timer = null;

                this.Cursor = Cursors.Arrow;
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container, which owns the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tooltip and sets the control's default size and scrolling. It wires the key
        /// and mouse handlers that drive Ctrl tracking, hovering, selection and dragging. The
        /// tooltip starts inactive and is switched on by cStatusTab_MouseMove.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // ToolTip
            // 
            this.ToolTip.Active = false;
            this.ToolTip.AutomaticDelay = 1000;
            this.ToolTip.AutoPopDelay = 4000;
            this.ToolTip.InitialDelay = 500;
            this.ToolTip.ReshowDelay = 500;
            // 
            // cFieldGraphicTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.DoubleBuffered = true;
            this.Name = "cFieldGraphicTab";
            this.Size = new System.Drawing.Size(616, 300);
            this.Tag = "ADDRESS_TXT_0";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cFieldGraphicTab_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cFieldGraphicTab_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cStatusTab_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cStatusTab_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cStatusTab_MouseUp);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
