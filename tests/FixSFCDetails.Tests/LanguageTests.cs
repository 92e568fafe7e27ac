/*
 * Switches the main window's language after a search. It checks that button, menu, column header,
 * result label and grid cell texts change, and that the choice is saved as "1" for Chinese and "2"
 * for English. A window started after the last switch must come up in the saved language.
 */
using System.Windows.Forms;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class LanguageTests : UiTest
    {
        [Fact]
        public void SwitchingLanguageChangesEveryTextAndIsSaved()
        {
            MainForm form = Search();
            Label lblRes = Ui.Field<Label>(form, "lblRes");
            DataGridView grid = Ui.Field<DataGridView>(form, "fileGridView");

            Ui.Click(form, "chineseToolStripMenuItem");
            Assert.Equal("修复", Ui.Field<Button>(form, "btnFix").Text);
            Assert.Equal("设置", Ui.Field<ToolStripMenuItem>(form, "settingToolStripMenuItem").Text);
            Assert.Equal("损坏的文件", grid.Columns[3].HeaderText);
            // The result label keeps the search counts (2 found, 1 with a source and 1 without)
            // when it is redrawn in the new language.
            Assert.Equal("找到 2 个损坏的文件：1 个有源文件，1 个没有。", lblRes.Text);
            Assert.Equal("未修复", grid.Rows[1].Cells[2].Value);
            Assert.Equal("修复", grid.Rows[1].Cells[0].Value);
            Assert.Equal("1", Ui.Saved("Lang"));

            Ui.Click(form, "englishToolStripMenuItem");
            Assert.Equal("Fix", Ui.Field<Button>(form, "btnFix").Text);
            Assert.Equal("Setting", Ui.Field<ToolStripMenuItem>(form, "settingToolStripMenuItem").Text);
            Assert.Equal("Found 2 corrupted files: 1 with a source file, 1 without.", lblRes.Text);
            Assert.Equal("Not Fixed", grid.Rows[1].Cells[2].Value);
            Assert.Equal("2", Ui.Saved("Lang"));

            // A window created after the choice comes up in the saved language.
            Ui.Click(form, "chineseToolStripMenuItem");
            // This fresh MainForm is created after Chinese was chosen and saved, so its search
            // button and File menu show Chinese text.
            MainForm next = Ui.StartMain();
            Assert.Equal("搜索", Ui.Field<Button>(next, "btnSearchFile").Text);
            Assert.Equal("文件", Ui.Field<ToolStripMenuItem>(next, "fileToolStripMenuItem").Text);
        }
    }
}
