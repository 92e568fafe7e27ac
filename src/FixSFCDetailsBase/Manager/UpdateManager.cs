/*
 * Keeps urls.xml current and runs the forced application update. UpdateUrl layers three sources in
 * turn: the defaults in SettingManager, a local or shipped urls.xml, and then the server's copy.
 * It rewrites the local file and publishes ServerIP and FixedPath to SettingManager, since
 * NetUtil.ComposeUrl builds URLs from them. UpdateApp reads SettingManager.UrlsData.UpdateXmlUrl,
 * so UrlsData has to be filled first. Both methods catch and log every exception instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using FixSFCDetailsBase.Models.Api.UrlsBase;
using FixSFCDetailsBase.Utils;
using NLog;

namespace FixSFCDetailsBase.Manager
{
    public static class UpdateManager
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Refreshes the URL data. It starts from data (a new one from SettingManager when null),
        /// reads dir\xmlName, or the urls.xml shipped beside the program when that is missing, and
        /// when the data names a server, takes the server's copy in its place. The result is
        /// written to dir\xmlName.
        /// </summary>
        public static void UpdateUrl(string dir, string xmlName, ref UrlsXmlBase data)
        {
            log.Trace("Func UpdateUrl IN.");
            // Because data is passed by ref, a caller may pass null and gets the new object back.
            if (data == null)
            {
                data = new UrlsXmlBase
                {
                    Ver = SettingManager.ServerVersion,
                    ServerIP = SettingManager.ServerIP,
                    FixedDetailsDir = SettingManager.FixedDetailsDir,
                    FixedPath = SettingManager.FixedURI
                };
            }
            try
            {
                string xmlPath = dir + "\\" + xmlName;
                string shippedPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), xmlName);
                // The local file wins over the shipped one. When neither exists, data keeps the
                // values it came in with.
                if (File.Exists(xmlPath))
                    ReadUrlsXml(xmlPath, data);
                else if (File.Exists(shippedPath))
                    ReadUrlsXml(shippedPath, data);
                // With no server named, nothing is downloaded, but the data is still written at
                // the end.
                if (!string.IsNullOrEmpty(data.ServerIP))
                {
                    SettingManager.ServerIP = data.ServerIP;
                    SettingManager.FixedURI = data.FixedPath;
                    string tmpPath = xmlPath + ".tmp";
                    // If the download fails, the values read from the local file stand.
                    if (NetUtil.HttpGet(NetUtil.ComposeUrl(xmlName), tmpPath))
                    {
                        ReadUrlsXml(tmpPath, data);
                        File.Delete(tmpPath);
                        // The server's copy may name another server or path, so the settings are
                        // published again.
                        SettingManager.ServerIP = data.ServerIP;
                        SettingManager.FixedURI = data.FixedPath;
                    }
                }
                // The file is written even when nothing was read, so the defaults become the file.
                // An exception before this line leaves the file untouched.
                WriteUrlsXml(xmlPath, data);
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func UpdateUrl OUT.");
        }

        private static void ReadUrlsXml(string path, UrlsXmlBase data)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // A missing element keeps the earlier value, which is what lets the sources layer. A
            // present but empty element reads as "" and does override.
            data.Ver = NodeText(doc, "/urls/Ver") ?? data.Ver;
            data.ServerIP = NodeText(doc, "/urls/Svc/ServerIP") ?? data.ServerIP;
            data.FixedPath = NodeText(doc, "/urls/Svc/FixedPath") ?? data.FixedPath;
            data.FixedDetailsDir = NodeText(doc, "/urls/Svc/FixedDetailsDir") ?? data.FixedDetailsDir;
            data.UpdateXmlUrl = NodeText(doc, "/urls/UpdateXmlUrl") ?? data.UpdateXmlUrl;
            // A missing or non-numeric FlagMustBeUpdated keeps the previous number.
            data.FlagMustBeUpdated = int.TryParse(NodeText(doc, "/urls/FlagMustBeUpdated"), out int flag) ? flag : data.FlagMustBeUpdated;
            data.VerMustBeUpdated = NodeText(doc, "/urls/VerMustBeUpdated") ?? data.VerMustBeUpdated;
        }

        private static string NodeText(XmlDocument doc, string xpath)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText.Trim();
        }

        private static void WriteUrlsXml(string path, UrlsXmlBase data)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement urls = doc.CreateElement("urls");
            doc.AppendChild(urls);
            // Ver must be placed on top.
            AddNode(doc, urls, "Ver", data.Ver);
            // Svc is created with no text and gets its three children next, matching the layout
            // ReadUrlsXml expects.
            XmlElement svc = AddNode(doc, urls, "Svc", null);
            AddNode(doc, svc, "ServerIP", data.ServerIP);
            AddNode(doc, svc, "FixedPath", data.FixedPath);
            AddNode(doc, svc, "FixedDetailsDir", data.FixedDetailsDir);
            AddNode(doc, urls, "UpdateXmlUrl", data.UpdateXmlUrl);
            AddNode(doc, urls, "FlagMustBeUpdated", data.FlagMustBeUpdated.ToString());
            AddNode(doc, urls, "VerMustBeUpdated", data.VerMustBeUpdated);
            // Creates the folder on first run so that Save can succeed.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            doc.Save(path);
        }

        private static XmlElement AddNode(XmlDocument doc, XmlElement parent, string name, string text)
        {
            XmlElement node = doc.CreateElement(name);
            // A null value becomes an empty element, which ReadUrlsXml reads back as "". So null
            // fields come back as empty strings.
            if (text != null)
                node.InnerText = text;
            parent.AppendChild(node);
            return node;
        }

        /// <summary>
        /// The forced update: downloads the manifest at UrlsData.UpdateXmlUrl into appDir\update
        /// and, when its version is newer than the program's, each file to ".tmp". Only when every
        /// file downloads and matches its hash are they swapped in, the old ones renamed ".del".
        /// </summary>
        /// <returns>1, files swapped; 0, nothing newer; -1, failure.</returns>
        public static int UpdateApp(string appDir)
        {
            log.Trace("Func UpdateApp IN.");
            // Starting at -1 means any early return or exception reports failure.
            int res = -1;
            List<string> targetFiles = new List<string>();
            try
            {
                string updateXmlUrl = SettingManager.UrlsData.UpdateXmlUrl;
                string updateDir = appDir + "\\update";
                Directory.CreateDirectory(updateDir);
                string updateFilePath = updateDir + "\\" + updateXmlUrl.Remove(0, updateXmlUrl.LastIndexOf("/") + 1);
                if (!NetUtil.HttpGet(updateXmlUrl, updateFilePath + ".tmp"))
                    return res;
                // File.Move won't overwrite, so any old manifest is deleted first. Delete does
                // nothing when the file is absent.
                File.Delete(updateFilePath);
                File.Move(updateFilePath + ".tmp", updateFilePath);

                XmlDocument doc = new XmlDocument();
                doc.Load(updateFilePath);
                // A manifest without a version element throws here and ends with -1.
                Version newVersion = new Version(doc.SelectSingleNode("/updateInfo/version").InnerText.Trim());
                if (Assembly.GetExecutingAssembly().GetName().Version.CompareTo(newVersion) >= 0)
                {
                    res = 0;
                    return res;
                }
                // The trailing separator stops "C:\App" from matching "C:\AppX\a.dll". The length
                // check rejects the folder itself.
                string fullBase = Path.GetFullPath(appDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                foreach (XmlNode fileNode in doc.SelectNodes("/updateInfo/files/file"))
                {
                    string downloadUrl = fileNode["downloadUrl"].InnerText.Trim();
                    string toFile = appDir + "\\" + downloadUrl.Remove(0, downloadUrl.LastIndexOf("/") + 1);
                    string fullPath = Path.GetFullPath(toFile);
                    if (fullPath.Length <= fullBase.Length || !fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                    {
                        log.Error("Update file path is outside the application folder: " + toFile);
                        return res;
                    }
                    // The file is listed before its download, so the finally block removes its
                    // ".tmp" if the download or hash check fails.
                    targetFiles.Add(toFile);
                    // One failed download or hash mismatch returns -1 before any file is swapped.
                    if (!NetUtil.HttpGet(downloadUrl, toFile + ".tmp")
                        || !CommonUtil.CompareBase64Sha256(toFile + ".tmp", fileNode["hash"].InnerText.Trim()))
                        return res;
                }
                foreach (string s in targetFiles)
                {
                    // A leftover ".del" goes first; a file new to the folder has nothing to rename.
                    File.Delete(s + ".del");
                    if (File.Exists(s))
                        File.Move(s, s + ".del");
                    File.Move(s + ".tmp", s);
                }
                // Every file is in place, so the finally block has no ".tmp" left to remove.
                targetFiles.Clear();
                res = 1;
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            finally
            {
                // What failed leaves no staged file behind.
                foreach (string s in targetFiles)
                    File.Delete(s + ".tmp");
                log.Trace("Func UpdateApp OUT.");
            }
            return res;
        }
    }
}
