/*
 * Tests the Search button. The first test uses UiTest.Search and checks the two grid rows, the
 * summary text and the backup copy of a damaged file. The second test blocks the backup folder
 * with a file so the search fails, and the button must stay usable. The third test sets
 * SettingManager directly and clicks Search repeatedly. Each time one more input is made
 * acceptable, and the test checks which refusal message appears and how BadSysDir and SrcSysDir
 * were cleaned.
 */
using System.IO;
using System.Windows.Forms;
using FixSFCDetailsBase.Manager;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class SearchTests : UiTest
    {
        [Fact]
        public void SearchFindsTheSourceByHashBacksUpAndFillsTheGrid()
        {
            MainForm form = Search();

            DataGridView grid = Ui.Field<DataGridView>(form, "fileGridView");
            // The same path in other case counts once.
            Assert.Equal(2, grid.Rows.Count);
            // Column 3 holds the corrupted file and column 4 its source; the paths mix Root's '/'
            // with backslashes below the Windows folder.
            Assert.Equal(Root + "/windows\\system32\\fixsfca.dll", grid.Rows[0].Cells[3].Value);
            Assert.Equal(Root + "/src/windows\\system32\\fixsfca.dll", grid.Rows[0].Cells[4].Value);
            Assert.Equal(Root + "/windows\\system32\\fixsfcb.dll", grid.Rows[1].Cells[3].Value);
            Assert.Equal("", grid.Rows[1].Cells[4].Value);
            Assert.Equal("Not Fixed", grid.Rows[1].Cells[2].Value);
            Assert.Equal("Found 2 corrupted files: 1 with a source file, 1 without.", Ui.Field<Label>(form, "lblRes").Text);
            Assert.True(Ui.Field<Button>(form, "btnFix").Enabled);
            // The backup copy sits under backup/CorruptedSystem followed by the full corrupted
            // path, so Root appears twice in this path.
            Assert.Equal("damaged a", File.ReadAllText(Root + "/backup/CorruptedSystem" + Root + "/windows/system32/fixsfca.dll"));
        }

        [Fact]
        public void SearchThatFailsSaysSoAndCanBeStartedAgain()
        {
            // A file where the backup's folder must go makes the backup throw.
            Directory.CreateDirectory(Root + "/backup");
            File.WriteAllText(Root + "/backup/CorruptedSystem", "");

            // Search is told to wait for the failure key in the label's Tag instead of its
            // default.
            MainForm form = Search(until: "LblResSearchFailed");

            Assert.Equal("The search failed. The log file has the details.", Ui.Field<Label>(form, "lblRes").Text);
            Assert.True(Ui.Field<Button>(form, "btnSearchFile").Enabled);
        }

        [Fact]
        public void SearchRefusesInputsItCannotUse()
        {
            MainForm form = Ui.StartMain();
            Button search = Ui.Field<Button>(form, "btnSearchFile");
            Label lblRes = Ui.Field<Label>(form, "lblRes");
            Directory.CreateDirectory(Root + "/windows");
            Directory.CreateDirectory(Root + "/src/windows");
            // Auto backup stays off until the backup folder check is wanted.
            SettingManager.AutoBackup = false;

            SettingManager.SFCDetailsFile = Root + "/missing.txt";
            search.PerformClick();
            Assert.Equal("The SFC details file does not exist. Choose it in Setting.", lblRes.Text);

            // A one-line log that names no corrupted file passes the existence check and is reused
            // for the last step.
            File.WriteAllText(Root + "/sfcdetails.txt", "2026-12-01 10:00:00, Info CSI 00000001 [SR] Verify complete\n");
            SettingManager.SFCDetailsFile = Root + "/sfcdetails.txt";
            SettingManager.BadSysDir = Root + "/src";
            search.PerformClick();
            Assert.Equal("The corrupted Windows folder does not exist. Choose it in Setting.", lblRes.Text);

            SettingManager.BadSysDir = Root + "/windows\\";
            SettingManager.SrcSysDir = " ; ";
            search.PerformClick();
            // BadSysDir is stored without its trailing backslash, even though this search stopped
            // at the source folders.
            Assert.Equal(Root + "/windows", SettingManager.BadSysDir);
            Assert.Equal("No source Windows folder exists. Choose one in Setting.", lblRes.Text);

            // Both folders are missing, so nothing usable is left and the message is the same as
            // for the blank list.
            SettingManager.SrcSysDir = Root + "/nowhere;" + Root + "/none";
            search.PerformClick();
            Assert.Equal("No source Windows folder exists. Choose one in Setting.", lblRes.Text);

            // Blank and missing folders are dropped, the rest is kept without trailing backslashes.
            SettingManager.SrcSysDir = " " + Root + "/src/windows\\ ;;" + Root + "/nowhere";
            SettingManager.AutoBackup = true;
            // With auto backup on, a missing backup folder is refused only after the source list
            // has been cleaned.
            SettingManager.CpyToDir = Root + "/nobackup";
            search.PerformClick();
            Assert.Equal(Root + "/src/windows", SettingManager.SrcSysDir);
            Assert.Equal("The backup folder does not exist. Choose it in Setting.", lblRes.Text);
            // Refused inputs leave the search button enabled.
            Assert.True(search.Enabled);

            // A log that names no corrupted file ends the search before it starts.
            SettingManager.AutoBackup = false;
            search.PerformClick();
            // The answer arrives after the click, so the test waits for its resource key before
            // reading the text.
            Ui.WaitFor(() => ((string[])lblRes.Tag)[0] == "LblResSFCZero");
            Assert.Equal("The SFC details file names no corrupted file.", lblRes.Text);
            Assert.True(search.Enabled);
        }
    }
}
