/*
 * Builds blocks of text for the not-fixed report and appends each to
 * NotFixedResDir\NotFixedResFileName. Every call adds to the end of the file and never overwrites
 * it. I/O exceptions are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using FixSFCDetailsBase.Manager;
using FixSFCDetailsBase.OsInfo;

namespace FixSFCDetailsBase.Utils
{
    /// <summary>
    /// Writes the not-fixed report, NotFixedResDir\NotFixedResFileName.
    /// </summary>
    public static class OSInfoUtil
    {
        /// <summary>
        /// Appends the OS facts that MainForm.LocalSystemInfo logs.
        /// </summary>
        public static void AddOSInfo2NotFixedRes()
        {
            StringBuilder strBd = new StringBuilder();
            // These appends form one line such as "Operation System: <product> <edition>
            // 10.0.19045 <service pack>".
            strBd.Append("Operation System: " + OSVersion.GetOperatingSystem() + " " + OSVersion.EditionID);
            strBd.Append(" " + OSVersion.MajorVersion + "." + OSVersion.MinorVersion + "." + OSVersion.BuildNumber);
            strBd.Append(" " + OSVersion.ServicePack);
            strBd.Append(Environment.NewLine);
            strBd.Append("DisplayVersion: " + OSVersion.DisplayVersion + Environment.NewLine);
            strBd.Append("64-Bit OS: " + OSVersion.Is64BitOperatingSystem + Environment.NewLine);
            strBd.Append("Local Culture: " + CultureInfo.CurrentCulture.DisplayName + Environment.NewLine);
            AppendNotFixedRes(strBd.ToString());
        }

        /// <summary>
        /// Appends the corrupted path and, for each "found||expected" entry, its two hashes.
        /// </summary>
        public static void AddFileInfo2NotFixedRes(string corruptedFullPath, List<string> hashList)
        {
            StringBuilder strBd = new StringBuilder();
            strBd.Append("CorruptedFile:");
            strBd.Append(corruptedFullPath);
            strBd.Append(Environment.NewLine);
            foreach (string str in hashList)
            {
                // A count of 2 splits only at the first "||": "A||B||C" gives "A" and "B||C". An
                // entry with no "||" has no arr[1], so every entry must contain one.
                string[] arr = str.Split(new string[] { "||" }, 2, StringSplitOptions.None);
                strBd.Append("FoundHash:");
                strBd.Append(arr[0]);
                strBd.Append(Environment.NewLine);
                strBd.Append("ExpectedHash:");
                strBd.Append(arr[1]);
                strBd.Append(Environment.NewLine);
            }
            AppendNotFixedRes(strBd.ToString());
        }

        private static void AppendNotFixedRes(string str)
        {
            // Creates the folder when it is missing, so the first append doesn't fail.
            Directory.CreateDirectory(SettingManager.NotFixedResDir);
            // AppendAllText creates the file when it is missing, writing UTF-8 with no byte-order
            // mark.
            File.AppendAllText(SettingManager.NotFixedResDir + "\\" + SettingManager.NotFixedResFileName, str);
        }
    }
}
