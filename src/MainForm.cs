/*
 * Repairs files that a Windows system file check log reports as corrupted, by finding a copy whose
 * SHA-256 matches the expected hash and copying it over the damaged file. Construction loads saved
 * settings and starts background tasks that log system details, refresh update data, end a
 * previous instance, remove leftover update files and reinstall the service when versions change.
 * Search validates the paths, then a worker thread parses the log, looks in the source system
 * directories and then on every non-network drive, and fills the grid through Invoke. Fix copies
 * each matched source over its target, or schedules the swap for reboot, and records every failure
 * in a not-fixed result file that is copied under a global mutex and uploaded in the background.
 * The grid rows are the state that search, fix, report and language switching share.
 */
using FixSFCDetails.Manager;
using FixSFCDetails.Privilege;
using FixSFCDetailsBase;
using FixSFCDetailsBase.FileScan;
using FixSFCDetailsBase.Manager;
using FixSFCDetailsBase.OsInfo;
using FixSFCDetailsBase.PInvoke;
using FixSFCDetailsBase.Utils;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
namespace FixSFCDetails
{
    public class MainForm : Form
    {
        /// <summary>
        /// Class logger; most methods write a trace line on entry and exit, and failures are logged
        /// here rather than shown.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared by every form instance; InitService uninstalls the service through it and then
        /// installs and starts it again.
        /// </summary>
        private static readonly ServiceManager svcManager = new ServiceManager();
        /// <summary>
        /// Running assembly version; InitService compares it with the saved LastMainVersion, and
        /// UpdateUrl compares it with the minimum version that forces an update.
        /// </summary>
        public Version Version
        {
            get => Assembly.GetExecutingAssembly().GetName().Version;
        }
        public string ExeName
        {
            get => Assembly.GetExecutingAssembly().GetName().Name;
        }
        /// <summary>
        /// Resources of this form only; ApplyUIRes reads control captions from it, while status and
        /// cell texts come from Common.LocRM.
        /// </summary>
        private ResourceManager locRM = new ResourceManager("FixSFCDetails.MainForm", typeof(MainForm).Assembly);
        /// <summary>
        /// Filled by InitService's background task and saved as LastSvcVersion once a reinstall
        /// completes.
        /// </summary>
        private string curSvcVersion = string.Empty;

        /// <summary>
        /// One corrupted file taken from the details log; a null fullPathFile marks an entry that
        /// has not been started yet.
        /// </summary>
        private struct CorruptedFileInfo
        {
            /// <summary>
            /// Path inside the damaged installation, built by replacing the log's system root
            /// prefix with BadSysDir.
            /// </summary>
            public string fullPathFile;
            /// <summary>
            /// Bare file name; the deep search matches files on disk against it without regard to
            /// case.
            /// </summary>
            public string fileName;
            /// <summary>
            /// Each entry is "found||expected"; only the text after "||" is compared with a Base64
            /// SHA-256 of a candidate file.
            /// </summary>
            public List<string> combineHashList;
        }

        /// <summary>
        /// Bundles the search inputs so they can be passed to CompareAndCopyTo as a single object.
        /// </summary>
        private struct SearchInfo
        {
            public List<CorruptedFileInfo> fileNameList;
            public string badSysDir;
            /// <summary>
            /// One or more source system roots, taken from the ';' separated SrcSysDir setting.
            /// </summary>
            public string[] srcSysDir;
            /// <summary>
            /// Set only when AutoBackup is on; with AutoBackup off it stays null and
            /// CompareAndCopyTo never reads it.
            /// </summary>
            public string cpyToDirBad;
        }

        /// <summary>
        /// These delegates carry results from the worker thread to the UI thread through
        /// Control.Invoke.
        /// </summary>
        private delegate void FixFinishedDelegate(string str, int fixedCount, int delayFixCount);
        private delegate void SearchFileDelegate(List<string> fileFullPathList, List<CorruptedFileInfo> corruptedFileList);
        private delegate void SetFixStatusDelegate(int rowIdx, int colIdx, Color color, string fixStatus);
        private delegate void SetLblResStatusDelegate(Color color, string keyStr);

