/*
 * Tests fixing from the main window after UiTest.Search has filled the grid. Report is the path of
 * the not-fixed report, built from SettingManager's folder and file name. The first test runs Fix
 * against a stub server. It checks the totals, how older reports are renumbered, the report's
 * text, and that the same text reaches the server while the upload flag file is removed. The
 * second test clicks grid cells: column 5 toggles a row's tick and column 0 fixes that single row.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FixSFCDetailsBase.Manager;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class FixTests : UiTest
    {
        private string Report => SettingManager.NotFixedResDir + "/" + SettingManager.NotFixedResFileName;

        [Fact]
        public void FixAllWritesTheRotatedReportShowsTotalsAndUploadsIt()
        {
            using (StubServer server = Serve())
            {
                MainForm form = Search();
                // An existing report and a ".1" copy are planted beforehand; after the run they
                // must sit at ".1" and ".2" respectively.
                File.WriteAllText(Report, "earlier run");
                File.WriteAllText(SettingManager.NotFixedResDir + "/NotFixedRes.1.txt", "run before");
                Label lblRes = Ui.Field<Label>(form, "lblRes");

                Ui.Field<Button>(form, "btnFix").PerformClick();
                // Fix completes later, so the test waits until the first entry of the label's Tag
                // holds the completion resource key, which does not depend on the display
                // language.
                Ui.WaitFor(() => ((string[])lblRes.Tag)[0] == "LblResFixComplete");

                // Windows' ACLs can't be set here, so a.dll stays not fixed as well (see JOBS.md).
                Assert.Equal("Done: 0 fixed, 2 not fixed.", lblRes.Text);
                Assert.Equal("earlier run", File.ReadAllText(SettingManager.NotFixedResDir + "/NotFixedRes.1.txt"));
                Assert.Equal("run before", File.ReadAllText(SettingManager.NotFixedResDir + "/NotFixedRes.2.txt"));
                string report = File.ReadAllText(Report);
                Assert.StartsWith("Operation System: ", report);
                Assert.Contains("CorruptedFile:" + Root + "/windows\\system32\\fixsfcb.dll", report);
                Assert.Contains("FoundHash:ZGFtYWdlZCBi", report);
                Assert.Contains("ExpectedHash:bm8gY29weQ==", report);

                // The upload hands the report to the server, which answers 1014; the flag goes.
                Ui.WaitFor(() => Directory.Exists(server.Folder + "/uploads")
                    && !File.Exists(SettingManager.FixedDetailsDir + "/" + SettingManager.UploadNotFixedResFlagFile));
                // Single fails unless the server received exactly one file.
                string uploaded = Directory.GetFiles(server.Folder + "/uploads").Single();
                Assert.StartsWith(SettingManager.FixMain + "_", Path.GetFileName(uploaded));
                Assert.Equal(report, File.ReadAllText(uploaded));
            }
        }

        [Fact]
        public void CellClicksTickRowsAndFixOneRow()
        {
            MainForm form = Search();
            DataGridView grid = Ui.Field<DataGridView>(form, "fileGridView");

            // Ui.Cell takes the column and then the row, so this clicks column 5 of row 1 and the
            // next click clears the tick it set.
            Ui.Cell(form, 5, 1);
            Assert.Equal(true, grid.Rows[1].Cells[5].Value);
            Ui.Cell(form, 5, 1);
            Assert.Equal(false, grid.Rows[1].Cells[5].Value);

            // Fixing the row without a source starts a report with it.
            Ui.Cell(form, 0, 1);
            string report = File.ReadAllText(Report);
            Assert.StartsWith("Operation System: ", report);
            Assert.Contains("CorruptedFile:" + Root + "/windows\\system32\\fixsfcb.dll", report);
            // Only row 1 was fixed, so row 0's file must not appear in the report.
            Assert.DoesNotContain("fixsfca.dll", report);
        }
    }
}
