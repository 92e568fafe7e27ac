using System.IO;
using System.Windows.Forms;
using FixSFCDetailsBase.Manager;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class UpdateTests : UiTest
    {
        /// <summary>
        /// This sits beside the executable rather than under Root, so the base class's cleanup
        /// never removes it, and Dispose here does.
        /// </summary>
        private readonly string target = Path.GetDirectoryName(Application.ExecutablePath) + "/fixsfc_update.bin";

        /// <summary>
        /// The stand-in serves a manifest of version 9.0.0.0 with one file, whose hash is right
        /// or not.
        /// </summary>
        private StubServer ServeUpdate(bool rightHash, int flagMustBeUpdated = 0)
        {
            StubServer server = Serve();
            File.WriteAllText(server.Folder + "/urls.xml", UrlsXml(server, flagMustBeUpdated, "9.0.0.0"));
            File.WriteAllText(server.Folder + "/fixsfc_update.bin", "new");
            // A right hash is the Base64 SHA-256 that Ui.Sha256 computes over the served bytes,
            // and the other branch puts in a value that cannot match them.
            File.WriteAllText(server.Folder + "/update.xml", "<updateInfo><version>9.0.0.0</version><files><file><downloadUrl>http://"
                + server.Address + "/fixsfc_update.bin</downloadUrl><hash>" + (rightHash ? Ui.Sha256(server.Folder + "/fixsfc_update.bin") : "d3Jvbmc=")
                + "</hash></file></files></updateInfo>");
            File.WriteAllText(target, "old");
            return server;
        }

        private UpdateForm CheckForUpdates(MainForm form)
        {
            // The start takes the manifest's address from the server's urls.xml.
            Ui.WaitFor(() => SettingManager.UrlsData?.UpdateXmlUrl != null && SettingManager.UrlsData.UpdateXmlUrl.Contains(SettingManager.ServerIP));
            UpdateForm update = new UpdateForm();
            // It is shown with the main window as owner, and its label reads "Checking..." until
            // the check ends, whether it succeeds or fails.
            update.Show(form);
            Label lblNewVer = Ui.Field<Label>(update, "lblNewVer");
            Ui.WaitFor(() => lblNewVer.Text != "Checking...");
            return update;
        }

        [Fact]
        public void UpdateShowsTheNewestVersionAndSwapsTheFile()
        {
            using (ServeUpdate(rightHash: true))
            {
                MainForm form = Ui.StartMain();
                UpdateForm update = CheckForUpdates(form);

                Assert.Equal("Current Ver: " + form.Version, Ui.Field<Label>(update, "lblCurVer").Text);
                Assert.Equal("Newest Ver: 9.0.0.0", Ui.Field<Label>(update, "lblNewVer").Text);
                Assert.True(Ui.Field<Button>(update, "btnUpdate").Enabled);
                // btnUpdate would restart the program after this; the swap is what it runs first.
                // A ".del" left by an earlier update gives way.
                File.WriteAllText(target + ".del", "earlier");
                Assert.True((bool)Ui.Call(update, "UpdateAction"));
                Assert.Equal("new", File.ReadAllText(target));
                Assert.Equal("old", File.ReadAllText(target + ".del"));

                // A file that the folder does not hold yet is added.
                File.Delete(target);
                Assert.True((bool)Ui.Call(update, "UpdateAction"));
                Assert.Equal("new", File.ReadAllText(target));
                Assert.False(File.Exists(target + ".del"));
            }
        }

        [Fact]
        public void UpdateCheckSaysItFailedWhenTheServerHasNoManifest()
        {
            using (Serve())
            {
                UpdateForm update = CheckForUpdates(Ui.StartMain());

                Assert.Equal("Checking Updates Failed", Ui.Field<Label>(update, "lblNewVer").Text);
                Assert.False(Ui.Field<Button>(update, "btnUpdate").Enabled);
            }
        }

        [Fact]
        public void UpdateWithAWrongHashChangesNothing()
        {
            using (ServeUpdate(rightHash: false))
            {
                UpdateForm update = CheckForUpdates(Ui.StartMain());

                // The false result, with the file untouched and no ".tmp" or ".del" left, shows
                // the mismatch stops the update before any swap step runs.
                Assert.False((bool)Ui.Call(update, "UpdateAction"));
                Assert.Equal("old", File.ReadAllText(target));
                Assert.False(File.Exists(target + ".tmp"));
                Assert.False(File.Exists(target + ".del"));
            }
        }

        [Fact]
        public void StartRunsTheForcedUpdateTheUrlDataAsksFor()
        {
            using (ServeUpdate(rightHash: true, flagMustBeUpdated: 1))
            {
                Ui.StartMain();
                Ui.WaitFor(() => SettingManager.ForcedUpdated);
                Assert.Equal("new", File.ReadAllText(target));
                Assert.Equal("old", File.ReadAllText(target + ".del"));
            }
        }

        public override void Dispose()
        {
            // File.Delete ignores a missing file, so this runs whether or not a test swapped.
            File.Delete(target);
            File.Delete(target + ".del");
            base.Dispose();
        }
    }
}
