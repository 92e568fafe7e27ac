/*
 * UI tests for the settings, about and donation dialogs, each opened from a MainForm menu item.
 * Each test registers a handler with Ui.OnDialog before clicking the menu item that shows the
 * dialog. The handler reads or sets controls found by field name and then closes the dialog. After
 * the menu click, the settings test checks SettingManager and the saved settings, checks that
 * Cancel changes neither, and starts a new main window to see the values loaded again.
 */
using System.Windows.Forms;
using FixSFCDetailsBase.Manager;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class DialogTests : UiTest
    {
        [Fact]
        public void SettingOkKeepsTheValuesAndCancelLeavesThem()
        {
            MainForm form = Ui.StartMain();
            Ui.OnDialog<SettingForm>(d =>
            {
                // The corrupted folder box opens with SettingManager's current value; this is
                // checked before the box is overwritten.
                Assert.Equal(SettingManager.BadSysDir, Ui.Field<TextBox>(d, "txtBadSysDir").Text);
                Ui.Field<TextBox>(d, "txtSFCDetailsFile").Text = Root + "/sfcdetails.txt";
                Ui.Field<TextBox>(d, "txtBadSysDir").Text = Root + "/windows";
                Ui.Field<TextBox>(d, "txtSrcSysDir").Text = Root + "/d1/windows;" + Root + "/d2/windows";
                Ui.Field<TextBox>(d, "txtCpyToDir").Text = Root + "/backup";
                Ui.Field<CheckBox>(d, "chkAutoBackup").Checked = true;
                Ui.Field<Button>(d, "btnOK").PerformClick();
            });
            // This menu click shows the settings dialog, and the handler registered above fills it
            // and presses OK.
            Ui.Click(form, "settingToolStripMenuItem");

            Assert.Equal(Root + "/sfcdetails.txt", SettingManager.SFCDetailsFile);
            Assert.Equal(Root + "/windows", SettingManager.BadSysDir);
            Assert.Equal(Root + "/d1/windows;" + Root + "/d2/windows", SettingManager.SrcSysDir);
            Assert.Equal(Root + "/backup", SettingManager.CpyToDir);
            Assert.True(SettingManager.AutoBackup);
            // Ui.Saved returns the stored settings as text, so the checked box is compared with
            // "True".
            Assert.Equal(Root + "/sfcdetails.txt", Ui.Saved("SFCDetailsFile"));
            Assert.Equal(Root + "/windows", Ui.Saved("BadSysDir"));
            Assert.Equal(Root + "/d1/windows;" + Root + "/d2/windows", Ui.Saved("SrcSysDir"));
            Assert.Equal(Root + "/backup", Ui.Saved("CpyToDir"));
            Assert.Equal("True", Ui.Saved("AutoBackup"));

            // The second dialog must open with both source folders that OK stored.
            Ui.OnDialog<SettingForm>(d =>
            {
                Assert.Equal(Root + "/d1/windows;" + Root + "/d2/windows", Ui.Field<TextBox>(d, "txtSrcSysDir").Text);
                Ui.Field<TextBox>(d, "txtSrcSysDir").Text = Root + "/other";
                Ui.Field<CheckBox>(d, "chkAutoBackup").Checked = false;
                Ui.Field<Button>(d, "btnCancel").PerformClick();
            });
            Ui.Click(form, "settingToolStripMenuItem");

            // Cancel was pressed after changing the source folders and unticking auto backup, so
            // both must still hold what OK stored.
            Assert.Equal(Root + "/d1/windows;" + Root + "/d2/windows", SettingManager.SrcSysDir);
            Assert.True(SettingManager.AutoBackup);

            // The next start takes them from the saved settings.
            SettingManager.SrcSysDir = string.Empty;
            // SrcSysDir was emptied just before, so getting the value back proves the new window
            // read it from the saved settings.
            Ui.StartMain();
            Assert.Equal(Root + "/d1/windows;" + Root + "/d2/windows", SettingManager.SrcSysDir);
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            MainForm form = Ui.StartMain();
            string version = null;
            // The handler copies the label text out and closes the dialog, so the check can run
            // after the menu click returns.
            Ui.OnDialog<AboutForm>(d =>
            {
                version = Ui.Field<Label>(d, "lblVersion").Text;
                Ui.Field<Button>(d, "btnOK").PerformClick();
            });
            Ui.Click(form, "aboutToolStripMenuItem");
            Assert.Equal("Version: " + form.Version, version);
        }

        [Fact]
        public void DonationShowsThePicturesTheTipAndCopiesTheLink()
        {
            MainForm form = Ui.StartMain();
            Ui.OnDialog<DonationForm>(d =>
            {
                Assert.NotNull(Ui.Field<PictureBox>(d, "pictureBox1").Image);
                Assert.NotNull(Ui.Field<PictureBox>(d, "pictureBox2").Image);
                Assert.NotNull(Ui.Field<Button>(d, "btnPaypal").BackgroundImage);
                Assert.Equal("Scan with WeChat to donate", Ui.Field<Label>(d, "lblWechatNote").Text);
                Assert.Equal("Scan with Alipay to donate", Ui.Field<Label>(d, "lblAlipayNote").Text);
                Button paypal = Ui.Field<Button>(d, "btnPaypal");
                // Ui.Call raises the button's protected mouse handlers directly, first a hover and
                // then a right-button release at (5, 5).
                Ui.Call(paypal, "OnMouseEnter", System.EventArgs.Empty);
                // Removing carriage returns lets the tooltip match with either line ending.
                Assert.Equal("Donate with PayPal.\nLeft click: open the PayPal page.\nRight click: copy the PayPal link.",
                    Ui.Field<ToolTip>(d, "tip").GetToolTip(paypal).Replace("\r", ""));
                Ui.Call(paypal, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                // After the right click, the tooltip text switches to the copy confirmation and
                // the clipboard holds the link.
                Assert.Equal("The PayPal link is copied to the clipboard.", Ui.Field<ToolTip>(d, "tip").GetToolTip(paypal));
                Assert.StartsWith("https://paypal.me/", Clipboard.GetText());
                // No button is pressed in this dialog, so the handler closes it itself.
                d.Close();
            });
            Ui.Click(form, "donationToolStripMenuItem");
        }
    }
}
