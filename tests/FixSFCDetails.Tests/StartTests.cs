using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using FixSFCDetails.Manager;
using FixSFCDetailsBase.Manager;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class StartTests : UiTest
    {
        [Fact]
        public void StartOpensTheWindowMakesTheFoldersAndInstallsTheService()
        {
            MainForm form = Ui.StartMain();

            Assert.True(form.Visible);
            Assert.Equal("Search", Ui.Field<Button>(form, "btnSearchFile").Text);
            Assert.Equal("Fix", Ui.Field<Button>(form, "btnFix").Text);
            Assert.Equal(6, Ui.Field<DataGridView>(form, "fileGridView").Columns.Count);
            Assert.Equal("Corrupted File", Ui.Field<DataGridView>(form, "fileGridView").Columns[3].HeaderText);
            Assert.True(Directory.Exists(SettingManager.FixedDetailsDir));
            Assert.True(Directory.Exists(SettingManager.NotFixedResDir));

            // The service task installs and starts the helper service, then saves both versions.
            Ui.WaitFor(() => File.Exists(Root + "/sc.json") && File.ReadAllText(Root + "/sc.json").Contains("RUNNING")
                && form.Version.ToString().Equals(Ui.Settings["LastMainVersion"]));
            Assert.True(new ServiceManager().IsRunning());
            // The URL data is never left null.
            Ui.WaitFor(() => SettingManager.UrlsData != null);

            // Nothing changed and the service runs: the second start leaves it alone.
            string state = File.ReadAllText(Root + "/sc.json");
            File.SetLastWriteTimeUtc(Root + "/sc.json", new System.DateTime(2001, 1, 1));
            Ui.StartMain();
            Ui.Pump(3000);
            Assert.Equal(new System.DateTime(2001, 1, 1), File.GetLastWriteTimeUtc(Root + "/sc.json"));
            Assert.Equal(state, File.ReadAllText(Root + "/sc.json"));
        }

        [Fact]
        public void StartEndsThePreviousInstanceAndForgetsItsId()
        {
            Process previous = Process.Start("sleep", "60");
            Ui.Settings["ProcID"] = previous.Id;
            Ui.Settings.Save();

            Ui.StartMain();

            Ui.WaitFor(() => previous.HasExited);
            // A later start has no id, so it can't end a process that has taken it since.
            Ui.WaitFor(() => Ui.Saved("ProcID") == "0");
        }
    }
}
