using System;
using System.Windows.Forms;
using FixSFCDetailsBase.Utils;

namespace FixSFCDetails
{
    /// <summary>
    /// Shows the program's name and MainForm's version.
    /// </summary>
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            // The language is set first so that the designer resources load in that culture.
            CommonUtil.SetLang(Properties.Settings.Default.Lang);
            InitializeComponent();
        }

        private void AboutForm_Load(object sender, EventArgs e)
        {
            // Shown with MainForm as its owner, as the Help menu does.
            lblVersion.Text = string.Format(lblVersion.Text, ((MainForm)Owner).Version);
        }
    }
}
