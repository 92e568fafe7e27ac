using System;
using System.IO;
using System.Reflection;
using FixSFCDetailsBase.Models.Api.UrlsBase;

namespace FixSFCDetailsBase.Manager
{
    /// <summary>
    /// Settings shared by the windows and the background tasks. MainForm fills the user's choices
    /// from the saved settings at start, and SettingForm changes them.
    /// </summary>
    public static class SettingManager
    {
        public static string SFCDetailsFile = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\sfcdetails.txt";
        // btnSearchFile calls Last() on it, so it must never be empty.
        public static string BadSysDir = string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.Windows))
            ? @"C:\Windows" : Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        public static string SrcSysDir = string.Empty;
        public static bool AutoBackup = false;

        public static string FixedDetailsDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\FixSFCDetails";
        public static string FixedDetailsFileName = "FixedDetails.txt";
        // With AutoBackup on, btnSearchFile calls Last() on it, so it must never be empty.
        public static string CpyToDir = FixedDetailsDir + "\\Backup";
        public static string NotFixedResDir = FixedDetailsDir + "\\NotFixedRes";
        // RenameNotFixedResFile rotates it to "NotFixedRes.N.txt" by splitting on '.'.
        public static string NotFixedResFileName = "NotFixedRes.txt";
        public static string NotFixedResFileNameTmp = "NotFixedResTmp";
        public static int NotFixedResFileCount = 5;
        public static string NotFixedResFileNameTmpMutex = "FixSFCDetailsNotFixedResTmpMutex";
        public static string UploadNotFixedResMutex = "FixSFCDetailsUploadNotFixedResMutex";
        public static string UploadNotFixedResFlagFileMutex = "FixSFCDetailsUploadNotFixedResFlagFileMutex";
        public static string UploadNotFixedResFlagFile = "UploadNotFixedRes.flag";
        public static string FixMain = "FixMain";
        // The helper service's name, and its executable in the program's folder.
        public static string FixSvcName = "FixSFCDetailsSvc";
        public static string FixSvcFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), FixSvcName + ".exe");

        public static string UrlsXmlName = "urls.xml";
        public static UrlsXmlBase UrlsData = null;
        public static string ServerIP = string.Empty;
        public static string FixedURI = string.Empty;
        public static string ServerVersion = "1";
        public static bool ForcedUpdated = false;
    }
}
