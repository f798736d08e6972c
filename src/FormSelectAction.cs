/*
 * Offers a choice of send actions as push-button radio buttons and hides and collapses any button
 * that the permission mask passed to the constructor does not allow. On Load it shrinks the form
 * by one row per hidden button and restores the last action saved in application settings if that
 * action is still permitted. It then makes sure a permitted button is checked and repaints each
 * button's image. Callers read SelectedSendType afterwards: SetRadioButtonImage writes it for the
 * checked button, and buttonSend_Click stores it back into settings as an int. Send and Cancel
 * close the dialog through their DialogResult values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalleZo
{
    public class FormSelectAction : Form
    {
        private PermissionsEnum Permissions;
        public SendTypeEnum SelectedSendType;

        public FormSelectAction(PermissionsEnum Mask)
        {
            // Load reads this mask to decide which buttons to hide and which saved action may be
            // restored.
            Permissions = Mask;
            InitializeComponent();
            // The icon from Utils replaces the one InitializeComponent loads from resources, so it
            // must come after that call.
            Icon = Utils.GetApplicationIcon();
        }

        private void FormSelectAction_Load(object sender, EventArgs e)
        {
            this.BringToFront();
            // One row is the vertical distance between two adjacent buttons, margin included: at
            // design size 45 - 4 = 41 pixels.
            int ButtonsHeight = Math.Abs(radioButtonPlaceOrder.Top - radioButtonRemoveItems.Top);
            this.SuspendLayout();
            // note:  Manually adjusting the height of the form is another option that could replace flowlayoutpanel
            if (!Permissions.HasFlag(PermissionsEnum.RemoveItems))
            {
                // The TopDown flow panel closes the gap a hidden button leaves, and the
                // bottom-docked Send/Cancel panel follows the shrinking form edge.
                radioButtonRemoveItems.Visible = false;
                this.Height -= ButtonsHeight;
            }

            if (!Permissions.HasFlag(PermissionsEnum.AddItemsSetQuantity))
            {
                radioButtonAddItems.Visible = false;
                radioButtonSetQuantity.Visible = false;
                // The add and set-quantity buttons share one permission, so hiding them removes
                // two rows.
                this.Height -= ButtonsHeight;
                this.Height -= ButtonsHeight;
            }

            if (!Permissions.HasFlag(PermissionsEnum.PlaceOrder))
            {
                radioButtonPlaceOrder.Visible = false;
                this.Height -= ButtonsHeight;
            }

            if (!Permissions.HasFlag(PermissionsEnum.ReceiveItems))
            {
                radioButtonReceiveItem.Visible = false;
                this.Height -= ButtonsHeight;
            }
            this.ResumeLayout();

            // load settings - start with last saved setting
            if (Properties.Settings.Default["LastSelectedSendType"] == null)
            {
                SelectedSendType = SendTypeEnum.None;
            }
            else
            {
                // buttonSend_Click stores this as an int. The saved action is restored only if the
                // current permissions still allow its button.
                SelectedSendType = (SendTypeEnum)Properties.Settings.Default["LastSelectedSendType"];
                // There is no case for None, so None or a saved action whose button is not
                // permitted checks nothing here, and ForceOneSelection then picks the first
                // permitted button.
                switch (SelectedSendType)
                {
                    case SendTypeEnum.AddItems:
                        if (IsPermitted(radioButtonAddItems)) radioButtonAddItems.Checked = true;
                        break;
                    case SendTypeEnum.PlaceOrder:
                        if (IsPermitted(radioButtonPlaceOrder)) radioButtonPlaceOrder.Checked = true;
                        break;
                    case SendTypeEnum.ReceiveItems:
                        if (IsPermitted(radioButtonReceiveItem)) radioButtonReceiveItem.Checked = true;
                        break;
                    case SendTypeEnum.RemoveItems:
                        if (IsPermitted(radioButtonRemoveItems)) radioButtonRemoveItems.Checked = true;
                        break;
                    case SendTypeEnum.SetQuantity:
                        if (IsPermitted(radioButtonSetQuantity)) radioButtonSetQuantity.Checked = true;
                        break;
                }
            }

            // Make sure that one is selected
            ForceOneSelection();

            // adjust icons so that the checkbox has an icon according to whether or not it is checked
            radioButton_Click(null, null);
        }

        /// <summary>
        /// Handles Click for all five buttons and is also called directly from Load, and it ignores
        /// its arguments. Each button gets image 0 or 1, and SelectedSendType is set from the
        /// checked one. Checking one radio button unchecks the others in the same flow panel, so at
        /// most one assignment happens.
        /// </summary>
        private void radioButton_Click(object sender, EventArgs e)
        {
            SetRadioButtonImage(radioButtonPlaceOrder, SendTypeEnum.PlaceOrder);
            SetRadioButtonImage(radioButtonRemoveItems, SendTypeEnum.RemoveItems);
            SetRadioButtonImage(radioButtonReceiveItem, SendTypeEnum.ReceiveItems);
            SetRadioButtonImage(radioButtonAddItems, SendTypeEnum.AddItems);
            SetRadioButtonImage(radioButtonSetQuantity, SendTypeEnum.SetQuantity);
        }

        /// <summary>
        /// If no permitted button is checked, this checks the first permitted one in panel order:
        /// place order, remove, add, set quantity, receive. If none is permitted, nothing is checked.
        /// </summary>
        private void ForceOneSelection()
        {
            foreach (Control Child in flowLayoutPanelUpper.Controls)
            {
                // A button counts only if it is both permitted and checked, so a checked button
                // that is hidden is passed over.
                if (Child is RadioButton rb && IsPermitted(rb) && rb.Checked)
                    return;
            }

            foreach (Control Child in flowLayoutPanelUpper.Controls)
            {
                // Controls are enumerated in the order InitializeComponent added them to the flow
                // panel.
                if (Child is RadioButton rb && IsPermitted(rb))
                {
                    rb.Checked = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Whether the permissions mask allows this button. Load runs before the dialog is shown,
        /// when no button reports Visible as true, so it asks this instead.
        /// </summary>
        private bool IsPermitted(RadioButton RadButton)
        {
            if (RadButton == radioButtonRemoveItems) return Permissions.HasFlag(PermissionsEnum.RemoveItems);
            if (RadButton == radioButtonAddItems || RadButton == radioButtonSetQuantity)
                return Permissions.HasFlag(PermissionsEnum.AddItemsSetQuantity);
            if (RadButton == radioButtonPlaceOrder) return Permissions.HasFlag(PermissionsEnum.PlaceOrder);
            // Any button not matched above falls through to the receive-items permission.
            return Permissions.HasFlag(PermissionsEnum.ReceiveItems);
        }

        private void SetRadioButtonImage(RadioButton RadButton, SendTypeEnum Selected)
        {
            if (RadButton.Checked)
            {
                // Index 1 is the image keyed green_checkmark in imageListIcons, and index 0 is the
                // one keyed red_xmark.
                RadButton.ImageIndex = 1;
                SelectedSendType = Selected;
            }
            else
            {
                RadButton.ImageIndex = 0;
            }
        }

        /// <summary>
        /// The button's DialogResult.OK closes the dialog after this handler, and Cancel closes it
        /// without touching settings.
        /// </summary>
        private void buttonSend_Click(object sender, EventArgs e)
        {
            // save the selected action
            Properties.Settings.Default["LastSelectedSendType"] = (int)SelectedSendType;
        }

        /// <summary>
        /// The handler is empty because the button's DialogResult.Cancel alone closes the dialog,
        /// and CancelButton also maps Escape to it.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private RadioButton radioButtonPlaceOrder;
        private RadioButton radioButtonRemoveItems;
        private RadioButton radioButtonAddItems;
        private RadioButton radioButtonSetQuantity;
        private RadioButton radioButtonReceiveItem;
        private Button buttonSend;
        private Button buttonCancel;
        private FlowLayoutPanel flowLayoutPanelUpper;
        private Panel panelLower;
        private ImageList imageListIcons;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets AcceptButton to Send so Enter confirms, and adds the radio buttons to
        /// flowLayoutPanelUpper in the order that ForceOneSelection relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectAction));
            this.radioButtonPlaceOrder = new RadioButton();
            this.imageListIcons = new ImageList(this.components);
            this.radioButtonRemoveItems = new RadioButton();
            this.radioButtonAddItems = new RadioButton();
            this.radioButtonSetQuantity = new RadioButton();
            this.radioButtonReceiveItem = new RadioButton();
            this.buttonSend = new Button();
            this.buttonCancel = new Button();
            this.flowLayoutPanelUpper = new FlowLayoutPanel();
            this.panelLower = new Panel();
            this.flowLayoutPanelUpper.SuspendLayout();
            this.panelLower.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonPlaceOrder
            // 
            this.radioButtonPlaceOrder.Appearance = Appearance.Button;
            this.radioButtonPlaceOrder.ImageAlign = ContentAlignment.MiddleLeft;
            this.radioButtonPlaceOrder.ImageIndex = 0;
            this.radioButtonPlaceOrder.ImageList = this.imageListIcons;
            this.radioButtonPlaceOrder.Location = new Point(5, 4);
            this.radioButtonPlaceOrder.Margin = new Padding(5, 4, 5, 4);
            this.radioButtonPlaceOrder.Name = "radioButtonPlaceOrder";
            this.radioButtonPlaceOrder.Size = new Size(498, 33);
            this.radioButtonPlaceOrder.TabIndex = 0;
            this.radioButtonPlaceOrder.Text = "Place order directly";
            this.radioButtonPlaceOrder.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.radioButtonPlaceOrder.UseVisualStyleBackColor = true;
            this.radioButtonPlaceOrder.Click += new EventHandler(this.radioButton_Click);
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageStream = (ImageListStreamer)resources.GetObject("imageListIcons.ImageStream");
            this.imageListIcons.TransparentColor = Color.Transparent;
            this.imageListIcons.Images.SetKeyName(0, "red_xmark.png");
            this.imageListIcons.Images.SetKeyName(1, "green_checkmark.png");
            // 
            // radioButtonRemoveItems
            // 
            this.radioButtonRemoveItems.Appearance = Appearance.Button;
            this.radioButtonRemoveItems.ImageAlign = ContentAlignment.MiddleLeft;
            this.radioButtonRemoveItems.ImageIndex = 0;
            this.radioButtonRemoveItems.ImageList = this.imageListIcons;
            this.radioButtonRemoveItems.Location = new Point(5, 45);
            this.radioButtonRemoveItems.Margin = new Padding(5, 4, 5, 4);
            this.radioButtonRemoveItems.Name = "radioButtonRemoveItems";
            this.radioButtonRemoveItems.Size = new Size(498, 33);
            this.radioButtonRemoveItems.TabIndex = 1;
            this.radioButtonRemoveItems.Text = "Remove scanned items from inventory (Usage UOM)";
            this.radioButtonRemoveItems.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.radioButtonRemoveItems.UseVisualStyleBackColor = true;
            this.radioButtonRemoveItems.Click += new EventHandler(this.radioButton_Click);
            // 
            // radioButtonAddItems
            // 
            this.radioButtonAddItems.Appearance = Appearance.Button;
            this.radioButtonAddItems.ImageAlign = ContentAlignment.MiddleLeft;
            this.radioButtonAddItems.ImageIndex = 0;
            this.radioButtonAddItems.ImageList = this.imageListIcons;
            this.radioButtonAddItems.Location = new Point(5, 86);
            this.radioButtonAddItems.Margin = new Padding(5, 4, 5, 4);
            this.radioButtonAddItems.Name = "radioButtonAddItems";
            this.radioButtonAddItems.Size = new Size(498, 33);
            this.radioButtonAddItems.TabIndex = 2;
            this.radioButtonAddItems.Text = "Add scanned items to inventory (Usage UOM)";
            this.radioButtonAddItems.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.radioButtonAddItems.UseVisualStyleBackColor = true;
            this.radioButtonAddItems.Click += new EventHandler(this.radioButton_Click);
            // 
            // radioButtonSetQuantity
            // 
            this.radioButtonSetQuantity.Appearance = Appearance.Button;
            this.radioButtonSetQuantity.ImageAlign = ContentAlignment.MiddleLeft;
            this.radioButtonSetQuantity.ImageIndex = 0;
            this.radioButtonSetQuantity.ImageList = this.imageListIcons;
            this.radioButtonSetQuantity.Location = new Point(5, 127);
            this.radioButtonSetQuantity.Margin = new Padding(5, 4, 5, 4);
            this.radioButtonSetQuantity.Name = "radioButtonSetQuantity";
            this.radioButtonSetQuantity.Size = new Size(498, 33);
            this.radioButtonSetQuantity.TabIndex = 3;
            this.radioButtonSetQuantity.Text = "Set quantity on hand with quantity scanned (Usage UOM)";
            this.radioButtonSetQuantity.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.radioButtonSetQuantity.UseVisualStyleBackColor = true;
            this.radioButtonSetQuantity.Click += new EventHandler(this.radioButton_Click);
            // 
            // radioButtonReceiveItem
            // 
            this.radioButtonReceiveItem.Appearance = Appearance.Button;
            this.radioButtonReceiveItem.ImageAlign = ContentAlignment.MiddleLeft;
            this.radioButtonReceiveItem.ImageIndex = 0;
            this.radioButtonReceiveItem.ImageList = this.imageListIcons;
            this.radioButtonReceiveItem.Location = new Point(5, 168);
            this.radioButtonReceiveItem.Margin = new Padding(5, 4, 5, 4);
            this.radioButtonReceiveItem.Name = "radioButtonReceiveItem";
            this.radioButtonReceiveItem.Size = new Size(498, 33);
            this.radioButtonReceiveItem.TabIndex = 4;
            this.radioButtonReceiveItem.Text = "Receive item from vendor (Reorder UOM)";
            this.radioButtonReceiveItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.radioButtonReceiveItem.UseVisualStyleBackColor = true;
            this.radioButtonReceiveItem.Click += new EventHandler(this.radioButton_Click);
            // 
            // buttonSend
            // 
            this.buttonSend.DialogResult = DialogResult.OK;
            this.buttonSend.Location = new Point(141, 16);
            this.buttonSend.Margin = new Padding(5, 4, 5, 4);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new Size(113, 31);
            this.buttonSend.TabIndex = 0;
            this.buttonSend.Text = "Send";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new EventHandler(this.buttonSend_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(303, 16);
            this.buttonCancel.Margin = new Padding(5, 4, 5, 4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(113, 31);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // flowLayoutPanelUpper
            // 
            this.flowLayoutPanelUpper.Controls.Add(this.radioButtonPlaceOrder);
            this.flowLayoutPanelUpper.Controls.Add(this.radioButtonRemoveItems);
            this.flowLayoutPanelUpper.Controls.Add(this.radioButtonAddItems);
            this.flowLayoutPanelUpper.Controls.Add(this.radioButtonSetQuantity);
            this.flowLayoutPanelUpper.Controls.Add(this.radioButtonReceiveItem);
            this.flowLayoutPanelUpper.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanelUpper.Location = new Point(18, 16);
            this.flowLayoutPanelUpper.Margin = new Padding(5, 4, 5, 4);
            this.flowLayoutPanelUpper.Name = "flowLayoutPanelUpper";
            this.flowLayoutPanelUpper.Size = new Size(520, 220);
            this.flowLayoutPanelUpper.TabIndex = 1;
            // 
            // panelLower
            // 
            this.panelLower.Controls.Add(this.buttonSend);
            this.panelLower.Controls.Add(this.buttonCancel);
            this.panelLower.Dock = DockStyle.Bottom;
            this.panelLower.Location = new Point(0, 271);
            this.panelLower.Margin = new Padding(5, 4, 5, 4);
            this.panelLower.Name = "panelLower";
            this.panelLower.Size = new Size(555, 65);
            this.panelLower.TabIndex = 0;
            // 
            // FormSelectAction
            // 
            this.AcceptButton = this.buttonSend;
            this.AutoScaleDimensions = new SizeF(18F, 36F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(555, 336);
            this.Controls.Add(this.panelLower);
            this.Controls.Add(this.flowLayoutPanelUpper);
            this.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(5, 4, 5, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSelectAction";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Action";
            this.TopMost = true;
            this.Load += new EventHandler(this.FormSelectAction_Load);
            this.flowLayoutPanelUpper.ResumeLayout(false);
            this.panelLower.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
