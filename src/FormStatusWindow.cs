/*
 * Provides a status window that any thread can update: SetMessage and CloseStatusWindow re-run
 * themselves on the UI thread through Invoke when called from elsewhere. SetMessage shows the form
 * and puts one line in the label, or several lines in a read-only text box that it grows to fit
 * the text. It can also show OK and set Wait. CloseStatusWindow hides the form rather than closing
 * it, so the same instance is reused, and it returns early while Wait is set unless forced. The
 * Original* sizes captured in Load are restored before each message and on each hide, so growth
 * never accumulates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalleZo
{
    /// <summary>
    /// Non-modal status window owned by the main form. A plain message has no OK button and is
    /// hidden by CloseStatusWindow. A prompted message stays up until OK is pressed, the close is
    /// forced with Override, or a plain message replaces it.
    /// </summary>
    public class FormStatusWindow : Form
    {
        private delegate void CloseStatusWindowCallBack(bool Override);
        private delegate void SetMessageCallBack(string Message, bool PromptUser);
        /// <summary>
        /// True while a prompted message is showing; while it is set, CloseStatusWindow without
        /// Override does nothing.
        /// </summary>
        private bool Wait = false;
        private FormMain ParentWindow = null;
        /// <summary>
        /// Sizes are captured once in Load, after scaling, and restored before each message and
        /// after hiding.
        /// </summary>
        private int OriginalLabelHeight;
        private int OriginalFormHeight;
        private int OriginalButtonTop;
        private int OriginalTextBoxHeight;

        public FormStatusWindow(FormMain ParentWnd)
        {
            InitializeComponent();
            this.Icon = Utils.GetApplicationIcon();
            this.ParentWindow = ParentWnd;
        }

        private void FormStatusWindow_Load(object sender, EventArgs e)
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Text = Application.ProductName + " Status";
            OriginalLabelHeight = labelStatus.Height;
            OriginalFormHeight = this.Height;
            OriginalButtonTop = buttonOK.Top;
            OriginalTextBoxHeight = textBoxMultiMsg.Height;
        }

        public void SetMessage(string Message, bool PromptUser = false)
        {
            // labelStatus can only be accessed safely from the UI thread, so invoke it if calling from some non-UI thread
            if (ParentWindow.InvokeRequired)
            {
                SetMessageCallBack x = new SetMessageCallBack(SetMessage);
                // Invoke blocks until the UI thread has run the same call with the same arguments.
                ParentWindow.Invoke(x, new object[] { Message, PromptUser });
                return;
            }

            // Showing the form the first time raises Load, which captures the Original* sizes that
            // the restore below depends on.
            if (this.Visible == false) this.Show(ParentWindow);

            // Splits on '\r' and '\n' separately and drops empty pieces, so "a\r\nb" gives two
            // items and a message made only of newlines gives none. A null Message throws here.
            var items = Message.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (items.Length == 0)
            {
                // The window has already been shown at this point and keeps its previous text.
                ParentWindow.LOG("ERROR, Status Window:  Got empty message: " + Message);
                return;
            }

            // restore control sizes and visibility
            labelStatus.Height = OriginalLabelHeight;
            this.Height = OriginalFormHeight;
            buttonOK.Top = OriginalButtonTop;
            textBoxMultiMsg.Height = OriginalTextBoxHeight;
            textBoxMultiMsg.Visible = false;

            if (items.Length == 1)
            {
                labelStatus.Text = items[0];
            }
            else
            {
                // Multi-lines
                labelStatus.Text = "Messages:";
                // The text box height was restored just above, so the growth is always computed
                // from the original height.
                int AdjHeight = GetTextHeight(Message);
                textBoxMultiMsg.Height = OriginalTextBoxHeight + AdjHeight;
                this.Height += AdjHeight;
                buttonOK.Top += AdjHeight;
                textBoxMultiMsg.Text = Message;
                textBoxMultiMsg.Visible = true;
                textBoxMultiMsg.Refresh();
            }

            // Refresh immediately for quick status updates
            labelStatus.Refresh();
            this.Activate();

            if (PromptUser)
            {
                // Enable the ok button to close this status window
                buttonOK.Visible = true;
                // Until the user presses OK or a plain message replaces this one, CloseStatusWindow
                // calls without Override do nothing.
                Wait = true;
            }
            else
            {
                // hide the ok button
                buttonOK.Visible = false;
                Wait = false;
            }
        }

        public void ShowSuccessMessage(SendTypeEnum SendType, string ExtraInfo)
        {
            bool ExtraInfoExists;
            // Trim throws on a null ExtraInfo, and whitespace-only text counts as no extra
            // information. When there is none, the untouched ExtraInfo is still appended to the
            // fixed sentences below.
            if (string.IsNullOrEmpty(ExtraInfo.Trim()))
            {
                ExtraInfoExists = false;
            }
            else
            {
                ExtraInfoExists = true;
                ExtraInfo = Environment.NewLine + Environment.NewLine + ExtraInfo;
            }
            switch (SendType)
            {
                case SendTypeEnum.RemoveItems:
                    SetMessage($"Items successfully removed from inventory.  {ExtraInfo}", true);
                    break;
                case SendTypeEnum.AddItems:
                    // With extra information, add and default show only that text, and Trim
                    // removes the two prepended newlines. Remove keeps its fixed sentence, and the
                    // prepended newlines turn it into a multi-line message.
                    if (ExtraInfoExists)
                        SetMessage(ExtraInfo.Trim(), true);
                    else
                        SetMessage($"Items successfully added to inventory.  {ExtraInfo}", true);
                    break;
                default:
                    if (ExtraInfoExists)
                        SetMessage(ExtraInfo.Trim(), true);
                    else
                        SetMessage($"Success.  {ExtraInfo}", true);
                    break;
            }
        }

        private int GetTextHeight(string MultipleLines)
        {
            // Example at design size, with a box 435 wide and 20 high: a measured width of 900
            // gives (900 / 435 + 1) * 20 = 3 * 20 = 60, and a measured height of 54 brings the
            // total to 114.
            Size TextSize = TextRenderer.MeasureText(MultipleLines, textBoxMultiMsg.Font);

            // The width divided by the textbox width (+1) is how many lines we'll have to have due to wrapping, multipy by textbox item height
            int TwoLineAdditionalHeight = (TextSize.Width / textBoxMultiMsg.Width + 1) * textBoxMultiMsg.Height;

            ParentWindow.LOG("Measuring text for message, TextSize: " + TextSize.ToString());

            // return the original text height plus the calculated extra line height delta
            int Height = TextSize.Height + TwoLineAdditionalHeight;

            // if the reported height is unreasonably high, limit it some
            if (Height > 500)
            {
                ParentWindow.LOG("Manually limiting height");
                // Caps the growth at 500 extra pixels so a very long message cannot stretch the
                // form further; the text box scroll bars show the rest.
                Height = 500;
            }
            return Height;
        }

        public void CloseStatusWindow(bool Override = false)
        {
            // Override clears Wait, so after a forced close, later unforced calls are not blocked
            // either.
            if (Wait)
            {
                if (Override) Wait = false;
            }
            if (Wait) return;

            // thread-safe close
            if (this.InvokeRequired)
            {
                CloseStatusWindowCallBack x = new CloseStatusWindowCallBack(CloseStatusWindow);
                // Re-enters on the UI thread; Wait was already cleared above, so the nested call
                // goes straight to hiding.
                Invoke(x, new object[] { Override });
            }
            else
            {
                // Hiding keeps the instance alive for the next SetMessage, and Load does not run
                // again.
                this.Hide();

                // restore original height after possibly increasing for multiline messages
                labelStatus.Height = OriginalLabelHeight;
                this.Height = OriginalFormHeight;
                buttonOK.Top = OriginalButtonTop;
                textBoxMultiMsg.Height = OriginalTextBoxHeight;
                textBoxMultiMsg.Visible = false;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Wait is cleared first; otherwise the unforced close below would return at once.
            Wait = false;
            CloseStatusWindow();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Label labelStatus;
        private Button buttonOK;
        private TextBox textBoxMultiMsg;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStatusWindow));
            this.labelStatus = new Label();
            this.buttonOK = new Button();
            this.textBoxMultiMsg = new TextBox();
            this.SuspendLayout();
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new Point(1, 17);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(438, 23);
            this.labelStatus.TabIndex = 0;
            this.labelStatus.Text = "Standing By...";
            this.labelStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(177, 87);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(87, 31);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Visible = false;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // textBoxMultiMsg
            // 
            this.textBoxMultiMsg.Location = new Point(4, 51);
            this.textBoxMultiMsg.Multiline = true;
            this.textBoxMultiMsg.Name = "textBoxMultiMsg";
            this.textBoxMultiMsg.ReadOnly = true;
            this.textBoxMultiMsg.ScrollBars = ScrollBars.Both;
            this.textBoxMultiMsg.Size = new Size(435, 20);
            this.textBoxMultiMsg.TabIndex = 2;
            this.textBoxMultiMsg.Text = "Multiple Lines";
            this.textBoxMultiMsg.Visible = false;
            // 
            // FormStatusWindow
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(440, 134);
            this.ControlBox = false;
            this.Controls.Add(this.textBoxMultiMsg);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelStatus);
            this.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormStatusWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Status";
            this.TopMost = true;
            this.Load += new EventHandler(this.FormStatusWindow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
