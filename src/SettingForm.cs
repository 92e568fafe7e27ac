/*
 * Edits the SFC details file, the corrupted and source Windows folders, the backup folder and the
 * auto backup flag. The constructor applies the saved language, builds the controls and copies
 * SettingManager's current values into them. The browse buttons share one file dialog and one
 * folder dialog. OK trims the text, stores it in SettingManager and copies the resulting values
 * into Properties.Settings before saving. Cancel stores nothing, so SettingManager and the saved
 * settings keep their values.
 */
using System;
using System.Windows.Forms;
using FixSFCDetailsBase.Manager;
using FixSFCDetailsBase.Utils;
using NLog;

namespace FixSFCDetails
{
    /// <summary>
    /// Sets the SFC details file, the corrupted and source Windows folders, the backup folder and
    /// auto backup. OK keeps them in SettingManager and in the saved settings.
    /// </summary>
    public partial class SettingForm : Form
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public SettingForm()
        {
            // This runs before InitializeComponent, whose ApplyResources calls load each control's
            // localized text.
            CommonUtil.SetLang(Properties.Settings.Default.Lang);
            InitializeComponent();
            txtSFCDetailsFile.Text = SettingManager.SFCDetailsFile;
            txtBadSysDir.Text = SettingManager.BadSysDir;
            txtSrcSysDir.Text = SettingManager.SrcSysDir;
            txtCpyToDir.Text = SettingManager.CpyToDir;
            chkAutoBackup.Checked = SettingManager.AutoBackup;
        }

        private void btnSFCDetailsFile_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                txtSFCDetailsFile.Text = openFileDialog1.FileName;
        }

        private void btnBadSysDir_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
                txtBadSysDir.Text = folderBrowserDialog1.SelectedPath;
        }

        /// <summary>
        /// The new folder is appended to the existing list. For example, a box holding "C:\a;" plus
        /// a pick of "D:\b" gives "C:\a;D:\b", because the trailing ';' is trimmed before one is
        /// added.
        /// </summary>
        private void btnSrcSysDir_Click(object sender, EventArgs e)
        {
            // Several source folders are kept, separated by ';'.
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
                txtSrcSysDir.Text = string.IsNullOrWhiteSpace(txtSrcSysDir.Text)
                    ? folderBrowserDialog1.SelectedPath
                    : txtSrcSysDir.Text.TrimEnd(';') + ";" + folderBrowserDialog1.SelectedPath;
        }

        private void btnCpyToDir_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
                txtCpyToDir.Text = folderBrowserDialog1.SelectedPath;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            log.Trace("Func btnOK_Click IN.");
            // btnSearchFile calls Last() on these two, so an empty box keeps the value it had.
            if (!string.IsNullOrWhiteSpace(txtBadSysDir.Text))
                SettingManager.BadSysDir = txtBadSysDir.Text.Trim();
            if (!string.IsNullOrWhiteSpace(txtCpyToDir.Text))
                SettingManager.CpyToDir = txtCpyToDir.Text.Trim();
            // These two are taken as typed, so a blank box stores an empty value here.
            SettingManager.SFCDetailsFile = txtSFCDetailsFile.Text.Trim();
            SettingManager.SrcSysDir = txtSrcSysDir.Text.Trim();
            SettingManager.AutoBackup = chkAutoBackup.Checked;
            // The saved settings copy SettingManager's values rather than the box text, so a blank
            // folder box saves the value that was kept.
            Properties.Settings.Default.SFCDetailsFile = SettingManager.SFCDetailsFile;
            Properties.Settings.Default.BadSysDir = SettingManager.BadSysDir;
            Properties.Settings.Default.SrcSysDir = SettingManager.SrcSysDir;
            Properties.Settings.Default.CpyToDir = SettingManager.CpyToDir;
            Properties.Settings.Default.AutoBackup = SettingManager.AutoBackup;
            Properties.Settings.Default.Save();
            // Setting DialogResult closes the modal dialog and tells the caller that OK was
            // chosen.
            DialogResult = DialogResult.OK;
            log.Trace("Func btnOK_Click OUT.");
        }
    }
}
