/*
 * Replaces the standard message box with a hand-built modal Form, so the dialog stays top-most,
 * has a fixed layout and can be given a custom height. Each call creates the form, a text label, a
 * second label that shows the system icon as a bitmap, and two buttons. The buttons' DialogResult
 * values close the form and become the return value. The height overload falls back to the fixed
 * 129-pixel version when height is null; otherwise it repeats the same build with the text label
 * stretched to fit the form. Every call builds fresh controls, so no state is shared between
 * dialogs.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SupportLibrary.MessageBox
{
    public static class cMessageBox
    {
        /// <summary>
        /// Height of both buttons; the height overload also subtracts it when sizing the text
        /// label, so the label ends above the buttons.
        /// </summary>
        private const int BTN_HEIGHT = 23;
        /// <summary>
        /// default_button picks which button gets focus: null or 0 selects the first button, any
        /// other value selects the second. The form, its controls and the icon bitmap are released
        /// once the dialog has closed.
        /// </summary>
        static public DialogResult Show(string text, string title, MessageBoxButtons button, MessageBoxIcon icon, int? default_button)
        {
            // A FixedSingle border with no minimize, maximize or help box keeps the user from
            // resizing the form, and the absolute positions below depend on that.
            Form form = new Form();
            form.ShowIcon = false;
            form.ShowInTaskbar = false;
            form.TopMost = true;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.HelpButton = false;
            form.FormBorderStyle = FormBorderStyle.FixedSingle;

            form.Text = title;

            // Size is the outer size, so ClientSize, from which every later position is computed,
            // is smaller by the border and title bar and varies with the Windows theme. Only the
            // width adds the form's horizontal margin.
            form.Size = new Size(400 + form.Margin.Horizontal, 129);

            Label label = new Label();
            // The text area starts at x = 50 and is 100 narrower than the client area. That leaves
            // room for the 35-pixel icon box at x = 10 on the left and an equal 50-pixel margin on
            // the right.
            label.Size = new Size(form.ClientSize.Width - 100, 60);
            label.Text = text;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Location = new Point(50, 4);


            // A Label with empty text serves as the picture holder; its Image is drawn centered in
            // a 35 x 60 box.
            Label icon_pictture = new Label();
            icon_pictture.Size = new Size(35, 60);
            icon_pictture.Text = "";
            icon_pictture.ImageAlign = ContentAlignment.MiddleCenter;
            icon_pictture.Location = new Point(10, 5);

            // Hand, Stop, Asterisk and Exclamation share their numeric values with Error,
            // Information and Warning, so they reach the same cases; only a value outside
            // MessageBoxIcon falls to default. ToBitmap makes a new Bitmap on each call, which is
            // disposed after the dialog closes.
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    icon_pictture.Image = SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Information:
                    icon_pictture.Image = SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.None:
                    icon_pictture.Image = null;
                    break;
                case MessageBoxIcon.Question:
                    icon_pictture.Image = SystemIcons.Question.ToBitmap();
                    break;
                case MessageBoxIcon.Warning:
                    icon_pictture.Image = SystemIcons.Warning.ToBitmap();
                    break;
                default:
                    icon_pictture.Image = null;
                    break;
            }

            Button ok_btn = new Button();
            // Each button is (w - 30) / 2 wide for client width w. Placed at x = 10 and at w -
            // width - 10, the two leave a 10-pixel gap: for w = 400 each is 185 wide, spanning 10
            // to 195 and 205 to 390.
            ok_btn.Size = new Size((form.ClientSize.Width - 30) / 2, BTN_HEIGHT);
            Button cancel_btn = new Button();
            cancel_btn.Size = new Size((form.ClientSize.Width - 30) / 2, BTN_HEIGHT);

            // ok_btn is always the left or only button and cancel_btn the right one; only their
            // captions and DialogResult change. AbortRetryIgnore, YesNoCancel and any other value
            // fall to default and show a single OK button. Every Y is the client height minus the
            // button height minus 10, keeping the buttons 10 pixels above the bottom edge.
            switch (button)
            {
                case MessageBoxButtons.OK:
                    ok_btn.Text = "OK";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.OK;
                    // A lone button is centered: x = w / 2 - width / 2, so for w = 400 and width
                    // 185 it starts at 108.
                    ok_btn.Location = new Point(form.ClientSize.Width / 2 - ok_btn.Width / 2, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    // The hidden cancel button is still configured and added to the form, only
                    // invisible, so it cannot be clicked.
                    cancel_btn.Visible = false;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    break;

                case MessageBoxButtons.OKCancel:
                    ok_btn.Text = "OK";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.OK;
                    ok_btn.Location = new Point(10, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    cancel_btn.Visible = true;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    cancel_btn.Location = new Point(form.ClientSize.Width - cancel_btn.Width - 10, form.ClientSize.Height - ok_btn.Height - 10);
                    break;

                case MessageBoxButtons.RetryCancel:
                    ok_btn.Text = "Retry";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.Retry;
                    ok_btn.Location = new Point(10, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    cancel_btn.Visible = true;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    cancel_btn.Location = new Point(form.ClientSize.Width - cancel_btn.Width - 10, form.ClientSize.Height - ok_btn.Height - 10);
                    break;

                case MessageBoxButtons.YesNo:
                    ok_btn.Text = "Yes";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.Yes;
                    ok_btn.Location = new Point(10, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "No";
                    cancel_btn.Visible = true;
                    cancel_btn.DialogResult = DialogResult.No;
                    cancel_btn.Location = new Point(form.ClientSize.Width - cancel_btn.Width - 10, form.ClientSize.Height - ok_btn.Height - 10);
                    break;

                default:
                    ok_btn.Text = "OK";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.OK;
                    ok_btn.Location = new Point(form.ClientSize.Width / 2 - ok_btn.Width / 2, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    cancel_btn.Visible = false;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    break;
            }

            form.Controls.Add(ok_btn);
            form.Controls.Add(cancel_btn);
            form.Controls.Add(label);
            form.Controls.Add(icon_pictture);


            if (default_button != null)
            {
                if (default_button == 0)
                {
                    ok_btn.Select();
                }
                else
                {
                    cancel_btn.Select();
                }
            }
            else
            {
                ok_btn.Select();
            }

            // ShowDialog blocks until a button with a DialogResult is clicked or the form is
            // closed; closing through the title bar returns Cancel. A form shown with ShowDialog
            // is not disposed when it closes, hence the explicit Dispose below.
            DialogResult result = form.ShowDialog();
            // The label does not own its image, so the icon bitmap is released with the form.
            if (icon_pictture.Image != null)
            {
                icon_pictture.Image.Dispose();
            }
            form.Dispose();
            return result;
        }

        static public DialogResult Show(string text, string title, MessageBoxButtons button, MessageBoxIcon icon)
        {
            // Same dialog with the fixed 129-pixel height and default focus.
            return Show(text, title, button, icon, null);
        }

        static public DialogResult Show(string text, string title, MessageBoxButtons button, MessageBoxIcon icon, int? default_button, int? height)
        {
            // A null height delegates to the fixed-size overload, so the two differ only when a
            // height is given; height is the outer form height, like the 129 used there.
            if (height == null)
            {
                return Show(text, title, button, icon, default_button);
            }

            Form form = new Form();
            form.ShowIcon = false;
            form.ShowInTaskbar = false;
            form.TopMost = true;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.HelpButton = false;
            form.FormBorderStyle = FormBorderStyle.FixedSingle;

            form.Text = title;

            form.Size = new Size(400 + form.Margin.Horizontal, (int)height);

            Label label = new Label();
            // The label grows with the form. With client height h, its bottom lies at 4 + h - 23 -
            // 21 = h - 40, while the buttons start at h - 33, leaving a 7-pixel gap above them.
            label.Size = new Size(form.ClientSize.Width - 100, form.ClientSize.Height - BTN_HEIGHT - 21);
            label.Text = text;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Location = new Point(50, 4);

            Label icon_pictture = new Label();
            // Unlike the text label, the icon box keeps its 35 x 60 size at the top left whatever
            // height is given.
            icon_pictture.Size = new Size(35, 60);
            icon_pictture.Text = "";
            icon_pictture.ImageAlign = ContentAlignment.MiddleCenter;
            icon_pictture.Location = new Point(10, 5);

            switch (icon)
            {
                case MessageBoxIcon.Error:
                    icon_pictture.Image = SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Information:
                    icon_pictture.Image = SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.None:
                    icon_pictture.Image = null;
                    break;
                case MessageBoxIcon.Question:
                    icon_pictture.Image = SystemIcons.Question.ToBitmap();
                    break;
                case MessageBoxIcon.Warning:
                    icon_pictture.Image = SystemIcons.Warning.ToBitmap();
                    break;
                default:
                    icon_pictture.Image = null;
                    break;
            }

            Button ok_btn = new Button();
            ok_btn.Size = new Size((form.ClientSize.Width - 30) / 2, BTN_HEIGHT);
            Button cancel_btn = new Button();
            cancel_btn.Size = new Size((form.ClientSize.Width - 30) / 2, BTN_HEIGHT);

            // Button layout matches the fixed-size overload; since each Y is taken from
            // ClientSize, the buttons move down with a taller form.
            switch (button)
            {
                case MessageBoxButtons.OK:
                    ok_btn.Text = "OK";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.OK;
                    ok_btn.Location = new Point(form.ClientSize.Width / 2 - ok_btn.Width / 2, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    cancel_btn.Visible = false;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    break;

                case MessageBoxButtons.OKCancel:
                    ok_btn.Text = "OK";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.OK;
                    ok_btn.Location = new Point(10, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    cancel_btn.Visible = true;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    cancel_btn.Location = new Point(form.ClientSize.Width - cancel_btn.Width - 10, form.ClientSize.Height - ok_btn.Height - 10);
                    break;

                case MessageBoxButtons.RetryCancel:
                    ok_btn.Text = "Retry";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.Retry;
                    ok_btn.Location = new Point(10, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    cancel_btn.Visible = true;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    cancel_btn.Location = new Point(form.ClientSize.Width - cancel_btn.Width - 10, form.ClientSize.Height - ok_btn.Height - 10);
                    break;

                case MessageBoxButtons.YesNo:
                    ok_btn.Text = "Yes";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.Yes;
                    ok_btn.Location = new Point(10, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "No";
                    cancel_btn.Visible = true;
                    cancel_btn.DialogResult = DialogResult.No;
                    cancel_btn.Location = new Point(form.ClientSize.Width - cancel_btn.Width - 10, form.ClientSize.Height - ok_btn.Height - 10);
                    break;

                default:
                    ok_btn.Text = "OK";
                    ok_btn.Visible = true;
                    ok_btn.DialogResult = DialogResult.OK;
                    ok_btn.Location = new Point(form.ClientSize.Width / 2 - ok_btn.Width / 2, form.ClientSize.Height - ok_btn.Height - 10);
                    cancel_btn.Text = "Cancel";
                    cancel_btn.Visible = false;
                    cancel_btn.DialogResult = DialogResult.Cancel;
                    break;
            }

            form.Controls.Add(ok_btn);
            form.Controls.Add(cancel_btn);
            form.Controls.Add(label);
            form.Controls.Add(icon_pictture);


            if (default_button != null)
            {
                if (default_button == 0)
                {
                    ok_btn.Select();
                }
                else
                {
                    cancel_btn.Select();
                }
            }
            else
            {
                ok_btn.Select();
            }

            DialogResult result = form.ShowDialog();
            // Same release order as the fixed-size overload: the icon bitmap first, then the form
            // with its controls.
            if (icon_pictture.Image != null)
            {
                icon_pictture.Image.Dispose();
            }
            form.Dispose();
            return result;
        }
    }
}
