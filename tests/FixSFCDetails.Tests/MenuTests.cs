/*
 * Tests the Details and Log menu items, which open a file in Notepad. RecordNotepad returns a file
 * that, once it exists, holds the path the editor was given, so each test waits for it and
 * compares that path. Details must first report that nothing has been searched. After a search it
 * writes the grid to the details file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FixSFCDetailsBase.Manager;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class MenuTests : UiTest
    {
        [Fact]
        public void DetailsWritesEachRowAndOpensItInNotepad()
        {
            string opened = RecordNotepad();
            MainForm form = Ui.StartMain();
            Ui.Click(form, "detailToolStripMenuItem");
            // Before any search, Details writes nothing and only sets this message.
            Assert.Equal("There are no details yet. Search first.", Ui.Field<Label>(form, "lblRes").Text);

            Search(form);
            Ui.Click(form, "detailToolStripMenuItem");

            Ui.WaitFor(() => File.Exists(opened));
            string detailsFile = SettingManager.FixedDetailsDir + "\\" + SettingManager.FixedDetailsFileName;
            Assert.Equal(detailsFile, File.ReadAllText(opened).Trim());
            Assert.Equal("The details file is written.", Ui.Field<Label>(form, "lblRes").Text);
            string nl = Environment.NewLine;
            // Each grid row becomes five lines: corrupted file, source (empty for the row without
            // one), found hash, expected hash and fix status, each ending with
            // Environment.NewLine.
            Assert.Equal("CorruptedFile:" + Root + "/windows\\system32\\fixsfca.dll" + nl
                + "SourceFile:" + Root + "/src/windows\\system32\\fixsfca.dll" + nl
                + "FoundHash:ZGFtYWdlZCBh" + nl + "ExpectedHash:" + GoodHashA + nl + "Fix Status:Not Fixed" + nl
                + "CorruptedFile:" + Root + "/windows\\system32\\fixsfcb.dll" + nl + "SourceFile:" + nl
                + "FoundHash:ZGFtYWdlZCBi" + nl + "ExpectedHash:bm8gY29weQ==" + nl + "Fix Status:Not Fixed" + nl,
                File.ReadAllText(detailsFile));
        }

        [Fact]
        public void LogOpensTheLogFileInNotepad()
        {
            string opened = RecordNotepad();
            MainForm form = Ui.StartMain();
            Ui.Click(form, "logToolStripMenuItem");

            Ui.WaitFor(() => File.Exists(opened));
            string logFile = File.ReadAllText(opened).Trim();
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\FixSFCDetails\\Logs\\FixSFCDetails.log", logFile);
            // The log already holds this handler's own trace line, which shows it is the file
            // being written.
            Assert.Contains("Func logToolStripMenuItem_Click IN.", File.ReadAllText(logFile));
        }
    }
}
