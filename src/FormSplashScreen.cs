/*
 * Shows a borderless, topmost splash form with a drop shadow, the product name and the launcher
 * logo, and then fades it out. A 75 ms timer leaves it opaque for four ticks and then lowers
 * Opacity by 0.04 per tick, so the fade takes about 25 more ticks, roughly 1.9 seconds, before
 * Close. A click or key press closes it at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalleZo
{
    public class FormSplashScreen : Form
    {
        private int Counter = 0;

        public FormSplashScreen()
        {
            InitializeComponent();
            Icon = Utils.GetApplicationIcon();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // This Win32 class style asks the system to draw a shadow under the window, which
                // otherwise has no border because FormBorderStyle is None.
                int CS_DROPSHADOW = 0x20000;
                cp.ClassStyle = cp.ClassStyle | CS_DROPSHADOW;
                return cp;
            }
        }

        private void FormSplashScreen_Load(object sender, EventArgs e)
        {
            Utils.GetCompanyProductVersion(out _, out string Product, out _, out _);
            labelInitializing.Text = $"Initializing {Product}.  Please wait...";
            labelInitializing.Left = (this.ClientSize.Width - labelInitializing.Width) / 2;
            pictureBoxLogo.Image = Utils.GetLauncherLogo();
        }

        private void timerSplashScreen_Tick(object sender, EventArgs e)
        {
            Counter += 1;
            if (Counter > 4)
            {
                this.Opacity -= 0.04;
                // The test uses <= rather than == because repeated subtraction of 0.04 need not
                // land exactly on zero.
                if (this.Opacity <= 0d)
                {
                    Close();
                }
            }
        }

        private void FormSplashScreen_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FormSplashScreen_KeyDown(object sender, KeyEventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBoxLogo;
        private Timer timerSplashScreen;
        private Panel panelBorder;
        private Panel panelGray;
        private Label labelInitializing;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplashScreen));
            this.pictureBoxLogo = new PictureBox();
            this.timerSplashScreen = new Timer(this.components);
            this.panelBorder = new Panel();
            this.panelGray = new Panel();
            this.labelInitializing = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.panelBorder.SuspendLayout();
            this.panelGray.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBoxLogo.Image = (Image)resources.GetObject("pictureBoxLogo.Image");
            this.pictureBoxLogo.Location = new Point(-12, 56);
            this.pictureBoxLogo.Margin = new Padding(0);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new Size(982, 373);
            this.pictureBoxLogo.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxLogo.TabIndex = 0;
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new EventHandler(this.FormSplashScreen_Click);
            // 
            // timerSplashScreen
            // 
            this.timerSplashScreen.Enabled = true;
            this.timerSplashScreen.Interval = 75;
            this.timerSplashScreen.Tick += new EventHandler(this.timerSplashScreen_Tick);
            // 
            // panelBorder
            // 
            this.panelBorder.BackColor = Color.FromArgb(204, 204, 204);
            this.panelBorder.Controls.Add(this.panelGray);
            this.panelBorder.Dock = DockStyle.Fill;
            this.panelBorder.Location = new Point(0, 0);
            this.panelBorder.Margin = new Padding(6);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new Size(1030, 535);
            this.panelBorder.TabIndex = 1;
            // 
            // panelGray
            // 
            this.panelGray.BackColor = SystemColors.Control;
            this.panelGray.Controls.Add(this.labelInitializing);
            this.panelGray.Controls.Add(this.pictureBoxLogo);
            this.panelGray.Location = new Point(24, 23);
            this.panelGray.Margin = new Padding(0);
            this.panelGray.Name = "panelGray";
            this.panelGray.Size = new Size(982, 488);
            this.panelGray.TabIndex = 1;
            this.panelGray.Click += new EventHandler(this.FormSplashScreen_Click);
            // 
            // labelInitializing
            // 
            this.labelInitializing.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelInitializing.Location = new Point(6, 40);
            this.labelInitializing.Margin = new Padding(6, 0, 6, 0);
            this.labelInitializing.Name = "labelInitializing";
            this.labelInitializing.Size = new Size(970, 35);
            this.labelInitializing.TabIndex = 1;
            this.labelInitializing.Text = "Initializing TalleZo...";
            this.labelInitializing.TextAlign = ContentAlignment.MiddleCenter;
            this.labelInitializing.UseMnemonic = false;
            // 
            // FormSplashScreen
            // 
            this.AutoScaleDimensions = new SizeF(12F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1030, 535);
            this.Controls.Add(this.panelBorder);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(6);
            this.MaximizeBox = false;
            this.Name = "FormSplashScreen";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "TalleZo Starting...";
            this.TopMost = true;
            this.Load += new EventHandler(this.FormSplashScreen_Load);
            this.Click += new EventHandler(this.FormSplashScreen_Click);
            this.KeyDown += new KeyEventHandler(this.FormSplashScreen_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.panelBorder.ResumeLayout(false);
            this.panelGray.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
