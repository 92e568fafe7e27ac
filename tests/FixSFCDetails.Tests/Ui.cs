using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using FixSFCDetailsBase.Manager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FixSFCDetails.Tests
{
    /// <summary>
    /// Reaches the program as a user does: fields for the controls, clicks, events, and waits that
    /// keep the window's messages flowing while the background tasks run.
    /// </summary>
    public static class Ui
    {
        public static ApplicationSettingsBase Settings =>
            (ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("FixSFCDetails.Properties.Settings")
                .GetProperty("Default").GetValue(null);

        /// <summary>
        /// A setting as a new start reads it from the saved file.
        /// </summary>
        public static string Saved(string name)
        {
            // Mono keeps them in the newest user.config below the local application data folder.
            string file = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "user.config", SearchOption.AllDirectories)
                .Where(f => f.Contains("FixSFCDetails")).OrderBy(File.GetLastWriteTimeUtc).Last();
            System.Xml.XmlNode node = new System.Xml.XmlDocument { InnerXml = File.ReadAllText(file) }
                .SelectSingleNode("//setting[@name='" + name + "']/value");
            return node?.InnerText;
        }

        public static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        public static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

        public static string Res(string key) => Common.LocRM.GetString(key);

        public static void WaitFor(Func<bool> done, int seconds = 60)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException();
                Pump(20);
            }
        }

        public static void Pump(int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (sw.ElapsedMilliseconds < ms);
        }

        public static MainForm StartMain()
        {
            MainForm form = new MainForm();
            form.Show();
            Pump(100);
            return form;
        }

        public static void Click(object form, string name) => Field<ToolStripItem>(form, name).PerformClick();

        public static void Cell(MainForm form, int col, int row) =>
            Call(Field<DataGridView>(form, "fileGridView"), "OnCellClick", new DataGridViewCellEventArgs(col, row));

        /// <summary>
        /// Runs act on the dialog of type T once the next modal call has shown it.
        /// </summary>
        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T dialog && dialog.Visible)
                    {
                        timer.Stop();
                        act(dialog);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static string Sha256(string file)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(File.ReadAllBytes(file)));
        }

        public static string RepoDir()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "server.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    /// <summary>
    /// Each test starts from the saved defaults in English, with its own data folder and service
    /// state, so no test sees what another left.
    /// </summary>
    public abstract class UiTest : IDisposable
    {
        protected readonly string Root;

        protected UiTest()
        {
            // Lower case: the search compares paths in lower case, and this file system is not.
            Root = Path.Combine(Path.GetTempPath(), "fixsfc_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Root);
            // Back to the defaults (Mono's Reset keeps what was saved).
            foreach (SettingsProperty p in Ui.Settings.Properties)
                Ui.Settings[p.Name] = TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString((string)p.DefaultValue);
            Ui.Settings["Lang"] = 2;
            Ui.Settings["UpdateRequired"] = false;
            Ui.Settings.Save();
            SettingManager.FixedDetailsDir = Root + "/data";
            SettingManager.NotFixedResDir = SettingManager.FixedDetailsDir + "/NotFixedRes";
            SettingManager.UrlsData = null;
            SettingManager.ServerIP = string.Empty;
            SettingManager.ForcedUpdated = false;
            Environment.SetEnvironmentVariable("SC_STATE", Root + "/sc.json");
        }

        /// <summary>
        /// The server stand-in, named by the urls.xml that the next start reads.
        /// </summary>
        protected StubServer Serve()
        {
            StubServer server = new StubServer(Root + "/server");
            Directory.CreateDirectory(SettingManager.FixedDetailsDir);
            File.WriteAllText(SettingManager.FixedDetailsDir + "/urls.xml", UrlsXml(server, 0, ""));
            File.WriteAllText(server.Folder + "/urls.xml", UrlsXml(server, 0, ""));
            return server;
        }

        protected static string UrlsXml(StubServer server, int flag, string version) =>
            "<urls><Ver>1</Ver><Svc><ServerIP>" + server.Address + "</ServerIP><FixedPath>/</FixedPath><FixedDetailsDir/></Svc>"
            + "<UpdateXmlUrl>http://" + server.Address + "/update.xml</UpdateXmlUrl>"
            + "<FlagMustBeUpdated>" + flag + "</FlagMustBeUpdated><VerMustBeUpdated>" + version + "</VerMustBeUpdated></urls>";

        /// <summary>
        /// Puts a notepad.exe first on PATH that writes down the file it is given.
        /// </summary>
        protected string RecordNotepad()
        {
            Directory.CreateDirectory(Root + "/bin");
            File.WriteAllText(Root + "/bin/notepad.exe", "#!/bin/sh\necho \"$1\" > " + Root + "/notepad.txt\n");
            Process.Start("chmod", "+x " + Root + "/bin/notepad.exe").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Root + "/bin:" + Environment.GetEnvironmentVariable("PATH"));
            return Root + "/notepad.txt";
        }

        protected string GoodHashA;

        /// <summary>
        /// A details log naming two corrupted files (and one of them again in other case): a.dll has
        /// a copy with the expected hash in the source Windows folder, b.dll has none. Auto backup is
        /// on. Returns the window once the search has filled the grid (or ended with the result key
        /// until).
        /// </summary>
        protected MainForm Search(MainForm form = null, string until = "FillGridLblResText")
        {
            Directory.CreateDirectory(Root + "/windows/system32");
            Directory.CreateDirectory(Root + "/src/windows/system32");
            Directory.CreateDirectory(Root + "/backup");
            File.WriteAllText(Root + "/windows/system32/fixsfca.dll", "damaged a");
            File.WriteAllText(Root + "/windows/system32/fixsfcb.dll", "damaged b");
            File.WriteAllText(Root + "/src/windows/system32/fixsfca.dll", "good a");
            GoodHashA = Ui.Sha256(Root + "/src/windows/system32/fixsfca.dll");
            File.WriteAllLines(Root + "/sfcdetails.txt", new[]
            {
                "2026-12-01 10:00:00, Info CSI 00000001 [SR] Verify complete",
                Member("fixsfca.dll"),
                "  Found: {l:32 b:ZGFtYWdlZCBh} Expected: {l:32 b:" + GoodHashA + "}",
                Member("FixSfcA.dll"),
                "  Found: {l:32 b:b3RoZXI=} Expected: {l:32 b:b3RoZXI=}",
                Member("fixsfcb.dll"),
                "  Found: {l:32 b:ZGFtYWdlZCBi} Expected: {l:32 b:bm8gY29weQ==}",
            });
            form = form ?? Ui.StartMain();
            SettingManager.SFCDetailsFile = Root + "/sfcdetails.txt";
            SettingManager.BadSysDir = Root + "/windows";
            SettingManager.SrcSysDir = Root + "/src/windows";
            SettingManager.CpyToDir = Root + "/backup";
            SettingManager.AutoBackup = true;
            Ui.Field<Button>(form, "btnSearchFile").PerformClick();
            Ui.WaitFor(() => ((string[])Ui.Field<Label>(form, "lblRes").Tag)?[0] == until, 300);
            return form;
        }

        private static string Member(string name) =>
            "2026-12-01 10:00:00, Info CSI 00000002 [SR] Hashes for file member \\SystemRoot\\system32\\" + name
            + " do not match actual file [l:11]\"" + name + "\" :";

        public virtual void Dispose()
        {
            // A started window's background tasks read the shared settings; they end (the service
            // task last, with its save) before the next test sets them for itself.
            MainForm started = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
            if (started != null)
            {
                Ui.WaitFor(() => started.Version.ToString().Equals(Ui.Settings["LastMainVersion"]));
                Ui.Pump(300);
            }
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                f.Dispose();
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// The server stand-in, stubs/server.py, on a free port, serving its own folder.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        public readonly string Folder;
        public readonly string Address;
        private readonly Process proc;

        public StubServer(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Address = "127.0.0.1:" + port;
            proc = Process.Start(new ProcessStartInfo("python3", $"\"{Ui.RepoDir()}/stubs/server.py\" {port} \"{folder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            proc.StandardOutput.ReadLine();
            // Its request log is read and dropped.
            proc.BeginErrorReadLine();
        }

        public void Dispose()
        {
            proc.Kill();
            proc.WaitForExit();
        }
    }
}
