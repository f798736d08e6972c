/*
 * Lists the scan files waiting in the pending folder and sends the selected one with an action the
 * user picks. On load, the window prunes old logs, restores its saved position, fills the list and
 * updates the Send button. Send opens FormSelectAction limited to Permissions, then renames the
 * file with the chosen action's tag, or with None on cancel. After a real action it reloads the
 * list, since tagged files drop out of it, and shows the success text in the shared status window.
 * Closing the window saves its position for the next load.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace TalleZo
{
    /// <summary>
    /// Main window: lists the pending scan files and sends the selected one with the action the
    /// user picks. It owns the status window and this run's log file.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Nothing loads the user's permissions yet, so every action is allowed.
        /// </summary>
        private PermissionsEnum Permissions = PermissionsEnum.PlaceOrder | PermissionsEnum.RemoveItems |
            PermissionsEnum.AddItemsSetQuantity | PermissionsEnum.ReceiveItems;
        /// <summary>
        /// The name is computed once per window, so every LOG call from this instance appends to
        /// the same file under the Logs folder.
        /// </summary>
        private readonly string LogFileName = Utils.MakeLogFileName();
        internal FormStatusWindow StatusWindow;

        public FormMain()
        {
            InitializeComponent();
            this.Text = Application.ProductName;
            this.Icon = Utils.GetApplicationIcon();
            // A single status window is made here and reused for every message; tests reach it
            // through this internal field right after construction.
            StatusWindow = new FormStatusWindow(this);
        }

        /// <summary>
        /// Append a timestamped line to this run's log file
        /// </summary>
        public void LOG(string Msg)
        {
            // Each call opens, appends and closes the file, so nothing is held open between calls;
            // lines read as the 24-hour timestamp, two spaces, then the message.
            File.AppendAllText(LogFileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + Msg +
                Environment.NewLine);
        }

        /// <summary>
        /// Send is only possible while a pending item is selected
        /// </summary>
        public void EnableDisableControls()
        {
            // The list has no selection after a reload, so this has to run again after every
            // GetPendingItems call.
            buttonSend.Enabled = listBoxPendingItems.SelectedItem != null;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // Pruning runs first and reports through this window's LOG; files older than two weeks
            // are removed, for example one last written 15 days ago.
            Utils.DeleteOldLogFiles(LOG);
            // StartPosition is Manual, so this location stands; a saved point of (0,0) or one off
            // screen is replaced by (200,200).
            Utils.NicePositionForm(this, Properties.Settings.Default.MainWindowLocation);
            // Only untagged and None-tagged files are listed, in time-stamp order, and the count
            // is logged.
            PendingItems.GetPendingItems(this, listBoxPendingItems);
            EnableDisableControls();
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            Properties.Settings.Default.MainWindowLocation = this.Location;
            Properties.Settings.Default.Save();
        }

        private void listBoxPendingItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            // The list holds bare file names, so the pending directory is joined back on before
            // renaming.
            string PendingFile = Path.Combine(Utils.GetPendingDirectory(),
                (string)listBoxPendingItems.SelectedItem);
            // This stays None when the dialog is cancelled or closed, which marks the file None
            // instead of sending it.
            SendTypeEnum SendType = SendTypeEnum.None;

            // The dialog shows only the actions Permissions grants, and its choice is read only on
            // OK.
            using (FormSelectAction SelectAction = new FormSelectAction(Permissions))
            {
                if (SelectAction.ShowDialog(this) == DialogResult.OK)
                {
                    SendType = SelectAction.SelectedSendType;
                }
            }

            // A None tag reloads the list inside RenamePendingFile
            Utils.RenamePendingFile(this, PendingFile, SendType);
            if (SendType != SendTypeEnum.None)
            {
                // The sent file now carries an action tag and leaves the list; the reload clears
                // the selection, so the controls are updated afterwards.
                PendingItems.GetPendingItems(this, listBoxPendingItems);
                EnableDisableControls();
                // An empty extra text makes the window show the action's default line, e.g.
                // RemoveItems gives "Items successfully removed from inventory.  ".
                StatusWindow.ShowSuccessMessage(SendType, "");
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Label labelPendingItems;
        internal ListBox listBoxPendingItems;
        private Button buttonSend;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter press Send, and the 400-wide list anchored on all sides grows
        /// with the window down to the 300x200 minimum.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPendingItems = new Label();
            this.listBoxPendingItems = new ListBox();
            this.buttonSend = new Button();
            this.SuspendLayout();
            // 
            // labelPendingItems
            // 
            this.labelPendingItems.AutoSize = true;
            this.labelPendingItems.Location = new Point(12, 12);
            this.labelPendingItems.Name = "labelPendingItems";
            this.labelPendingItems.Size = new Size(118, 18);
            this.labelPendingItems.TabIndex = 0;
            this.labelPendingItems.Text = "Pending items:";
            // 
            // listBoxPendingItems
            // 
            this.listBoxPendingItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listBoxPendingItems.IntegralHeight = false;
            this.listBoxPendingItems.ItemHeight = 18;
            this.listBoxPendingItems.Location = new Point(12, 36);
            this.listBoxPendingItems.Name = "listBoxPendingItems";
            this.listBoxPendingItems.Size = new Size(416, 220);
            this.listBoxPendingItems.TabIndex = 1;
            this.listBoxPendingItems.SelectedIndexChanged += new EventHandler(this.listBoxPendingItems_SelectedIndexChanged);
            // 
            // buttonSend
            // 
            this.buttonSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonSend.Location = new Point(315, 268);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new Size(113, 31);
            this.buttonSend.TabIndex = 2;
            this.buttonSend.Text = "Send";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new EventHandler(this.buttonSend_Click);
            // 
            // FormMain
            // 
            this.AcceptButton = this.buttonSend;
            this.AutoScaleDimensions = new SizeF(9F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(440, 311);
            this.Controls.Add(this.buttonSend);
            this.Controls.Add(this.listBoxPendingItems);
            this.Controls.Add(this.labelPendingItems);
            this.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new Size(300, 200);
            this.Name = "FormMain";
            this.StartPosition = FormStartPosition.Manual;
            this.Load += new EventHandler(this.FormMain_Load);
            this.FormClosing += new FormClosingEventHandler(this.FormMain_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
