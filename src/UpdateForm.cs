/*
 * Checks a remote manifest for a newer version of the program and installs its files into the
 * application folder. On load, a worker thread downloads the manifest XML and compares its version
 * with MainForm's. When the manifest is newer, the worker fills fileList with each target path,
 * URL and hash, and the update button is enabled only then. Clicking the button runs UpdateAction
 * on another worker. It downloads every listed file beside its target as ".tmp" and checks its
 * hash, then swaps all of them in. On success it saves the Updated setting and asks MainForm to
 * exit. newVersion and fileList are shared between the check and the install. Worker threads
 * change controls only through Invoke. UpdateApp does the check and the install in one pass,
 * comparing against the executing assembly's version.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.IO;
using System.Xml;
using System.Configuration;
using System.Reflection;

using FixSFCDetailsBase.Utils;
using FixSFCDetailsBase.Manager;
using FixSFCDetailsBase.Models.Api.UrlsBase;
using NLog;

namespace FixSFCDetails
{
    public partial class UpdateForm : Form
    {
        /// <summary>
        /// Typed delegates so worker-thread code can hand these setters to Control.Invoke with a
        /// single argument.
        /// </summary>
        private delegate void SetControlStatusDelegate(bool bEnable);
        private delegate void SetLblStatusDelegate(string newVersion);
        /// <summary>
        /// One manifest entry. ToFullPath is the local destination inside the application folder,
        /// DownloadUrl is the source, and Hash is the value passed to
        /// CommonUtil.CompareBase64Sha256.
        /// </summary>
        private struct UpdateFileInfo
        {
            public string ToFullPath;
            public string DownloadUrl;
            public string Hash;
        }

        /// <summary>
        /// Set in UpdateForm_Load from Owner. The form must be shown with a MainForm owner, because
        /// a null owner leaves this null and the first use in CheckForUpdatesTask throws.
        /// </summary>
        private MainForm mainForm = null;
        private string updateXmlUrl = string.Empty;
        private string serverIP = string.Empty;
        /// <summary>
        /// Version text from the last manifest read. UpdateAction parses it with new Version, so
        /// calling it before a successful check throws inside its try and yields false.
        /// </summary>
        private string newVersion = string.Empty;
        /// <summary>
        /// Filled only by CheckForUpdates and only when the manifest is newer. UpdateAction
        /// downloads exactly these entries.
        /// </summary>
        private List<UpdateFileInfo> fileList = new List<UpdateFileInfo>();
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        public UpdateForm()
        {
            InitializeComponent();
        }

        private void UpdateForm_Load(object sender, EventArgs e)
        {
            mainForm = (MainForm)this.Owner;

            CheckForUpdatesTask();
        }

        /// <summary>
        /// Check for software updates
        /// </summary>
        private void CheckForUpdatesTask()
        {
            // These labels are set on the UI thread before the worker starts. The button stays
            // disabled so UpdateAction cannot run before fileList is filled.
            this.SetLblCurVersionStatus("Current Ver: " + mainForm.Version.ToString());
            this.SetLblNewVersionStatus("Checking...");

            this.SetControlEnable(false);

            Action<object> action = (object obj) =>
            {
                SetLblStatusDelegate lbl = this.SetLblNewVersionStatus;

                // Three outcomes. The check fails and this text stays; the check succeeds but the
                // version is not newer; or it is newer and the button is re-enabled.
                string versionStr = "Checking Updates Failed";

                if (this.CheckForUpdates())
                {
                    versionStr = "No Updates Available";

                    if (mainForm.Version.CompareTo(new Version(newVersion)) < 0)
                    {
                        versionStr = "Newest Ver: " + newVersion;

                        SetControlStatusDelegate setCtrlEnable = this.SetControlEnable;
                        // Invoke blocks this worker until the UI thread has run the setter, so the
                        // button is enabled before the label changes.
                        this.Invoke(setCtrlEnable, true);
                    }
                }

                this.Invoke(lbl, versionStr);
            };

            // Runs the check on the thread pool without waiting. CheckForUpdates catches its own
            // exceptions, so failures show up only as the label text.
            Task.Factory.StartNew(action, null);
        }

        /// <summary>
        /// Determine whether first new version
        /// </summary>
        /// <returns>Return true if the download is successful, otherwise returns false</returns>
        private bool CheckForUpdates()
        {
            log.Trace("Func CheckForUpdates IN.");
            bool bRet = false;

            try
            {
                // Manifest URL sources in order: SettingManager.UrlsData, then the "updateXmlUrl"
                // app setting, then the urls file beside the assembly when no server IP is known
                // yet.
                updateXmlUrl = (SettingManager.UrlsData == null ? string.Empty : SettingManager.UrlsData.UpdateXmlUrl);

                if (string.IsNullOrEmpty(updateXmlUrl))
                {
                    Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    updateXmlUrl = cfg.AppSettings.Settings["updateXmlUrl"].Value;

                    // Fail to read local urls.xml config, refresh url of service in fixedPath.

                    if (string.IsNullOrEmpty(updateXmlUrl))
                    {
                        // The urls file is read, or rebuilt, only when SettingManager.ServerIP is
                        // still empty.
                        if (string.IsNullOrEmpty(SettingManager.ServerIP))
                        {
                            // Do not calc cfgSvc.AppSettings.Settings["BinFixedPath"].Value 
                            // For sometimes(when os reboot) service dir will not be not inited correctly.
                            string curDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            // The path is built from the executing assembly's folder, as the
                            // comment above explains.
                            string urlsPath = Path.Combine(curDir, SettingManager.UrlsXmlName);
                            if (File.Exists(urlsPath))
                            {
                                try
                                {
                                    XmlDocument urlsDoc = new XmlDocument();
                                    urlsDoc.PreserveWhitespace = true;
                                    urlsDoc.Load(urlsPath);
                                    // ServerIP and FixedPath are copied into SettingManager. A
                                    // missing node makes InnerText throw, which lands in the catch
                                    // below.
                                    XmlNode serverIPNode = urlsDoc.SelectSingleNode("/urls/Svc/ServerIP");
                                    SettingManager.ServerIP = serverIPNode.InnerText;
                                    XmlNode fixedPathNode = urlsDoc.SelectSingleNode("/urls/Svc/FixedPath");
                                    SettingManager.FixedURI = fixedPathNode.InnerText;
                                }
                                catch (System.Exception xmlEx)
                                {
                                    log.ErrorException(xmlEx.Message + Environment.NewLine + "backup old Urls.xml and recreate new one.", xmlEx);
                                    // The unreadable file is kept under a random name in the same
                                    // folder, and UpdateManager.UpdateUrl writes a new one from
                                    // the current SettingManager values.
                                    string backupPath = Path.Combine(curDir, Path.GetRandomFileName());
                                    File.Move(urlsPath, backupPath);
                                    UrlsXmlBase urlData = new UrlsXmlBase
                                    {
                                        Ver = SettingManager.ServerVersion, // Ver must be placed on top.
                                        ServerIP = SettingManager.ServerIP,
                                        FixedDetailsDir = SettingManager.FixedDetailsDir,
                                        FixedPath = SettingManager.FixedURI
                                    };
                                    UpdateManager.UpdateUrl(curDir, SettingManager.UrlsXmlName, ref urlData);
                                }
                            }
                            else
                            {
                                // With no urls file present, a new one is written without a
                                // ServerIP entry.
                                UrlsXmlBase urlData = new UrlsXmlBase
                                {
                                    Ver = SettingManager.ServerVersion, // Ver must be placed on top.
                                    FixedDetailsDir = SettingManager.FixedDetailsDir,
                                    FixedPath = SettingManager.FixedURI
                                };
                                UpdateManager.UpdateUrl(curDir, SettingManager.UrlsXmlName, ref urlData);
                            }
                        }
                    }

                    // Runs whenever UrlsData had no URL, so it also replaces a value read from app
                    // config. That value only decides whether the urls-file branch runs.
                    updateXmlUrl = SettingManager.UrlsData.UpdateXmlUrl;
                }

                string baseUrl = updateXmlUrl.Substring(0, updateXmlUrl.LastIndexOf("/"));
                string currentDir = Path.GetDirectoryName(Application.ExecutablePath);
                // Manifests are kept in an "update" subfolder of the executable's folder, created
                // on first use.
                string tempUpdateDir = currentDir + @"\update";

                if (!Directory.Exists(tempUpdateDir))
                    Directory.CreateDirectory(tempUpdateDir);

                string updateFileName = updateXmlUrl.Remove(0, updateXmlUrl.LastIndexOf("/") + 1);
                string updateFilePath = tempUpdateDir + @"\" + updateFileName;

                string tempUpdateFilePath = tempUpdateDir + @"\" + updateFileName + ".tmp";

                // Downloading to ".tmp" and only then replacing the old manifest leaves the
                // previous copy intact when the download fails.
                if (NetUtil.HttpGet(updateXmlUrl, tempUpdateFilePath))
                {
                    File.Delete(updateFilePath);
                    File.Move(tempUpdateFilePath, updateFilePath);

                    XmlDocument doc = new XmlDocument();
                    doc.PreserveWhitespace = true;
                    doc.Load(updateFilePath);

                    // A missing version node or unparsable version text throws, and the outer
                    // catch turns that into a false result.
                    XmlNode versionNode = doc.SelectSingleNode("/updateInfo/version");

                    newVersion = versionNode.InnerText.Trim();

                    if (mainForm.Version.CompareTo(new Version(versionNode.InnerText.Trim())) < 0)
                    {
                        XmlNodeList fileNodeList = doc.SelectNodes("/updateInfo/files/file");
                        string downFile = string.Empty;

                        // Cleared so a repeated check does not append entries to an earlier list.
                        fileList.Clear();
                        // UpdateFileInfo is a struct, so each Add stores a copy and reusing one
                        // variable across iterations is sound.
                        UpdateFileInfo info;
                        info = new UpdateFileInfo();

                        foreach (XmlNode fileNode in fileNodeList)
                        {
                            // Only the text after the last '/' of downloadUrl is kept, so every
                            // file lands directly in the application folder. A URL ending in
                            // "/bin/App.exe" gives "App.exe", and text with no '/' is kept whole.
                            int i = fileNode["downloadUrl"].InnerText.Trim().LastIndexOf("/") + 1;
                            downFile = fileNode["downloadUrl"].InnerText.Trim().Remove(0, i);
                            // A name that still holds a backslash, such as "..\x.exe", resolves
                            // outside the folder. Then the whole list is dropped and the throw
                            // makes the check return false, so no partial list survives.
                            if (!IsInsideFolder(currentDir, currentDir + @"\" + downFile))
                            {
                                fileList.Clear();
                                throw new InvalidDataException("Update file path is outside the application folder: " + downFile);
                            }
                            info.ToFullPath = currentDir + @"\" + downFile;
                            info.DownloadUrl = fileNode["downloadUrl"].InnerText.Trim();
                            info.Hash = fileNode["hash"].InnerText.Trim();

                            fileList.Add(info);
                        }
                    }

                    // Returns true also when no newer version exists. It returns false when the
                    // manifest download failed or an exception was thrown.
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves bRet false. fileList may still hold entries from this or an
                // earlier run.
                log.ErrorException(ex.Message, ex);
            }

            log.Trace("Func CheckForUpdates OUT.");
            return bRet;
        }

        /// <summary>
        /// Determine whether new version and Update it.
        /// With error rollback.
        /// </summary>
        /// <returns></returns>
        private bool UpdateAction()
        {
            log.Trace("Func UpdateAction IN.");
            bool bRet = false;

            try
            {
                // Re-checks the version, so with nothing newer the method does no file work and
                // still returns true.
                if (mainForm.Version.CompareTo(new Version(newVersion)) < 0)
                {
                    bool bSuccess = true;

                    // Each destination is recorded before its download starts, so the cleanup
                    // below also removes the ".tmp" of the file that failed.
                    List<string> backupFile = new List<string>();

                    foreach (UpdateFileInfo info in fileList)
                    {
                        string tempPath = info.ToFullPath + ".tmp";

                        backupFile.Add(info.ToFullPath);

                        // A stale ".tmp" from an earlier run is removed so HttpGet writes a fresh
                        // file.
                        if (File.Exists(tempPath))
                            File.Delete(tempPath);

                        // Short-circuit order: the hash is compared only for a completed download.
                        // The first failure stops the loop, so later files are not fetched.
                        if (!NetUtil.HttpGet(info.DownloadUrl, tempPath) || !CommonUtil.CompareBase64Sha256(tempPath, info.Hash))
                        {
                            bSuccess = false;
                            break;
                        }
                    }

                    if (!bSuccess)
                    {
                        // Removes every partial or verified download. The installed files are not
                        // yet touched, and File.Delete ignores a missing file.
                        foreach (string s in backupFile)
                        {
                            File.Delete(s + ".tmp");
                        }

                        return bRet;
                    }

                    foreach (string s in backupFile)
                    {
                        // The current file is renamed aside rather than deleted or overwritten.
                        // Windows allows renaming a loaded executable or DLL, but not replacing it
                        // in place. A leftover ".del" from an earlier update goes first, and a
                        // file that is new to this folder has nothing to rename aside.
                        File.Delete(s + ".del");
                        if (File.Exists(s))
                            File.Move(s, s + ".del");
                        // Runs only after every file downloaded and matched its hash, so the files
                        // are swapped as one set.
                        File.Move(s + ".tmp", s);
                    }
                }

                // Also reached when no newer version exists. False comes only from a failed
                // download, a hash mismatch or an exception.
                bRet = true;
            }
            catch (Exception ex)
            {
                log.ErrorException(ex.Message, ex);
            }

            log.Trace("Func UpdateAction OUT.");
            return bRet;
        }

        /// <summary>
        /// Update Application
        /// </summary>
        private void UpdateApp()
        {
            // Same URL resolution and manifest download as CheckForUpdates. It then installs
            // straight away instead of filling fileList, and logs an outside path instead of
            // throwing.
            log.Trace("Func UpdateApp IN.");

            try
            {
                updateXmlUrl = (SettingManager.UrlsData == null ? string.Empty : SettingManager.UrlsData.UpdateXmlUrl);

                if (string.IsNullOrEmpty(updateXmlUrl))
                {
                    Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    updateXmlUrl = cfg.AppSettings.Settings["updateXmlUrl"].Value;

                    // Fail to read local urls.xml config, refresh url of service in fixedPath.
                    
                    if (string.IsNullOrEmpty(updateXmlUrl))
                    {
                        if (string.IsNullOrEmpty(SettingManager.ServerIP))
                        {
                            // Do not calc cfgSvc.AppSettings.Settings["BinFixedPath"].Value 
                            // For sometimes(when os reboot) service dir will not be not inited correctly.
                            string curDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            string urlsPath = Path.Combine(curDir, SettingManager.UrlsXmlName);
                            if (File.Exists(urlsPath))
                            {
                                try
                                {
                                    XmlDocument urlsDoc = new XmlDocument();
                                    urlsDoc.PreserveWhitespace = true;
                                    urlsDoc.Load(urlsPath);
                                    XmlNode serverIPNode = urlsDoc.SelectSingleNode("/urls/Svc/ServerIP");
                                    SettingManager.ServerIP = serverIPNode.InnerText;
                                    XmlNode fixedPathNode = urlsDoc.SelectSingleNode("/urls/Svc/FixedPath");
                                    SettingManager.FixedURI = fixedPathNode.InnerText;
                                }
                                catch (System.Exception xmlEx)
                                {
                                    log.ErrorException(xmlEx.Message + Environment.NewLine + "backup old Urls.xml and recreate new one.", xmlEx);
                                    string backupPath = Path.Combine(curDir, Path.GetRandomFileName());
                                    File.Move(urlsPath, backupPath);
                                    UrlsXmlBase urlData = new UrlsXmlBase
                                    {
                                        Ver = SettingManager.ServerVersion, // Ver must be placed on top.
                                        ServerIP = SettingManager.ServerIP,
                                        FixedDetailsDir = SettingManager.FixedDetailsDir,
                                        FixedPath = SettingManager.FixedURI
                                    };
                                    UpdateManager.UpdateUrl(curDir, SettingManager.UrlsXmlName, ref urlData);
                                }
                            }
                            else
                            {
                                UrlsXmlBase urlData = new UrlsXmlBase
                                {
                                    Ver = SettingManager.ServerVersion, // Ver must be placed on top.
                                    FixedDetailsDir = SettingManager.FixedDetailsDir,
                                    FixedPath = SettingManager.FixedURI
                                };
                                UpdateManager.UpdateUrl(curDir, SettingManager.UrlsXmlName, ref urlData);
                            }
                        }
                    }

                    updateXmlUrl = SettingManager.UrlsData.UpdateXmlUrl;
                }

                string baseUrl = updateXmlUrl.Substring(0, updateXmlUrl.LastIndexOf("/"));
                string currentDir = Path.GetDirectoryName(Application.ExecutablePath);
                string tempUpdateDir = currentDir + @"\update";

                if (!Directory.Exists(tempUpdateDir))
                    Directory.CreateDirectory(tempUpdateDir);

                string updateFileName = updateXmlUrl.Remove(0, updateXmlUrl.LastIndexOf("/") + 1);
                string updateFilePath = tempUpdateDir + @"\" + updateFileName;

                string tempUpdateFilePath = tempUpdateDir + @"\" + updateFileName + ".tmp";

                if (NetUtil.HttpGet(updateXmlUrl, tempUpdateFilePath))
                {
                    File.Delete(updateFilePath);
                    File.Move(tempUpdateFilePath, updateFilePath);

                    XmlDocument doc = new XmlDocument();
                    doc.PreserveWhitespace = true;
                    doc.Load(updateFilePath);

                    XmlNode versionNode = doc.SelectSingleNode("/updateInfo/version");

                    newVersion = versionNode.InnerText.Trim();

                    // Compares against the executing assembly's version rather than
                    // MainForm.Version.
                    if (Assembly.GetExecutingAssembly().GetName().Version.CompareTo(new Version(versionNode.InnerText.Trim())) < 0)
                    {
                        XmlNodeList fileNodeList = doc.SelectNodes("/updateInfo/files/file");
                        string downFile = string.Empty;
                        string toUpdateFile = string.Empty;
                        bool bSuccess = true;
                        List<string> backupFile = new List<string>();

                        // Builds each destination path and is cleared after every pass, so the
                        // paths do not run together.
                        StringBuilder str = new StringBuilder();

                        foreach (XmlNode fileNode in fileNodeList)
                        {
                            int i = fileNode["downloadUrl"].InnerText.Trim().LastIndexOf("/") + 1;
                            downFile = fileNode["downloadUrl"].InnerText.Trim().Remove(0, i);
                            if (!IsInsideFolder(currentDir, currentDir + @"\" + downFile))
                            {
                                log.Error("Update file path is outside the application folder: " + downFile);
                                bSuccess = false;
                                break;
                            }
                            // Each file downloads beside its target with a ".tmp" suffix, as in
                            // UpdateAction.
                            toUpdateFile = currentDir + @"\" + downFile + ".tmp";

                            str.Append(currentDir);
                            str.Append("\\");
                            str.Append(downFile);
                            // Recorded before the download, so cleanup also covers the file whose
                            // download or hash check fails.
                            backupFile.Add(str.ToString());
                            str.Clear();

                            if (!NetUtil.HttpGet(fileNode["downloadUrl"].InnerText.Trim(), toUpdateFile) ||
                                !CommonUtil.CompareBase64Sha256(toUpdateFile, fileNode["hash"].InnerText.Trim()))
                            {
                                bSuccess = false;
                                break;
                            }
                        }

                        // A rejected path, failed download or hash mismatch deletes every ".tmp"
                        // written so far and leaves the installed files unchanged.
                        if (!bSuccess)
                        {
                            foreach (string s in backupFile)
                            {
                                File.Delete(s + ".tmp");
                            }
                            return;
                        }

                        // Same swap as UpdateAction: drop any old ".del", move the current file
                        // aside if present, then move the ".tmp" into place.
                        foreach (string s in backupFile)
                        {
                            File.Delete(s + ".del");
                            if (File.Exists(s))
                                File.Move(s, s + ".del");
                            File.Move(s + ".tmp", s);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorException(ex.Message, ex);
            }

            log.Trace("Func UpdateApp OUT.");
        }

        /// <summary>
        /// GetFullPath resolves ".." before comparing. One separator is appended to the base so
        /// "C:\App" does not match "C:\AppX\f.exe". The length test rejects the folder itself, and
        /// case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > fullBase.Length &&
                fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// These setters touch controls directly, so worker threads reach them through Invoke with
        /// the delegates above.
        /// </summary>
        private void SetLblNewVersionStatus(string str)
        {
            lblNewVer.Text = str;
        }

        private void SetLblCurVersionStatus(string str)
        {
            lblCurVer.Text = str;
        }

        private void SetControlEnable(bool bEnabled)
        {
            btnUpdate.Enabled = bEnabled;
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Disabled right away on the UI thread so a second click cannot start another install.
            btnUpdate.Enabled = false;
            lblCurVer.Text = "Updating...";

            // With SettingManager.ForcedUpdated set, nothing is downloaded here. The Updated flag
            // is saved and MainForm exits.
            if (SettingManager.ForcedUpdated)
            {
                Properties.Settings.Default.Updated = true;
                Properties.Settings.Default.Save();
                mainForm.Exit();
                return;
            }

            Action<object> action = (object obj) =>
            {
                SetControlStatusDelegate setCtrlEnable = this.SetControlEnable;
                SetLblStatusDelegate setLblTxt = this.SetLblCurVersionStatus;

                // The Updated flag is saved before Exit is called, so it is stored before the
                // program closes.
                if (UpdateAction())
                {
                    Properties.Settings.Default.Updated = true;
                    Properties.Settings.Default.Save();
                    mainForm.Exit();
                }
                else
                {
                    // On failure the button and the current-version label are restored, so the
                    // user can try again.
                    this.Invoke(setCtrlEnable, true);
                    this.Invoke(setLblTxt, "Current Ver: " + mainForm.Version.ToString());
                }
            };

            // Runs the install on the thread pool, keeping the form responsive during downloads.
            Task.Factory.StartNew(action, null);
        }
    }
}
