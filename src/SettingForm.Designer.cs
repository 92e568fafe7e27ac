namespace FixSFCDetails
{
    partial class SettingForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingForm));
            lblSFCDetailsFile = new System.Windows.Forms.Label();
            txtSFCDetailsFile = new System.Windows.Forms.TextBox();
            btnSFCDetailsFile = new System.Windows.Forms.Button();
            lblBadSysDir = new System.Windows.Forms.Label();
            txtBadSysDir = new System.Windows.Forms.TextBox();
            btnBadSysDir = new System.Windows.Forms.Button();
            lblSrcSysDir = new System.Windows.Forms.Label();
            txtSrcSysDir = new System.Windows.Forms.TextBox();
            btnSrcSysDir = new System.Windows.Forms.Button();
            lblCpyToDir = new System.Windows.Forms.Label();
            txtCpyToDir = new System.Windows.Forms.TextBox();
            btnCpyToDir = new System.Windows.Forms.Button();
            chkAutoBackup = new System.Windows.Forms.CheckBox();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            SuspendLayout();
            // 
            // lblSFCDetailsFile
            // 
            resources.ApplyResources(lblSFCDetailsFile, "lblSFCDetailsFile");
            lblSFCDetailsFile.Name = "lblSFCDetailsFile";
            // 
            // txtSFCDetailsFile
            // 
            resources.ApplyResources(txtSFCDetailsFile, "txtSFCDetailsFile");
            txtSFCDetailsFile.Name = "txtSFCDetailsFile";
            // 
            // btnSFCDetailsFile
            // 
            resources.ApplyResources(btnSFCDetailsFile, "btnSFCDetailsFile");
            btnSFCDetailsFile.Name = "btnSFCDetailsFile";
            btnSFCDetailsFile.UseVisualStyleBackColor = true;
            btnSFCDetailsFile.Click += btnSFCDetailsFile_Click;
            // 
            // lblBadSysDir
            // 
            resources.ApplyResources(lblBadSysDir, "lblBadSysDir");
            lblBadSysDir.Name = "lblBadSysDir";
            // 
            // txtBadSysDir
            // 
            resources.ApplyResources(txtBadSysDir, "txtBadSysDir");
            txtBadSysDir.Name = "txtBadSysDir";
            // 
            // btnBadSysDir
            // 
            resources.ApplyResources(btnBadSysDir, "btnBadSysDir");
            btnBadSysDir.Name = "btnBadSysDir";
            btnBadSysDir.UseVisualStyleBackColor = true;
            btnBadSysDir.Click += btnBadSysDir_Click;
            // 
            // lblSrcSysDir
            // 
            resources.ApplyResources(lblSrcSysDir, "lblSrcSysDir");
            lblSrcSysDir.Name = "lblSrcSysDir";
            // 
            // txtSrcSysDir
            // 
            resources.ApplyResources(txtSrcSysDir, "txtSrcSysDir");
            txtSrcSysDir.Name = "txtSrcSysDir";
            // 
            // btnSrcSysDir
            // 
            resources.ApplyResources(btnSrcSysDir, "btnSrcSysDir");
            btnSrcSysDir.Name = "btnSrcSysDir";
            btnSrcSysDir.UseVisualStyleBackColor = true;
            btnSrcSysDir.Click += btnSrcSysDir_Click;
            // 
            // lblCpyToDir
            // 
            resources.ApplyResources(lblCpyToDir, "lblCpyToDir");
            lblCpyToDir.Name = "lblCpyToDir";
            // 
            // txtCpyToDir
            // 
            resources.ApplyResources(txtCpyToDir, "txtCpyToDir");
            txtCpyToDir.Name = "txtCpyToDir";
            // 
            // btnCpyToDir
            // 
            resources.ApplyResources(btnCpyToDir, "btnCpyToDir");
            btnCpyToDir.Name = "btnCpyToDir";
            btnCpyToDir.UseVisualStyleBackColor = true;
            btnCpyToDir.Click += btnCpyToDir_Click;
            // 
            // chkAutoBackup
            // 
            resources.ApplyResources(chkAutoBackup, "chkAutoBackup");
            chkAutoBackup.Name = "chkAutoBackup";
            chkAutoBackup.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.Name = "btnOK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            AcceptButton = btnOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(chkAutoBackup);
            Controls.Add(btnCpyToDir);
            Controls.Add(txtCpyToDir);
            Controls.Add(lblCpyToDir);
            Controls.Add(btnSrcSysDir);
            Controls.Add(txtSrcSysDir);
            Controls.Add(lblSrcSysDir);
            Controls.Add(btnBadSysDir);
            Controls.Add(txtBadSysDir);
            Controls.Add(lblBadSysDir);
            Controls.Add(btnSFCDetailsFile);
            Controls.Add(txtSFCDetailsFile);
            Controls.Add(lblSFCDetailsFile);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSFCDetailsFile;
        private System.Windows.Forms.TextBox txtSFCDetailsFile;
        private System.Windows.Forms.Button btnSFCDetailsFile;
        private System.Windows.Forms.Label lblBadSysDir;
        private System.Windows.Forms.TextBox txtBadSysDir;
        private System.Windows.Forms.Button btnBadSysDir;
        private System.Windows.Forms.Label lblSrcSysDir;
        private System.Windows.Forms.TextBox txtSrcSysDir;
        private System.Windows.Forms.Button btnSrcSysDir;
        private System.Windows.Forms.Label lblCpyToDir;
        private System.Windows.Forms.TextBox txtCpyToDir;
        private System.Windows.Forms.Button btnCpyToDir;
        private System.Windows.Forms.CheckBox chkAutoBackup;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    }
}