        public MainForm()
        {
            // Settings.Upgrade carries the user's values over from an earlier settings version,
            // and clearing the flag makes this happen only once.
            if (Properties.Settings.Default.UpdateRequired)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpdateRequired = false;
                Properties.Settings.Default.Save();
            }
            // A Lang of -1 leaves the current culture unchanged; any other value is applied before
            // the controls are built.
            if (Properties.Settings.Default.Lang != -1)
                CommonUtil.SetLang(Properties.Settings.Default.Lang);
            // Runs after SetLang, so the resources it applies are read after any language change.
            InitializeComponent();
            // Only non-blank saved paths replace the SettingManager values; blank ones keep
            // whatever SettingManager already holds, while AutoBackup is always copied.
            if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.SFCDetailsFile))
                SettingManager.SFCDetailsFile = Properties.Settings.Default.SFCDetailsFile;
            if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.BadSysDir))
                SettingManager.BadSysDir = Properties.Settings.Default.BadSysDir;
            if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.SrcSysDir))
                SettingManager.SrcSysDir = Properties.Settings.Default.SrcSysDir;
            if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.CpyToDir))
                SettingManager.CpyToDir = Properties.Settings.Default.CpyToDir;
            SettingManager.AutoBackup = Properties.Settings.Default.AutoBackup;

            // Directories are created before the background tasks below start using them.
            createDirs();
            // Both calls start tasks and return at once, so the form appears while update checks
            // and service setup run.
            UpdateUrl();
            InitService();
        }

        /// <summary>
        /// Saves this process id so that the new instance's UpdateUrl task can end this process by
        /// id and wait for it, then restarts the application and exits.
        /// </summary>
        public void Exit()
        {
            Properties.Settings.Default.ProcID = Process.GetCurrentProcess().Id;
            Properties.Settings.Default.Save();

            Process proc = Process.GetCurrentProcess();
            proc.CloseMainWindow();
            proc.Close();
            // Application.Restart starts a new instance; Environment.Exit then ends this one even
            // if windows are still open.
            Application.Restart();
            Environment.Exit(0);
        }

        private void createDirs()
        {
            CommonUtil.CreateDirs();
        }

        /// <summary>
        /// Starts a background task that reinstalls the service when the service version or the
        /// application version differs from the saved ones, or when the service is not running.
        /// </summary>
        private void InitService()
        {
            log.Trace("Func InitService IN.");
            Action<object> action = (object obj) =>
            {
                log.Trace("Func InitService IN.");
                curSvcVersion = CommonUtil.FixSvcVersion();
                if (!curSvcVersion.Equals(Properties.Settings.Default.LastSvcVersion) 
                    || ! Version.ToString().Equals(Properties.Settings.Default.LastMainVersion) 
                    || !svcManager.IsRunning())
                {
                    // The existing service is removed before InstallAndStart, so the reinstall
                    // works whether or not it was already installed.
                    svcManager.UninstallService();
                    svcManager.InstallAndStart();
                    // Both versions are saved only after a reinstall, so the next start skips it
                    // unless something has changed.
                    Properties.Settings.Default.LastSvcVersion = curSvcVersion;
                    Properties.Settings.Default.LastMainVersion = Version.ToString();
                    Properties.Settings.Default.Save();
                }

                log.Trace("Func UpdateUrl OUT.");
            };
            Task.Factory.StartNew(action, null);
        }

        /// <summary>
        /// Starts one background task whose steps run in order: log system details, refresh
        /// UrlsData, end the instance saved by Exit, remove leftover update files, then start a
        /// forced update if needed.
        /// </summary>
        private void UpdateUrl()
        {
            log.Trace("Func UpdateUrl IN.");
            Action<object> action = (object obj) =>
            {
                LocalSystemInfo();
                // UrlsData is updated by ref here, and both DeleteOldFiles and the forced update
                // check below read it afterwards.
                UpdateManager.UpdateUrl(SettingManager.FixedDetailsDir, SettingManager.UrlsXmlName, ref SettingManager.UrlsData);
                try
                {
                    log.Info("Properties.Settings.Default.ProcID: " + Properties.Settings.Default.ProcID.ToString());
                    int id = Properties.Settings.Default.ProcID;
                    // The saved id is used once, so a later start never kills a process that has
                    // reused it.
                    Properties.Settings.Default.ProcID = 0;
                    Properties.Settings.Default.Save();
                    // With a ProcID of 0 or with no such process, GetProcessById throws, and the
                    // outer catch logs this at Info level as an expected case.
                    Process proc = Process.GetProcessById(id);
                    log.Info("Proc Name: " + proc.ProcessName);
                    try
                    {
                        // A failed Kill is logged and the wait still runs, so this instance does
                        // not go on while the old one holds files.
                        proc.Kill();
                    }
                    catch (Exception e)
                    {
                        log.Error(e, e.Message);
                    }
                    // Waits at most 30000 ms (3000 * 10) for the old instance to end.
                    proc.WaitForExit(3000 * 10);
                }
                catch (Exception e)
                {
                    log.Info(e, e.Message);
                }
                DeleteOldFiles();
                if (SettingManager.UrlsData.FlagMustBeUpdated > 0)
                {
                    if (Version.CompareTo(new Version(SettingManager.UrlsData.VerMustBeUpdated)) < 0)
                    {
                        int resCode = UpdateManager.UpdateApp(Path.GetDirectoryName(Application.ExecutablePath));
                        // ForcedUpdated is set only when UpdateApp returns 1; every other result
                        // leaves it unchanged.
                        if (resCode == 1)
                            SettingManager.ForcedUpdated = true;
                    }
                }

                log.Trace("Func UpdateUrl OUT.");
            };
            Task.Factory.StartNew(action, null);
            log.Trace("Func UpdateUrl OUT.");
        }

        /// <summary>
        /// Removes the .del and .tmp companions next to the executable for each file listed in the
        /// update XML; it returns early when there is no update subfolder.
        /// </summary>
        private void DeleteOldFiles()
        {
            log.Trace("Func DeleteOldFiles IN.");
            try
            {
                string curExeDir = Path.GetDirectoryName(Application.ExecutablePath);
                string updateSubDir = curExeDir + "\\" + "update";
                if (!Directory.Exists(updateSubDir))
                    return;
                // The XML file name is the last segment of UpdateXmlUrl, for example
                // ".../x/update.xml" gives "update.xml", and it is read from the update subfolder.
                string updateXmlFile = SettingManager.UrlsData.UpdateXmlUrl.Remove(0, SettingManager.UrlsData.UpdateXmlUrl.LastIndexOf(@"/") + 1);
                string xmlFullPath = updateSubDir + "\\" + updateXmlFile;
                XmlDocument doc = new XmlDocument();
                doc.PreserveWhitespace = true;
                doc.Load(xmlFullPath);
                XmlNodeList nodeList = doc.SelectNodes("/updateInfo/files/file");
                string srcFile = string.Empty;
                string desFile = string.Empty;
                StringBuilder strBd = new StringBuilder();
                string delBakFile = string.Empty;
                string tmpBakFile = string.Empty;
                foreach (XmlNode node in nodeList)
                {
                    // Each file node's downloadUrl gives the local name the same way;
                    // "a/b/app.dll" becomes "<exe dir>\app.dll.del" and "<exe dir>\app.dll.tmp".
                    int i = node["downloadUrl"].InnerText.Trim().LastIndexOf(@"/") + 1;
                    srcFile = node["downloadUrl"].InnerText.Trim().Remove(0, i);
                    strBd.Clear();
                    strBd.Append(curExeDir);
                    strBd.Append(@"\");
                    strBd.Append(srcFile);
                    delBakFile = strBd.ToString() + ".del";
                    tmpBakFile = strBd.ToString() + ".tmp";
                    if (File.Exists(delBakFile))
                        File.Delete(delBakFile);
                    if (File.Exists(tmpBakFile))
                        File.Delete(tmpBakFile);
                }
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func DeleteOldFiles OUT.");
        }

        /// <summary>
        /// Writes the OS name, edition, version numbers, service pack, display version, bitness and
        /// culture to the log at Info level.
        /// </summary>
        private void LocalSystemInfo()
        {
            log.Info("========================================================");
            string osInfo = string.Empty;
            osInfo += "Operation System: " + OSVersion.GetOperatingSystem().ToString() + " " + OSVersion.EditionID;
            osInfo += " " + OSVersion.MajorVersion.ToString() + "." + OSVersion.MinorVersion.ToString() + "." + OSVersion.BuildNumber.ToString();
            osInfo += " " + OSVersion.ServicePack;
            log.Info(osInfo);
            log.Info("DisplayVersion: " + OSVersion.DisplayVersion);
            log.Info("64-Bit OS: " + OSVersion.Is64BitOperatingSystem.ToString());
            log.Info("Local Culture: " + CultureInfo.CurrentCulture.DisplayName);
        }

        /// <summary>
        /// Reads the log line by line as a small state machine: a "not match" header line closes
        /// the current entry and opens a new one, and later hash lines add to it. An entry is kept
        /// only if no earlier entry has the same path ignoring case, so a duplicate's hashes are
        /// dropped. Hash lines seen before any header are ignored.
        /// </summary>
        private List<CorruptedFileInfo> AnalyzeSFCDetailsFile(string sfcDetailsFile)
        {
            log.Trace("Func AnalyzeSFCDetailsFile IN.");
            IEnumerable<string> lines = File.ReadLines(sfcDetailsFile);
            List<CorruptedFileInfo> fileNameList = new List<CorruptedFileInfo>();
            CorruptedFileInfo fileInfo = new CorruptedFileInfo();

            string keyStr = "Hashes for file member";
            foreach (string str in lines)
            {
                if (str.Contains(keyStr) && str.Contains("not match actual file"))
                {
                    // Closes the previous entry before starting the next one; the last entry is
                    // closed after the loop.
                    if (fileInfo.fullPathFile != null)
                    {
                        if (!fileNameList.Exists(x => x.fullPathFile.ToLower() == fileInfo.fullPathFile.ToLower()))
                        {
                            fileNameList.Add(fileInfo);
                            log.Debug("Corrupted File: {0}", fileInfo.fullPathFile);
                            foreach (string combineHashPair in fileInfo.combineHashList)
                            {
                                string[] result = combineHashPair.Split(new string[] { "||" }, 2, StringSplitOptions.None);
                                log.Debug("Hash, Found : {0}, Expected : {1}", result[0], result[1]);
                            }
                        }
                    }
                    fileInfo = new CorruptedFileInfo();

                    /// format : Hashes for file member \SystemRoot\WinSxS\amd64_microsoft-windows-j..resources-data-users_31bf3856ad364e35_10.0.10240.16384_ro-ro_3ab23f971eedbec3\Users.dll.mui.ro-RO not match actual file [\??\C:\Windows\WinSxS\amd64_microsoft-windows-j..resources-data-users_31bf3856ad364e35_10.0.10240.16384_ro-ro_3ab23f971eedbec3\Users.dll.mui.ro-RO]; hash only:
                    string tmpStr = str.Substring(str.IndexOf("\\"), (str.LastIndexOf("\\") - str.IndexOf("\\") + 1));
                    // From a tail such as "Users.dll.mui.ro-RO not match ...", fltStr becomes
                    // "Users" (text before the first '.') and extStr ".dll.mui.ro-RO" (from that
                    // '.' up to the next space). A name without a '.' or without a following space
                    // makes Substring or Remove throw out of this method.
                    string tmpFileExt = str.Substring(str.LastIndexOf("\\") + 1); ///Users.dll.mui.ro-RO not match actual file [\??\C:\Windows\WinSxS\amd64_microsoft-windows-j..resources-data-users_31bf3856ad364e35_10.0.10240.16384_ro-ro_3ab23f971eedbec3\Users.dll.mui.ro-RO]; hash only:
                    string fltStr = tmpFileExt.Substring(0, tmpFileExt.IndexOf("."));
                    string strExt = tmpFileExt.Substring(tmpFileExt.IndexOf("."));
                    string extStr = strExt.Remove(strExt.IndexOf(" "));
                    // The log's system root prefix is replaced by BadSysDir, so a BadSysDir of
                    // D:\Windows points the path into the damaged installation rather than the
                    // running one.
                    tmpStr = tmpStr.Replace("\\SystemRoot", SettingManager.BadSysDir);
                    tmpStr = tmpStr.Replace("\\??\\", "");
                    fileInfo.fullPathFile = CommonUtil.ToLongPath(tmpStr + fltStr + extStr);
                    fileInfo.fileName = fltStr + extStr;
                    fileInfo.combineHashList = new List<string>();
                }
                else if (str.Contains("Found:") && str.Contains("Expected:") && str.Contains("l:32"))
                {
                    if (fileInfo.fullPathFile != null)
                    {
                        // The found part is the text before the first '}', and the expected part
                        // is the text between the first and the second '}'.
                        string tmpHashStr = str.Remove(str.IndexOf("}"));
                        string tmpHashStrExpected = str.Substring(str.IndexOf("}") + 1);
                        tmpHashStrExpected = tmpHashStrExpected.Remove(tmpHashStrExpected.IndexOf("}"));
                        // Splitting on ':' into at most four parts keeps the hash whole as the
                        // fourth field; a part with fewer than three colons makes index 3 throw.
                        string[] resHashFound = tmpHashStr.Split(new char[] { ':' }, 4);
                        string[] resHashExpected = tmpHashStrExpected.Split(new char[] { ':' }, 4);
                        fileInfo.combineHashList.Add(resHashFound[3] + "||" + resHashExpected[3]);
                    }
                }
            }
            // Commits the entry that was still open when the file ended, with the same duplicate
            // check.
            if (fileInfo.fullPathFile != null)
            {
                if (!fileNameList.Exists(x => x.fullPathFile.ToLower() == fileInfo.fullPathFile.ToLower()))
                {
                    fileNameList.Add(fileInfo);
                    log.Debug("Corrupted File: {0}", fileInfo.fullPathFile);
                    foreach (string combineHashPair in fileInfo.combineHashList)
                    {
                        string[] result = combineHashPair.Split(new string[] { "||" }, 2, StringSplitOptions.None);
                        log.Debug("Hash, Found : {0}, Expected : {1}", result[0], result[1]);
                    }
                    fileInfo = new CorruptedFileInfo();
                }
            }
            log.Trace("Func AnalyzeSFCDetailsFile OUT.");
            return fileNameList;
        }

        /// <summary>
        /// Runs on the search worker thread. Builds fileFullPathList in the same order as
        /// fileNameList, each entry "badPath||sourcePath", where an empty part after "||" means no
        /// matching source yet. Phase one maps each bad path into every source root in turn; phase
        /// two scans whole drives by file name. Both phases accept a file only when its hash
        /// matches, and the result is handed to FillDataGridView on the UI thread.
        /// </summary>
        private void CompareAndCopyTo(Object obj)
        {
            log.Trace("Func CompareAndCopyTo IN.");
            SearchInfo sInfo = (SearchInfo)obj;
            List<CorruptedFileInfo> fileNameList = sInfo.fileNameList;
            string badSysDir = sInfo.badSysDir;
            string[] srcSysDir = sInfo.srcSysDir;
            string cpyToDirBad = sInfo.cpyToDirBad;
            List<string> badFilesName = new List<string>();
            List<string> fileFullPathList = new List<string>();
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                log.Info("Search Start.");
                // Only used in the debug log line below.
                string[] separatorBadSysDir1 = new string[] { badSysDir.LastIndexOf(@"\") > 0 ? badSysDir.Substring(0, badSysDir.LastIndexOf(@"\") + 1).ToLower() : "" };
                log.Debug("String separator(c:\\) = {0}", separatorBadSysDir1[0]);
                // Bad paths are split at the lowercased BadSysDir, and the rest of the path is
                // appended to a source root.
                string[] separatorBadSysDir2 = new string[] { badSysDir.ToLower() };
                log.Debug("String separator(c:\\windows) = {0}", separatorBadSysDir2[0]);
                for (int k = 0; k < srcSysDir.Length; k++)
                {
                    log.Debug("Search Path = {0}", srcSysDir[k]);
                    int fileCount = 0;
                    foreach (CorruptedFileInfo fileInfo in fileNameList)
                    {
                        // Adds each name once: during pass k == 0 the list is still shorter than
                        // fileNameList, and in later passes it is full.
                        if (fileFullPathList.Count < fileNameList.Count)
                        {
                            badFilesName.Add(fileInfo.fileName);
                        }
                        string srcFileFullPath = string.Empty;
                        try
                        {
                            // With BadSysDir D:\Windows and source C:\Windows,
                            // D:\Windows\System32\x.dll becomes c:\windows\system32\x.dll; if the
                            // path does not contain BadSysDir, index 1 is out of range, the error
                            // is logged and the path stays empty.
                            srcFileFullPath = srcSysDir[k].ToLower() + fileInfo.fullPathFile.ToLower().Split(separatorBadSysDir2, 2, StringSplitOptions.None)[1];
                            srcFileFullPath = CommonUtil.ToLongPath(srcFileFullPath);
                        }
                        catch (IndexOutOfRangeException ioe)
                        {
                            log.Error(ioe, "Construct src full path: ");
                        }
                        var bExistSrcFile = false;
                        if (srcFileFullPath != string.Empty && File.Exists(srcFileFullPath))
                            bExistSrcFile = true;
                        // The first source root creates every entry; later roots fill only entries
                        // that are still empty, so the first root with a matching hash wins.
                        if (k == 0)
                        {
                            string tmpStr = fileInfo.fullPathFile + "||";
                            if (bExistSrcFile)
                            {
                                bExistSrcFile = false;
                                var compareRes = CalculateCompareBase64Sha256(srcFileFullPath, fileInfo.combineHashList);
                                if (compareRes == 0)
                                {
                                    tmpStr += srcFileFullPath;
                                    bExistSrcFile = true;
                                }
                            }
                            fileFullPathList.Add(tmpStr);
                        }
                        else
                        {
                            // An entry whose "||" sits at its very end has no source yet.
                            if ((fileFullPathList[fileCount].IndexOf("||") + 2) == fileFullPathList[fileCount].Length)
                            {
                                if (bExistSrcFile)
                                {
                                    bExistSrcFile = false;
                                    var compareRes = CalculateCompareBase64Sha256(srcFileFullPath, fileInfo.combineHashList);
                                    if (compareRes == 0)
                                    {
                                        fileFullPathList[fileCount] += srcFileFullPath;
                                        bExistSrcFile = true;
                                    }
                                }
                            }
                        }
                        // fileCount is this file's index into fileFullPathList, because both lists
                        // follow the order of fileNameList.
                        fileCount++;

                        if (!SettingManager.AutoBackup)
                            continue;
                        string copyToFullPath = string.Empty;
                        string copyToDirFullPath = string.Empty;
                        try
                        {
                            // The drive colon is removed to build a nested path, for example
                            // E:\Bak and D:\Windows\System32\x.dll give
                            // e:\bak\CorruptedSystem\D\Windows\System32\x.dll.
                            copyToFullPath = cpyToDirBad.ToLower() + "\\CorruptedSystem\\" + fileInfo.fullPathFile.Replace(":", "");
                            copyToDirFullPath = copyToFullPath.Substring(0, copyToFullPath.LastIndexOf("\\"));
                        }
                        catch (IndexOutOfRangeException ioe)
                        {
                            log.Error(ioe, "AutoBackup, Construct copy path: {0} ");
                        }
                        // Backups are made only in the first pass, so each corrupted file is
                        // copied once; a failed copy is logged inside CopyFile and the search goes
                        // on.
                        if (k == 0)
                        {
                            if (!Directory.Exists(copyToDirFullPath))
                                Directory.CreateDirectory(copyToDirFullPath);
                            CopyFile(fileInfo.fullPathFile, copyToFullPath);
                        }
                    }
                    log.Info("fileCount = {0}", fileCount);
                }
                log.Info("File Total Count = {0}", fileNameList.Count);

                log.Info("Deep Searching Start.");
                // The deep search starts from the source roots and then from every drive root that
                // is not a network drive, so a source root can be scanned a second time as part of
                // its drive.
                List<string> startDirs = new List<string>();
                startDirs.AddRange(srcSysDir);
                DriveInfo[] drives = DriveInfo.GetDrives();
                for (int i = 0; i < drives.Length; i++)
                {
                    if (drives[i].DriveType == DriveType.Network)
                    {
                        continue;
                    }
                    else
                        startDirs.Add(drives[i].Name);
                }
                foreach (string startDir in startDirs)
                {
                    log.Info("Deep searching in {0}, and comparing...", startDir);
                    Stopwatch deepStopwatch = new Stopwatch();
                    deepStopwatch.Start();
                    try
                    {
                        IEnumerable<string> allFiles = new FileScanner(startDir).ScanFiles();
                        // Only files whose name appears among the corrupted names get hashed,
                        // which keeps the full-drive scan from hashing everything.
                        IEnumerable<string> dupFiles = allFiles.Where(x => badFilesName.Contains(Path.GetFileName(CommonUtil.ToLongPath(x))));
                        string itemFileFullPath = string.Empty;
                        foreach (string dupFile in dupFiles)
                        {
                            itemFileFullPath = CommonUtil.ToLongPath(dupFile);
                            // One file on disk can fill several rows that share its name, but each
                            // row only while it has no source yet.
                            for (int fi = 0; fi < fileNameList.Count; fi++)
                            {
                                if (Path.GetFileName(itemFileFullPath).ToLower() == fileNameList[fi].fileName.ToLower())
                                {
                                    if ((fileFullPathList[fi].IndexOf("||") + 2) == fileFullPathList[fi].Length)
                                    {
                                        int compareRes = CalculateCompareBase64Sha256(itemFileFullPath, fileNameList[fi].combineHashList);
                                        if (compareRes == 0)
                                        {
                                            fileFullPathList[fi] += itemFileFullPath;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(e, e.Message);
                    }
                    deepStopwatch.Stop();
                    log.Info("Elapsed {0} ms", deepStopwatch.ElapsedMilliseconds.ToString("N0"));
                }
                stopwatch.Stop();
                log.Info("Deep Searching End.");
                log.Info("Search End, Elapsed {0} ms", stopwatch.ElapsedMilliseconds.ToString("N0"));

                SearchFileDelegate searchFileDelegate = new SearchFileDelegate(FillDataGridView);
                // Invoke waits until the grid is filled on the UI thread before this thread ends.
                Invoke(searchFileDelegate, new object[] { fileFullPathList, fileNameList });
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
                // The search ends here, so it says so and can be started again.
                Invoke(new SetLblResStatusDelegate(SetLblResStatus), new object[] { Color.Red, "LblResSearchFailed" });
            }
            log.Trace("Func CompareAndCopyTo OUT.");
        }

        /// <summary>
        /// Entry point of the search thread. Status texts go through Invoke because this runs off
        /// the UI thread. An empty parse result shows LblResSFCZero, which also enables the search
        /// button again.
        /// </summary>
        private void ProcessALLSteps()
        {
            log.Info("======================================================================");
            SetLblResStatusDelegate setLblResStatusDelegate = new SetLblResStatusDelegate(SetLblResStatus);
            Invoke(setLblResStatusDelegate, new object[] { SystemColors.WindowText, "LblResAnalyzeSFC" });
            List<CorruptedFileInfo> fileNameList = AnalyzeSFCDetailsFile(SettingManager.SFCDetailsFile);
            if (fileNameList.Count <= 0)
            {
                Invoke(setLblResStatusDelegate, new object[] { SystemColors.WindowText, "LblResSFCZero" });
                return;
            }
            SearchInfo sInfo = new SearchInfo();
            sInfo.fileNameList = fileNameList;
            sInfo.badSysDir = SettingManager.BadSysDir;
            // SrcSysDir was already reduced by btnSearchFile_Click to existing directories joined
            // by ';'.
            if (SettingManager.SrcSysDir.Contains(";"))
                sInfo.srcSysDir = SettingManager.SrcSysDir.Split(new Char[] { ';' });
            else
                sInfo.srcSysDir = new string[] { SettingManager.SrcSysDir };

            if (SettingManager.AutoBackup)
            {
                sInfo.cpyToDirBad = SettingManager.CpyToDir;
            }
            Invoke(setLblResStatusDelegate, new object[] { SystemColors.WindowText, "SearchLblResScan" });
            CompareAndCopyTo(sInfo);
        }

        /// <summary>
        /// Copies in 10240-byte (1024 * 10) chunks into a destination that is created or truncated
        /// and opened with no sharing. Returns true only when no exception occurred; any failure,
        /// such as a locked target, is logged and gives false.
        /// </summary>
        private bool CopyFile(string srcFileFullPath, string toFileFullPath)
        {
            log.Trace("Func CopyFile IN.");
            bool bFixed = false;
            try
            {
                using (FileStream Sourcestream = File.Open(srcFileFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (FileStream Deststream = File.Open(toFileFullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        byte[] byteArr = new byte[1024 * 10];
                        int length;
                        while ((length = Sourcestream.Read(byteArr, 0, byteArr.Length)) > 0)
                        {
                            Deststream.Write(byteArr, 0, length);
                        }
                    }
                }
                bFixed = true;
            }
            catch (Exception e)
            {
                log.Error(e, "Func CopyFile");
            }
            log.Trace("Func CopyFile OUT.");
            return bFixed;
        }

        /// <returns>-1,hash compare failed;-2,calculate hash error;0,hash compare success.</returns>
        private int CalculateCompareBase64Sha256(string fileFullPath, List<string> combineHashList)
        {
            log.Trace("Func CalculateCompareBase64Sha256 IN.");
            int res = -1;
            try
            {
                using (SHA256 sha256 = SHA256.Create())
                {
                    using (FileStream Sourcestream = File.Open(fileFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        foreach (string combineHash in combineHashList)
                        {
                            string[] hashPair = combineHash.Split(new string[] { "||" }, 2, StringSplitOptions.None);
                            Sourcestream.Position = 0;
                            byte[] retVals = sha256.ComputeHash(Sourcestream);
                            string base64Hash = Convert.ToBase64String(retVals);
                            if (base64Hash.Equals(hashPair[1]))
                            {
                                res = 0;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                res = -2;
                log.Error(e, e.Message);
            }
            log.Trace("Func CalculateCompareBase64Sha256 OUT.");
            return res;
        }

        /// <summary>
        /// Runs on the UI thread. Row i is built from fileFullPathList[i] and corruptedFileList[i],
        /// which relies on both lists having the same order. Column 3 holds the bad path with its
        /// hash list in Tag, column 4 the source path (empty if none was found), column 5 the
        /// selection flag, and column 2 the status with Tag -1 until a fix.
        /// </summary>
        private void FillDataGridView(List<string> fileFullPathList, List<CorruptedFileInfo> corruptedFileList)
        {
            log.Trace("Func FillDataGridView IN.");
            int notFixCount = 0;
            string[] pathPair = null;
            fileGridView.Rows.Clear();
            for (int tmp = 0; tmp < fileFullPathList.Count; tmp++)
            {
                pathPair = fileFullPathList[tmp].Split(new string[] { "||" }, 2, StringSplitOptions.None);
                int rowIdx = fileGridView.Rows.Add();
                fileGridView.Rows[rowIdx].Cells[0].Value = Common.LocRM.GetString("CellFixStr");
                fileGridView.Rows[rowIdx].Cells[1].Value = tmp + 1;
                fileGridView.Rows[rowIdx].Cells[2].Value = Common.LocRM.GetString("CellNotFixedStr");
                fileGridView.Rows[rowIdx].Cells[2].Tag = -1; // -1 initialized, 2 fixed, 1 delay fixed
                fileGridView.Rows[rowIdx].Cells[2].Style.BackColor = Color.Red;
                fileGridView.Rows[rowIdx].Cells[3].Value = pathPair[0];
                fileGridView.Rows[rowIdx].Cells[3].Tag = corruptedFileList[tmp].combineHashList;
                fileGridView.Rows[rowIdx].Cells[4].Value = pathPair[1];
                fileGridView.Rows[rowIdx].Cells[5].Value = false;
                if (string.IsNullOrWhiteSpace(pathPair[1]))
                    notFixCount++;
            }
            ControlEnable(true);
            // For example 5 rows with 2 empty sources give fixCount 3 and notFixCount 2.
            int fixCount = fileFullPathList.Count - notFixCount;
            lblRes.Text = string.Format(Common.LocRM.GetString("FillGridLblResText"), fileFullPathList.Count, fixCount, notFixCount);
            // The key and its arguments are kept in Tag so ControlResChange can format the text
            // again after a language switch.
            lblRes.Tag = new string[] { "FillGridLblResText", fileFullPathList.Count.ToString(), fixCount.ToString(), notFixCount.ToString() };
            log.Trace("Func FillDataGridView OUT.");
        }

        /// <summary>
        /// Runs on the fix task or, for a single row, on the UI thread, and reads the paths
        /// straight from the grid row. It first copies the source over the corrupted file. If that
        /// fails, it writes a "_Fix" copy and registers two reboot-time moves. The counter matching
        /// the path that worked is raised, and a row that fails both ways is added to the not-fixed
        /// result file.
        /// </summary>
        private void FileFixOperation(int rowIdx, ref int fixedCount, ref int delayFixCount)
        {
            log.Trace("Func FileFixOperation IN.");
            try
            {
                bool success = false;
                IdentityReference identitySrc = null;
                List<FileSystemAccessRule> fileSystemAccessRuleSrcReverted = null;
                string badFilePath = Path.GetDirectoryName(fileGridView.Rows[rowIdx].Cells[3].Value.ToString());
                // The current user is granted rights on the target directory before copying, and
                // the same directory is reverted after the attempt using the identity and rules
                // returned here.
                if (Directory.Exists(badFilePath))
                    Privileger.GrantCurUserDirPrivilege(badFilePath, out identitySrc, out fileSystemAccessRuleSrcReverted);
                if (CopyFile(fileGridView.Rows[rowIdx].Cells[4].Value.ToString(), fileGridView.Rows[rowIdx].Cells[3].Value.ToString()))
                {
                    SetFixStatusDelegate setFixStatusDelegate = new SetFixStatusDelegate(SetGridViewFixStatus);
                    Invoke(setFixStatusDelegate, new object[] { rowIdx, 2, Color.Green, "CellFixedStr" });
                    fixedCount++;
                    success = true;
                }
                else
                {
                    try
                    {
                        if (CopyFile(fileGridView.Rows[rowIdx].Cells[4].Value.ToString(), fileGridView.Rows[rowIdx].Cells[3].Value.ToString() + "_Fix"))
                        {
                            // Registered in this order, so at reboot the damaged file is deleted
                            // before the "_Fix" copy is renamed into its place.
                            PInvokeFile.MoveFileEx(fileGridView.Rows[rowIdx].Cells[3].Value.ToString(), null, MoveFileFlags.DelayUntilReboot);
                            PInvokeFile.MoveFileEx(fileGridView.Rows[rowIdx].Cells[3].Value.ToString() + "_Fix", fileGridView.Rows[rowIdx].Cells[3].Value.ToString(), MoveFileFlags.DelayUntilReboot);
                            SetFixStatusDelegate setFixStatusDelegate = new SetFixStatusDelegate(SetGridViewFixStatus);
                            Invoke(setFixStatusDelegate, new object[] { rowIdx, 2, Color.Yellow, "CellDelayFixStr" });
                            delayFixCount++;
                            success = true;
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(e, e.Message);
                    }
                }
                if (!success)
                    OSInfoUtil.AddFileInfo2NotFixedRes(fileGridView.Rows[rowIdx].Cells[3].Value.ToString(),
                        (List<string>)fileGridView.Rows[rowIdx].Cells[3].Tag);

                if (Directory.Exists(badFilePath))
                    Privileger.RevokeCurrentUserPrivilege(badFilePath, ref identitySrc, ref fileSystemAccessRuleSrcReverted);
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func FileFixOperation OUT.");
        }

        /// <summary>
        /// Rotates the not-fixed result files, so that the current file becomes
        /// "&lt;base&gt;.1.txt", each numbered file moves up by one, and files at or above
        /// NotFixedResFileCount are deleted. Afterwards a fresh file is started with the OS
        /// information. A rotation error is logged and does not stop that last step.
        /// </summary>
        private void RenameNotFixedResFile()
        {
            try
            {
                string resFileFullName = SettingManager.NotFixedResDir + "\\" +
                                      SettingManager.NotFixedResFileName;
                if (!Directory.Exists(SettingManager.NotFixedResDir))
                    Directory.CreateDirectory(SettingManager.NotFixedResDir);
                string[] filenames = Directory.GetFiles(SettingManager.NotFixedResDir);
                //File exists
                if (filenames.Length == 1)
                {
                    File.Copy(resFileFullName, resFileFullName.Split(new char[] { '.' })[0]
                        + ".1.txt");
                    File.Delete(resFileFullName);
                }
                else if (filenames.Length > 1)
                {
                    // Descending names move "res.2.txt" to "res.3.txt" before "res.1.txt" takes
                    // the name "res.2.txt", because File.Copy without overwrite would throw on an
                    // existing target.
                    var sortedFile = filenames.OrderByDescending(f => f);
                    foreach (string f in sortedFile)
                    {
                        var tmpStrs = f.Split(new char[] { '.' });
                        // The current file splits into only two parts, so this loop leaves it
                        // alone; a middle part that is not a number makes ToInt32 throw, which
                        // ends the rotation.
                        if (tmpStrs.Length > 2)
                        {
                            if (Convert.ToInt32(tmpStrs[1]) >= SettingManager.NotFixedResFileCount)
                            {
                                File.Delete(f);
                            }
                            else
                            {
                                File.Copy(f, tmpStrs[0] + "."
                                    + (Convert.ToInt32(tmpStrs[1]) + 1).ToString() + ".txt");
                                File.Delete(f);
                            }
                        }
                    }
                    if (filenames.Length > 1)
                    {
                        File.Copy(resFileFullName, resFileFullName.Split(new char[] { '.' })[0]
                        + ".1.txt");
                        File.Delete(resFileFullName);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            try
            {
                OSInfoUtil.AddOSInfo2NotFixedRes();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Called through Invoke. It writes the localized status, colour and Tag (2 for fixed, 1
        /// for delayed; other keys leave Tag unchanged) and updates the progress label. The first
        /// three rows have their own messages, and later ones are formatted with the row count and
        /// the 1-based row number, so row index 4 of 10 gives arguments 10 and 5.
        /// </summary>
        private void SetGridViewFixStatus(int rowIdx, int colIdx, Color color, string fixKey)
        {
            log.Trace("Func SetGridViewFixStatus IN.");
            fileGridView.Rows[rowIdx].Cells[colIdx].Value = Common.LocRM.GetString(fixKey);
            fileGridView.Rows[rowIdx].Cells[colIdx].Style.BackColor = color;

            if (fixKey == "CellFixedStr")
                fileGridView.Rows[rowIdx].Cells[colIdx].Tag = 2;
            else if (fixKey == "CellDelayFixStr")
                fileGridView.Rows[rowIdx].Cells[colIdx].Tag = 1;
            //  显示文件修复已完成或正在修复
            switch (rowIdx)
            {
                case 0:
                    lblRes.Text = Common.LocRM.GetString("LblResFix1File");
                    lblRes.Tag = new string[] { "LblResFix1File" };
                    break;
                case 1:
                    lblRes.Text = Common.LocRM.GetString("LblResFix2File");
                    lblRes.Tag = new string[] { "LblResFix2File" };
                    break;
                case 2:
                    lblRes.Text = Common.LocRM.GetString("LblResFix3File");
                    lblRes.Tag = new string[] { "LblResFix3File" };
                    break;
                default:
                    lblRes.Text = string.Format(Common.LocRM.GetString("LblResFixTotalFile"), fileGridView.Rows.Count, (rowIdx + 1));
                    lblRes.Tag = new string[] { "LblResFixTotalFile", fileGridView.Rows.Count.ToString(), (rowIdx + 1).ToString() };
                    break;
            }
            log.Trace("Func SetGridViewFixStatus OUT.");
        }

        /// <summary>
        /// Colours the label, looks up the text for keyStr and keeps the key in Tag so the text can
        /// be translated again.
        /// </summary>
        private void SetLblResStatus(Color color, string keyStr)
        {
            lblRes.ForeColor = color;
            lblRes.Text = Common.LocRM.GetString(keyStr);
            lblRes.Tag = new string[] { keyStr };
            // These are the messages that end a search before it starts or when it fails, so the
            // search button is enabled again. Other keys leave it as set by ControlEnable.
            if (keyStr == "LblResSFCZero"
                || keyStr == "LblResCorruptedSystemNotExist"
                || keyStr == "LblResSrcSystemNotExist"
                || keyStr == "LblResBackupNotExist"
                || keyStr == "LblResSearchFailed")
            {
                btnSearchFile.Enabled = true;
            }
        }

        /// <summary>
        /// Locks the controls and hides the column headers while a fix runs; FixFinished restores
        /// both.
        /// </summary>
        private void FixStart()
        {
            log.Trace("Func FixStart IN.");
            ControlEnable(false);
            fileGridView.ColumnHeadersVisible = false;
            log.Trace("Func FixStart OUT.");
        }

        /// <summary>
        /// Runs on the UI thread after the fix task. Rows that are neither fixed nor delayed count
        /// as not fixed, including unselected rows; for example 10 rows with 6 fixed and 1 delayed
        /// give 3. When some remain, the result file is copied to a temporary file and uploaded in
        /// the background. With delayed fixes the user is offered a reboot.
        /// </summary>
        private void FixFinished(string str, int fixedCount, int delayFixCount)
        {
            log.Trace("Func FixFinished IN.");
            int notFixedCount = fileGridView.Rows.Count - fixedCount - delayFixCount;
            if (notFixedCount > 0)
            {
                string resFileFullName = SettingManager.NotFixedResDir + "\\" +
                                      SettingManager.NotFixedResFileName;
                string tmpResFileFullName = SettingManager.NotFixedResDir + "\\" +
                                      SettingManager.NotFixedResFileNameTmp;
                try
                {
                    bool createFlag;

                    // Create a mutex with global scope.
                    using (var hMutex = new Mutex(true, @"Global\" + SettingManager.NotFixedResFileNameTmpMutex, out createFlag))
                    {
                        var createSuccess = true;
                        if (!createFlag)
                        {
                            // Someone has created mutex. Wait as much as (?) for it to be signalled.
                            createSuccess = hMutex.WaitOne(1000 * 60 * 1);
                        }

                        try
                        {
                            // Exclusive access here between processes or threads until hMutex.ReleaseMutex() is called.
                            if (createSuccess)
                                File.Copy(resFileFullName, tmpResFileFullName, true);
                        }
                        finally
                        {
                            // Since I acquired the mutex before, I release it here.
                            if (createSuccess)
                                hMutex.ReleaseMutex();
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(e, e.Message);
                }
                writeFlagAndUploadNotFixedResAsync();
            }
            if (delayFixCount > 0)
            {
                lblRes.Text = string.Format(Common.LocRM.GetString("LblResFixFinish"), fixedCount, delayFixCount,
                    fileGridView.Rows.Count - fixedCount - delayFixCount);
                lblRes.Tag = new string[] { "LblResFixFinish", fixedCount.ToString(), delayFixCount.ToString(),
                    (fileGridView.Rows.Count - fixedCount - delayFixCount).ToString() };
                ControlEnable(true);
                fileGridView.ColumnHeadersVisible = true;
                lblRes.ForeColor = Color.Red;
                if (MessageBox.Show(this, Common.LocRM.GetString("MessageBoxReboot"), string.Empty, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    // The rights needed for a reboot are requested just before it and returned
                    // afterwards.
                    PInvokePrivilege.GrantPrivileges();
                    PInvokePrivilege.GrantShutDown();
                    PInvokeSystem.Reboot();
                    PInvokePrivilege.RevokeShutDown();
                    PInvokePrivilege.RevokePrivileges();
                }
            }
            else
            {
                lblRes.Text = string.Format(Common.LocRM.GetString("LblResFixComplete"), fixedCount,
                    notFixedCount);
                lblRes.Tag = new string[] { "LblResFixComplete", fixedCount.ToString(),
                    notFixedCount.ToString() };
                ControlEnable(true);
                fileGridView.ColumnHeadersVisible = true;
                lblRes.ForeColor = Color.Red;
            }
            log.Trace("Func FixFinished OUT.");
        }

        /// <summary>
        /// Runs on a background task under its own global mutex, waiting up to 10000 ms if another
        /// holder has it. The flag file is written before uploading, so a pending upload stays
        /// marked if the upload fails; when the mutex is not obtained, only the flag is written.
        /// </summary>
        private void writeFlagAndUploadNotFixedResAsync()
        {
            Action<object> action = (object obj) =>
            {

                bool createSuccess = true;
                bool createFlag;

                // Create a mutex with global scope.
                using (var hMutex = new Mutex(true, @"Global\" + SettingManager.UploadNotFixedResMutex, out createFlag))
                {
                    if (!createFlag)
                    {
                        // Someone has created mutex. Wait as much as (?) for it to be signalled.
                        createSuccess = hMutex.WaitOne(1000 * 10);
                    }
                    if (createSuccess)
                    {
                        log.Info("FIX MAIN take uploading mutex");
                        WriteUploadNotFixedResFlagFile(0);
                        UploadNotFixedResFile();
                        hMutex.ReleaseMutex();
                        log.Info("FIX MAIN release uploading mutex");
                    }
                    else
                        WriteUploadNotFixedResFlagFile(0);

                }
            };
            Task.Factory.StartNew(action, null);
        }

        /// <summary>
        /// Uploads the temporary copy of the result file only while the flag file exists, and
        /// deletes the flag only when the reply is not null and has code 1014; any other reply
        /// keeps the flag.
        /// </summary>
        private void UploadNotFixedResFile()
        {
            string uploadNotFixedResFlagFileFullName = SettingManager.FixedDetailsDir + "\\" +
                                         SettingManager.UploadNotFixedResFlagFile;
            if (File.Exists(uploadNotFixedResFlagFileFullName))
            {
                string url = NetUtil.ComposeUrl(NetUtil.UPLOAD_NOT_FIXED_RES);
                string resFileFullName = SettingManager.NotFixedResDir + "\\" +
                                        SettingManager.NotFixedResFileNameTmp;
                FixMessage fixMessage = NetUtil.PostUploadFile(url, resFileFullName, SettingManager.FixMain);
                if (fixMessage != null && fixMessage.Code == 1014)
                {
                    WriteUploadNotFixedResFlagFile(1);
                    log.Info("FIX MAIN upload not-fixed-res successfully");
                }
            }
        }

        /// <summary>
        /// Writes or removes the upload flag file under a global mutex, waiting up to 60000 ms and
        /// returning without touching the file on timeout. A flag of 0 creates or truncates the
        /// file with one byte, 1 deletes it, and any other value does nothing.
        /// </summary>
        private void WriteUploadNotFixedResFlagFile(int flag = 0)
        {
            string uploadNotFixedResFlagFileFullName = SettingManager.FixedDetailsDir + "\\" +
                SettingManager.UploadNotFixedResFlagFile;
            bool createSuccess = true;
            bool createFlag;
            // Create a mutex with global scope.
            using (var hMutex = new Mutex(true, @"Global\" + SettingManager.UploadNotFixedResFlagFileMutex, out createFlag))
            {
                if (!createFlag)
                {
                    // Someone has created mutex. Wait as much as (?) for it to be signalled.
                    createSuccess = hMutex.WaitOne(1000 * 60 * 1);
                }
                if (!createSuccess)
                    return;
                try
                {
                    if (flag == 0)
                    {
                        using (FileStream Sourcestream = File.Open(uploadNotFixedResFlagFileFullName,
                            FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            Sourcestream.WriteByte(11);
                        }
                        log.Info("Write UploadNotFixedResFlagFile successfully");
                    }
                    else if (flag == 1)
                    {
                        File.Delete(uploadNotFixedResFlagFileFullName);
                    }
                }
                catch (Exception e)
                {
                    log.Error(e, e.Message);
                }
                finally
                {
                    // Since I acquired the mutex before, I release it here.
                    if (createSuccess)
                        hMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// These four controls are enabled and disabled together; a search or fix turns them off
        /// and FillDataGridView or FixFinished turns them on again.
        /// </summary>
        private void ControlEnable(bool bEnabled)
        {
            rdoBtnSelected.Enabled = bEnabled;
            rdoBtnAll.Enabled = bEnabled;
            btnFix.Enabled = bEnabled;
            btnSearchFile.Enabled = bEnabled;
        }

        /// <summary>
        /// Centres the index and status columns.
        /// </summary>
        private void ControlSetting()
        {
            fileGridView.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            fileGridView.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Checks the paths and writes the normalized values back into SettingManager before
        /// starting the search thread. Each failed check shows a red message that also enables the
        /// search button again.
        /// </summary>
        private void btnSearchFile_Click(object sender, EventArgs e)
        {
            log.Trace("Func btnSearchFile_Click IN.");
            if (!File.Exists(SettingManager.SFCDetailsFile))
            {
                SetLblResStatus(Color.Red, "SearchLblResFNWarn");
                return;
            }
            // A trailing backslash is removed, so "D:\Windows\" becomes "D:\Windows";
            // CompareAndCopyTo splits bad paths at BadSysDir and appends the remainder, which must
            // begin with '\'.
            if (SettingManager.BadSysDir.Last() == '\\')
            {
                SettingManager.BadSysDir = SettingManager.BadSysDir.Substring(0, SettingManager.BadSysDir.Length - 1);
            }
            // The damaged system directory must exist and its path must contain "windows" in any
            // case.
            if (!Directory.Exists(SettingManager.BadSysDir) || !SettingManager.BadSysDir.ToLower().Contains("windows"))
            {
                SetLblResStatus(Color.Red, "LblResCorruptedSystemNotExist");
                return;
            }
            SettingManager.SrcSysDir = SettingManager.SrcSysDir.TrimStart().TrimEnd();
            if (string.IsNullOrWhiteSpace(SettingManager.SrcSysDir) ||
                SettingManager.SrcSysDir == ";")
            {
                SetLblResStatus(Color.Red, "LblResSrcSystemNotExist");
                return;
            }
            string[] srcSysDirs = null;
            if (SettingManager.SrcSysDir.Contains(";"))
                srcSysDirs = SettingManager.SrcSysDir.Split(new Char[] { ';' });
            else
                srcSysDirs = new string[] { SettingManager.SrcSysDir };
            string existingSrcSysDirs = string.Empty;
            // Each source root is trimmed, loses a trailing backslash and is kept only if it
            // exists; for example " C:\Windows\ ;X:\none" becomes "C:\Windows" when X:\none is
            // missing.
            for (int i = 0; i < srcSysDirs.Length; i++)
            {
                srcSysDirs[i] = srcSysDirs[i].TrimStart().TrimEnd();
                if (string.IsNullOrEmpty(srcSysDirs[i]))
                    continue;
                if (srcSysDirs[i].Last() == '\\')
                    srcSysDirs[i] = srcSysDirs[i].Substring(0, srcSysDirs[i].Length - 1);
                if (!Directory.Exists(srcSysDirs[i]))
                    continue;
                if (!string.IsNullOrEmpty(existingSrcSysDirs))
                    existingSrcSysDirs += ";";
                existingSrcSysDirs += srcSysDirs[i];
            }
            if (!string.IsNullOrEmpty(existingSrcSysDirs))
                SettingManager.SrcSysDir = existingSrcSysDirs;
            else
            {
                SetLblResStatus(Color.Red, "LblResSrcSystemNotExist");
                return;
            }
            if (SettingManager.AutoBackup)
            {
                if (SettingManager.CpyToDir.Last() == '\\')
                    SettingManager.CpyToDir = SettingManager.CpyToDir.Substring(0, SettingManager.CpyToDir.Length - 1);
                if (!Directory.Exists(SettingManager.CpyToDir))
                {
                    SetLblResStatus(Color.Red, "LblResBackupNotExist");
                    return;
                }
            }
            ControlEnable(false);
            Thread th = new Thread(ProcessALLSteps);
            // A background thread does not keep the process alive when the form closes.
            th.IsBackground = true;
            th.Name = "processAllSteps";
            th.Start();
            log.Trace("Func btnSearchFile_Click OUT.");
        }

        /// <summary>
        /// Runs all selected rows on a background task after FixStart has locked the UI. The result
        /// file is rotated first so this run starts a fresh one, and the process rights are granted
        /// once for the whole loop. Rows with no source are recorded as not fixed, and rows already
        /// fixed or delayed are counted without copying again, so a repeated run still gives
        /// correct totals.
        /// </summary>
        private void btnFix_Click(object sender, EventArgs e)
        {
            log.Trace("Func btnFix_Click IN.");
            FixStart();
            Action<object> action = (object obj) =>
            {
                int fixedCount = 0;
                int delayFixCount = 0;
                RenameNotFixedResFile();
                PInvokePrivilege.GrantPrivileges();
                PInvokePrivilege.GrantTakeOwnerShip();
                for (int i = 0; i < fileGridView.RowCount; i++)
                {
                    if (rdoBtnAll.Checked || (rdoBtnSelected.Checked && (Boolean)fileGridView.Rows[i].Cells[5].Value))
                    {
                        if (string.IsNullOrWhiteSpace(fileGridView.Rows[i].Cells[4].Value.ToString()))
                        {
                            OSInfoUtil.AddFileInfo2NotFixedRes(fileGridView.Rows[i].Cells[3].Value.ToString(),
                                (List<string>)fileGridView.Rows[i].Cells[3].Tag);
                            continue;
                        }
                        if ((int)fileGridView.Rows[i].Cells[2].Tag == 2) //already fixed,skip
                            fixedCount++;
                        else if ((int)fileGridView.Rows[i].Cells[2].Tag == 1) //already delay fixed,skip
                            delayFixCount++;
                        else
                            FileFixOperation(i, ref fixedCount, ref delayFixCount);
                    }
                }
                PInvokePrivilege.RevokeTakeOwnerShip();
                PInvokePrivilege.RevokePrivileges();
                FixFinishedDelegate fixFinishedDelegate = new FixFinishedDelegate(FixFinished);
                // FixFinished runs on the UI thread with the totals collected above.
                Invoke(fixFinishedDelegate, new object[] { String.Empty, fixedCount, delayFixCount });
            };
            Task.Factory.StartNew(action, null);
            log.Trace("Func btnFix_Click OUT.");
        }

        /// <summary>
        /// Index -1 is the header row and is ignored. Column 5 flips the check box here because
        /// rows are read-only. Column 0 fixes one row on the UI thread, but only while btnFix is
        /// enabled, so never during a search or full fix.
        /// </summary>
        private void fileGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            log.Trace("Func fileGridView_CellClick IN.");
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == 5)
            {
                fileGridView.Rows[e.RowIndex].Cells[5].Value = !(Boolean)fileGridView.Rows[e.RowIndex].Cells[5].Value;
            }
            else if (e.ColumnIndex == 0)
            {
                if (!btnFix.Enabled)
                    return;
                // Compares against the localized "not fixed" text; ControlResChange keeps this
                // text in the current language, so the check still holds after a switch.
                if (fileGridView.Rows[e.RowIndex].Cells[2].Value.ToString() != Common.LocRM.GetString("CellNotFixedStr"))
                    return;
                string resFileFullName = SettingManager.NotFixedResDir + "\\" +
                                      SettingManager.NotFixedResFileName;
                // Without a current result file, rotation starts a new one with the OS information
                // before any failure is added to it.
                if (!File.Exists(resFileFullName))
                {
                    RenameNotFixedResFile();
                }
                // Both counters start at 0, so whichever one FileFixOperation raises tells which
                // path worked.
                int fixedCount = 0;
                int delayFixCount = 0;
                if (!string.IsNullOrWhiteSpace(fileGridView.Rows[e.RowIndex].Cells[4].Value.ToString()))
                {
                    PInvokePrivilege.GrantPrivileges();
                    PInvokePrivilege.GrantTakeOwnerShip();
                    FileFixOperation(e.RowIndex, ref fixedCount, ref delayFixCount);
                    PInvokePrivilege.RevokeTakeOwnerShip();
                    PInvokePrivilege.RevokePrivileges();
                    lblRes.ForeColor = SystemColors.WindowText;
                    if (fixedCount > 0)
                    {
                        lblRes.Text = string.Format(Common.LocRM.GetString("FixedthStr"), e.RowIndex + 1);
                        lblRes.Tag = new string[] { "FixedthStr", (e.RowIndex + 1).ToString() };
                    }
                    else if (delayFixCount > 0)
                    {
                        lblRes.Text = string.Format(Common.LocRM.GetString("DelayFixedthStr"), e.RowIndex + 1);
                        lblRes.Tag = new string[] { "DelayFixedthStr", (e.RowIndex + 1).ToString() };
                    }
                    else
                        OSInfoUtil.AddFileInfo2NotFixedRes(fileGridView.Rows[e.RowIndex].Cells[3].Value.ToString(),
                            (List<string>)fileGridView.Rows[e.RowIndex].Cells[3].Tag);
                }
                else
                {
                    OSInfoUtil.AddFileInfo2NotFixedRes(fileGridView.Rows[e.RowIndex].Cells[3].Value.ToString(),
                        (List<string>)fileGridView.Rows[e.RowIndex].Cells[3].Tag);
                }
            }
            log.Trace("Func fileGridView_CellClick OUT.");
        }

        /// <summary>
        /// The settings dialog is modal and may change the SettingManager values that the next
        /// search reads.
        /// </summary>
        private void settingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log.Trace("Func settingToolStripMenuItem_Click IN.");
            SettingForm setForm = new SettingForm();
            setForm.ShowDialog(this);
            log.Trace("Func settingToolStripMenuItem_Click OUT.");
        }

        /// <summary>
        /// Writes one block per grid row into FixedDetailsFile, replacing any earlier report, and
        /// then opens it in Notepad. With no rows it only shows a message.
        /// </summary>
        private void detailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log.Trace("Func detailToolStripMenuItem_Click IN.");
            try
            {
                if (fileGridView.Rows.Count <= 0)
                {
                    SetLblResStatus(Color.Blue, "LblResFixedDetailsNotExist");
                    return;
                }
                SetLblResStatus(SystemColors.WindowText, "LblResFixedDetailsCreateFile");
                if (!Directory.Exists(SettingManager.FixedDetailsDir))
                    Directory.CreateDirectory(SettingManager.FixedDetailsDir);
                string fixedDetailsFile = SettingManager.FixedDetailsDir + "\\"
                      + SettingManager.FixedDetailsFileName;
                using (FileStream Sourcestream = File.Open(fixedDetailsFile,
                    FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    for (int i = 0; i < fileGridView.Rows.Count; i++)
                    {
                        string addStr = composeAddStr(fileGridView.Rows[i].Cells[3].Value.ToString(),
                            fileGridView.Rows[i].Cells[4].Value.ToString(),
                            fileGridView.Rows[i].Cells[2].Value.ToString(),
                            (List<string>)fileGridView.Rows[i].Cells[3].Tag);
                        // UTF8Encoding.GetBytes never emits a byte order mark, so the report is
                        // written without one even though true is passed.
                        UTF8Encoding utf8Enc = new UTF8Encoding(true);
                        byte[] byteArrayFilename = utf8Enc.GetBytes(addStr);
                        Sourcestream.Write(byteArrayFilename, 0, byteArrayFilename.Length);
                        Sourcestream.Flush();
                    }
                }
                SetLblResStatus(SystemColors.WindowText, "LblResFixedDetailsCreateFinished");
                Process proc = new Process();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.WindowStyle = ProcessWindowStyle.Normal;
                psi.FileName = "notepad.exe";
                psi.Arguments = "\"" + fixedDetailsFile + "\"";
                proc.StartInfo = psi;
                proc.Start();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
            log.Trace("Func detailToolStripMenuItem_Click OUT.");
        }

        /// <summary>
        /// Builds one report block: the corrupted path, the source path (empty when none was
        /// found), one FoundHash/ExpectedHash pair for each stored "found||expected" entry, and the
        /// status text as shown in the grid.
        /// </summary>
        private string composeAddStr(string corruptedFullPath, string srcFullPath, string fixedStatus, List<string> hashList)
        {
            StringBuilder strBd = new StringBuilder();
            strBd.Append("CorruptedFile:");
            strBd.Append(corruptedFullPath);
            strBd.Append(Environment.NewLine);
            strBd.Append("SourceFile:");
            strBd.Append(srcFullPath);
            strBd.Append(Environment.NewLine);
            foreach (string str in hashList)
            {
                string []arr = str.Split(new string[] { "||" }, 2, StringSplitOptions.None);
                strBd.Append("FoundHash:");
                strBd.Append(arr[0]);
                strBd.Append(Environment.NewLine);
                strBd.Append("ExpectedHash:");
                strBd.Append(arr[1]);
                strBd.Append(Environment.NewLine);
            }
            strBd.Append("Fix Status:");
            strBd.Append(fixedStatus);
            strBd.Append(Environment.NewLine);
            return strBd.ToString();
        }

        /// <summary>
        /// Opens the log file under the common application data folder in Notepad; if it cannot be
        /// started, the error is only logged.
        /// </summary>
        private void logToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log.Trace("Func logToolStripMenuItem_Click IN.");
            try
            {
                Process proc = new Process();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.WindowStyle = ProcessWindowStyle.Normal;
                psi.FileName = "notepad.exe";
                psi.Arguments = "\"" + System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + "FixSFCDetails\\" + "Logs\\" + "FixSFCDetails.log" + "\"";
                proc.StartInfo = psi;
                proc.Start();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
            log.Trace("Func logToolStripMenuItem_Click OUT.");
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
            log.Info("Application Exited (user click exit menu).");
        }

        private void donationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log.Trace("Func donationToolStripMenuItem_Click IN.");
            DonationForm donationForm = new DonationForm();
            donationForm.ShowDialog(this);
            log.Trace("Func donationToolStripMenuItem_Click OUT.");
        }

        /// <summary>
        /// The previous Lang is kept in PreLang so ControlResChange can recognize texts written in
        /// that language before replacing them.
        /// </summary>
        private void chineseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log.Trace("Func chineseToolStripMenuItem_Click IN.");
            CommonUtil.PreLang = Properties.Settings.Default.Lang;
            Properties.Settings.Default.Lang = 1;
            Properties.Settings.Default.Save();
            CommonUtil.SetLang(1);
            ApplyUIRes();
            ControlResChange();
            log.Trace("Func chineseToolStripMenuItem_Click OUT.");
        }

        /// <summary>
        /// Same steps as the Chinese item, with Lang 2.
        /// </summary>
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log.Trace("Func englishToolStripMenuItem_Click IN.");
            CommonUtil.PreLang = Properties.Settings.Default.Lang;
            Properties.Settings.Default.Lang = 2;
            Properties.Settings.Default.Save();
            CommonUtil.SetLang(2);
            ApplyUIRes();
            ControlResChange();
            log.Trace("Func englishToolStripMenuItem_Click OUT.");
        }

        /// <summary>
        /// Applies captions from this form's resources for the current UI culture through
        /// reflection. A key such as "btnFix.Text" names a field and a property whose name contains
        /// "text", and "$this.Text" sets the window title. With tryParents false, only resources of
        /// exactly that culture are used, and no set means nothing changes.
        /// </summary>
        private void ApplyUIRes()
        {
            ResourceSet resourceSet = locRM.GetResourceSet(
                System.Threading.Thread.CurrentThread.CurrentUICulture, true, false);
            if (resourceSet == null) return;
            foreach (DictionaryEntry kvp in resourceSet)
            {
                try
                {
                    string[] keyParts = kvp.Key.ToString().Split('.');

                    // Keys without a '.' are not control properties and are skipped.
                    if (keyParts.Length <= 1)
                    {
                        continue;
                    }

                    if (keyParts[1].ToLower().Contains("text"))
                    {
                        if (keyParts[0] != "$this")
                        {
                            // A key naming no field leaves member null, and the exception is
                            // caught and logged for that entry only.
                            var member = this.GetType().GetField(keyParts[0],
                                BindingFlags.Instance |
                                BindingFlags.Public |
                                BindingFlags.NonPublic);
                            var value = member.GetValue(this);
                            member.FieldType.InvokeMember(keyParts[1],
                                BindingFlags.SetProperty, null, value, new object[] { kvp.Value });
                        }
                        else if (keyParts[0] == "$this")
                        {
                            this.Text = kvp.Value.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(e, e.Message);
                }
            }
        }

        /// <summary>
        /// Translates the texts already on screen from the previous language to the current one.
        /// The label is rebuilt from its Tag (a key plus up to three arguments, such as
        /// {"FillGridLblResText","5","3","2"}). Grid cells are matched against the previous
        /// language's strings and replaced by the current ones.
        /// </summary>
        private void ControlResChange()
        {
            ResourceSet resourceSet = Common.LocRM.GetResourceSet(
                new System.Globalization.CultureInfo(CommonUtil.GetLangStr(CommonUtil.PreLang)), true, false);
            if (resourceSet == null) return;
            // A label that never had a Tag set keeps its text.
            string[] strArr = (string[])lblRes.Tag;
            if (strArr == null) return;
            if (strArr.Length == 1)
                lblRes.Text = Common.LocRM.GetString(strArr[0]);
            else if (strArr.Length == 2)
                lblRes.Text = string.Format(Common.LocRM.GetString(strArr[0]), strArr[1]);
            else if (strArr.Length == 3)
                lblRes.Text = string.Format(Common.LocRM.GetString(strArr[0]), strArr[1], strArr[2]);
            else if (strArr.Length == 4)
                lblRes.Text = string.Format(Common.LocRM.GetString(strArr[0]), strArr[1], strArr[2], strArr[3]);
            else
                lblRes.Text = string.Empty;
            for (int i = 0; i < fileGridView.Rows.Count; i++)
            {
                // Cells whose text does not match the previous language, for example after two
                // quick switches, are left as they are.
                if (resourceSet.GetString("CellFixStr") == fileGridView.Rows[i].Cells[0].Value.ToString())
                {
                    fileGridView.Rows[i].Cells[0].Value = Common.LocRM.GetString("CellFixStr");
                }
                if (fileGridView.Rows[i].Cells[2].Value.ToString() == resourceSet.GetString("CellFixedStr"))
                {
                    fileGridView.Rows[i].Cells[2].Value = Common.LocRM.GetString("CellFixedStr");
                }
                else if (fileGridView.Rows[i].Cells[2].Value.ToString() == resourceSet.GetString("CellNotFixedStr"))
                {
                    fileGridView.Rows[i].Cells[2].Value = Common.LocRM.GetString("CellNotFixedStr");
                }
                else if (fileGridView.Rows[i].Cells[2].Value.ToString() == resourceSet.GetString("CellDelayFixStr"))
                {
                    fileGridView.Rows[i].Cells[2].Value = Common.LocRM.GetString("CellDelayFixStr");
                }
            }
        }

        /// <summary>
        /// Opens the update dialog modally.
        /// </summary>
        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateForm updateForm = new UpdateForm();
            updateForm.ShowDialog(this);
        }

        /// <summary>
        /// Opens the about dialog modally.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog(this);
        }

        /// <summary>
        /// Designer container, disposed along with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The grid column order fixes the indices the rest of the form uses: 0
        /// action button, 1 index, 2 status, 3 corrupted path, 4 source path, 5 selection. Every
        /// row is read-only through RowTemplate. Captions, sizes and positions come from the form
        /// resources for the culture in effect when it runs.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnSearchFile = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.switchLanguageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.donationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFix = new System.Windows.Forms.Button();
            this.rdoBtnAll = new System.Windows.Forms.RadioButton();
            this.rdoBtnSelected = new System.Windows.Forms.RadioButton();
            this.lblRes = new System.Windows.Forms.Label();
            this.fileGridView = new System.Windows.Forms.DataGridView();
            this.Action = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BadSysFullPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SrcSysFullPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Select = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSearchFile
            // 
            resources.ApplyResources(this.btnSearchFile, "btnSearchFile");
            this.btnSearchFile.Name = "btnSearchFile";
            this.btnSearchFile.UseVisualStyleBackColor = true;
            this.btnSearchFile.Click += new System.EventHandler(this.btnSearchFile_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingToolStripMenuItem,
            this.switchLanguageToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.donationToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.ShowItemToolTips = true;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.detailToolStripMenuItem,
            this.toolStripSeparator3,
            this.logToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // detailToolStripMenuItem
            // 
            this.detailToolStripMenuItem.Name = "detailToolStripMenuItem";
            resources.ApplyResources(this.detailToolStripMenuItem, "detailToolStripMenuItem");
            this.detailToolStripMenuItem.Click += new System.EventHandler(this.detailToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // logToolStripMenuItem
            // 
            this.logToolStripMenuItem.Name = "logToolStripMenuItem";
            resources.ApplyResources(this.logToolStripMenuItem, "logToolStripMenuItem");
            this.logToolStripMenuItem.Click += new System.EventHandler(this.logToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // settingToolStripMenuItem
            // 
            this.settingToolStripMenuItem.Name = "settingToolStripMenuItem";
            resources.ApplyResources(this.settingToolStripMenuItem, "settingToolStripMenuItem");
            this.settingToolStripMenuItem.Click += new System.EventHandler(this.settingToolStripMenuItem_Click);
            // 
            // switchLanguageToolStripMenuItem
            // 
            this.switchLanguageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chineseToolStripMenuItem,
            this.englishToolStripMenuItem});
            this.switchLanguageToolStripMenuItem.Name = "switchLanguageToolStripMenuItem";
            resources.ApplyResources(this.switchLanguageToolStripMenuItem, "switchLanguageToolStripMenuItem");
            // 
            // chineseToolStripMenuItem
            // 
            this.chineseToolStripMenuItem.Name = "chineseToolStripMenuItem";
            resources.ApplyResources(this.chineseToolStripMenuItem, "chineseToolStripMenuItem");
            this.chineseToolStripMenuItem.Click += new System.EventHandler(this.chineseToolStripMenuItem_Click);
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.manualToolStripMenuItem,
            this.toolStripSeparator2,
            this.checkForUpdatesToolStripMenuItem,
            this.toolStripSeparator4,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // manualToolStripMenuItem
            // 
            this.manualToolStripMenuItem.Name = "manualToolStripMenuItem";
            resources.ApplyResources(this.manualToolStripMenuItem, "manualToolStripMenuItem");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            resources.ApplyResources(this.checkForUpdatesToolStripMenuItem, "checkForUpdatesToolStripMenuItem");
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // donationToolStripMenuItem
            // 
            this.donationToolStripMenuItem.ForeColor = System.Drawing.Color.Blue;
            this.donationToolStripMenuItem.Name = "donationToolStripMenuItem";
            resources.ApplyResources(this.donationToolStripMenuItem, "donationToolStripMenuItem");
            this.donationToolStripMenuItem.Click += new System.EventHandler(this.donationToolStripMenuItem_Click);
            // 
            // btnFix
            // 
            resources.ApplyResources(this.btnFix, "btnFix");
            this.btnFix.Name = "btnFix";
            this.btnFix.UseVisualStyleBackColor = true;
            this.btnFix.Click += new System.EventHandler(this.btnFix_Click);
            // 
            // rdoBtnAll
            // 
            resources.ApplyResources(this.rdoBtnAll, "rdoBtnAll");
            this.rdoBtnAll.Checked = true;
            this.rdoBtnAll.Name = "rdoBtnAll";
            this.rdoBtnAll.TabStop = true;
            this.rdoBtnAll.UseVisualStyleBackColor = true;
            // 
            // rdoBtnSelected
            // 
            resources.ApplyResources(this.rdoBtnSelected, "rdoBtnSelected");
            this.rdoBtnSelected.Name = "rdoBtnSelected";
            this.rdoBtnSelected.UseVisualStyleBackColor = true;
            // 
            // lblRes
            // 
            resources.ApplyResources(this.lblRes, "lblRes");
            this.lblRes.Name = "lblRes";
            // 
            // fileGridView
            // 
            this.fileGridView.AllowUserToAddRows = false;
            this.fileGridView.AllowUserToDeleteRows = false;
            this.fileGridView.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.fileGridView, "fileGridView");
            this.fileGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.fileGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.fileGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.fileGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Action,
            this.Index,
            this.Status,
            this.BadSysFullPath,
            this.SrcSysFullPath,
            this.Select});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.fileGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.fileGridView.Name = "fileGridView";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.fileGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.fileGridView.RowTemplate.Height = 30;
            this.fileGridView.RowTemplate.ReadOnly = true;
            this.fileGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.fileGridView_CellClick);
            // 
            // Action
            // 
            this.Action.DividerWidth = 1;
            this.Action.FillWeight = 10F;
            resources.ApplyResources(this.Action, "Action");
            this.Action.Name = "Action";
            // 
            // Index
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Index.DefaultCellStyle = dataGridViewCellStyle4;
            this.Index.DividerWidth = 1;
            this.Index.FillWeight = 7F;
            resources.ApplyResources(this.Index, "Index");
            this.Index.Name = "Index";
            this.Index.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // Status
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Status.DefaultCellStyle = dataGridViewCellStyle5;
            this.Status.DividerWidth = 1;
            this.Status.FillWeight = 8F;
            resources.ApplyResources(this.Status, "Status");
            this.Status.Name = "Status";
            this.Status.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // BadSysFullPath
            // 
            this.BadSysFullPath.DividerWidth = 1;
            this.BadSysFullPath.FillWeight = 33.5F;
            resources.ApplyResources(this.BadSysFullPath, "BadSysFullPath");
            this.BadSysFullPath.Name = "BadSysFullPath";
            // 
            // SrcSysFullPath
            // 
            this.SrcSysFullPath.DividerWidth = 1;
            this.SrcSysFullPath.FillWeight = 33.5F;
            resources.ApplyResources(this.SrcSysFullPath, "SrcSysFullPath");
            this.SrcSysFullPath.Name = "SrcSysFullPath";
            // 
            // Select
            // 
            this.Select.DividerWidth = 1;
            this.Select.FillWeight = 8F;
            resources.ApplyResources(this.Select, "Select");
            this.Select.Name = "Select";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblRes);
            this.Controls.Add(this.rdoBtnSelected);
            this.Controls.Add(this.rdoBtnAll);
            this.Controls.Add(this.fileGridView);
            this.Controls.Add(this.btnFix);
            this.Controls.Add(this.btnSearchFile);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnSearchFile;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.Button btnFix;
        private System.Windows.Forms.RadioButton rdoBtnAll;
        private System.Windows.Forms.RadioButton rdoBtnSelected;
        private System.Windows.Forms.ToolStripMenuItem settingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.Label lblRes;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem donationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem switchLanguageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chineseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        /// <summary>
        /// Holds the search results between search and fix; the fix task, the report, language
        /// switching and single-row clicks all read its rows by column index.
        /// </summary>
        private System.Windows.Forms.DataGridView fileGridView;
        /// <summary>
        /// Button column whose click fixes a single row through fileGridView_CellClick.
        /// </summary>
        private System.Windows.Forms.DataGridViewButtonColumn Action;
        private System.Windows.Forms.DataGridViewTextBoxColumn Index;
        private System.Windows.Forms.DataGridViewTextBoxColumn Status;
        private System.Windows.Forms.DataGridViewTextBoxColumn BadSysFullPath;
        private System.Windows.Forms.DataGridViewTextBoxColumn SrcSysFullPath;
        /// <summary>
        /// Check box column read by the fix task when the selected-rows option is chosen.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn Select;
        private System.Windows.Forms.ToolStripMenuItem logToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem manualToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detailToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    }
}
