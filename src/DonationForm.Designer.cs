using System.Drawing;

namespace FixSFCDetails
{
    partial class DonationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DonationForm));
            lblWechatNote = new System.Windows.Forms.Label();
            lblAlipayNote = new System.Windows.Forms.Label();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            btnPaypal = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            SuspendLayout();
            // 
            // lblWechatNote
            // 
            resources.ApplyResources(lblWechatNote, "lblWechatNote");
            lblWechatNote.Name = "lblWechatNote";
            // 
            // lblAlipayNote
            // 
            resources.ApplyResources(lblAlipayNote, "lblAlipayNote");
            lblAlipayNote.Name = "lblAlipayNote";
            // 
            // pictureBox2
            // 
            pictureBox2.Image = global::FixSFCDetails.Properties.Resources.zfb_take_money;
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = global::FixSFCDetails.Properties.Resources.wechat_take_money;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // btnPaypal
            // 
            btnPaypal.BackgroundImage = global::FixSFCDetails.Properties.Resources.paypal;
            resources.ApplyResources(btnPaypal, "btnPaypal");
            btnPaypal.FlatAppearance.BorderSize = 2;
            btnPaypal.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 224, 192);
            btnPaypal.FlatAppearance.MouseOverBackColor = Color.FromArgb(128, 128, 255);
            btnPaypal.Name = "btnPaypal";
            btnPaypal.UseVisualStyleBackColor = true;
            btnPaypal.MouseEnter += btnPaypal_MouseEnter;
            btnPaypal.MouseHover += btnPaypal_MouseHover;
            btnPaypal.MouseUp += btnPaypal_MouseUp;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(btnPaypal);
            Controls.Add(lblAlipayNote);
            Controls.Add(lblWechatNote);
            Controls.Add(pictureBox2);
            Controls.Add(pictureBox1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DonationForm";
            Load += DonationForm_Load;
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblWechatNote;
        private System.Windows.Forms.Label lblAlipayNote;
        private System.Windows.Forms.Button btnPaypal;
    }
}
