using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using FixSFCDetailsBase.Manager;
using NLog;

namespace FixSFCDetailsBase.Utils
{
    public static class CommonUtil
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The language chosen before the last switch (-1: never chosen, 1: Chinese, 2: English).
        /// </summary>
        public static int PreLang = -1;

        /// <summary>
        /// 1 sets Chinese, 2 English, as the UI culture of this thread and of new threads. Any
        /// other value keeps the current culture.
        /// </summary>
        public static void SetLang(int lang)
        {
            string langStr = GetLangStr(lang);
            if (string.IsNullOrEmpty(langStr))
                return;
            CultureInfo culture = new CultureInfo(langStr);
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        public static string GetLangStr(int lang)
        {
            if (lang == 1)
                return "zh-CN";
            if (lang == 2)
                return "en-US";
            return string.Empty;
        }

        public static void CreateDirs()
        {
            log.Trace("Func CreateDirs IN.");
            try
            {
                Directory.CreateDirectory(SettingManager.FixedDetailsDir);
                Directory.CreateDirectory(SettingManager.NotFixedResDir);
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func CreateDirs OUT.");
        }

        /// <summary>
        /// The file version of the helper service's executable in the program's folder, or
        /// string.Empty when it is not there.
        /// </summary>
        public static string FixSvcVersion()
        {
            if (!File.Exists(SettingManager.FixSvcFile))
                return string.Empty;
            return FileVersionInfo.GetVersionInfo(SettingManager.FixSvcFile).FileVersion ?? string.Empty;
        }

        /// <summary>
        /// "C:\a\b.dll" becomes "\\?\C:\a\b.dll"; other paths are returned unchanged.
        /// </summary>
        public static string ToLongPath(string path)
        {
            if (path != null && path.Length > 2 && char.IsLetter(path[0]) && path[1] == ':' && path[2] == '\\')
                return @"\\?\" + path;
            return path;
        }

        /// <summary>
        /// True when the Base64 of the file's SHA-256 equals hash.
        /// </summary>
        public static bool CompareBase64Sha256(string file, string hash)
        {
            try
            {
                using (SHA256 sha256 = SHA256.Create())
                using (FileStream stream = File.OpenRead(file))
                {
                    return Convert.ToBase64String(sha256.ComputeHash(stream)) == hash;
                }
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
                return false;
            }
        }
    }
}
