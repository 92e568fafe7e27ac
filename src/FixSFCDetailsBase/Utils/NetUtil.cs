using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web.Script.Serialization;
using FixSFCDetailsBase.Manager;
using NLog;

namespace FixSFCDetailsBase.Utils
{
    public static class NetUtil
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The server's API that takes the not-fixed report.
        /// </summary>
        public const string UPLOAD_NOT_FIXED_RES = "UploadNotFixedRes";

        public static string ComposeUrl(string api)
        {
            return "http://" + SettingManager.ServerIP + SettingManager.FixedURI + api;
        }

        /// <summary>
        /// Downloads url to filePath. False, and logged, on any failure.
        /// </summary>
        public static bool HttpGet(string url, string filePath)
        {
            log.Trace("Func HttpGet IN.");
            try
            {
                using (WebClient client = new WebClient())
                {
                    // DownloadFile overwrites any existing file at filePath.
                    client.DownloadFile(url, filePath);
                }
                log.Trace("Func HttpGet OUT.");
                return true;
            }
            catch (Exception e)
            {
                log.Error(e, e.Message + " " + url);
            }
            log.Trace("Func HttpGet OUT.");
            return false;
        }

        /// <summary>
        /// Posts the file and "from" as multipart form data and reads the JSON answer. Null, and
        /// logged, on failure.
        /// </summary>
        public static FixMessage PostUploadFile(string url, string filePath, string from)
        {
            log.Trace("Func PostUploadFile IN.");
            FixMessage fixMessage = null;
            try
            {
                using (HttpClient client = new HttpClient())
                using (MultipartFormDataContent content = new MultipartFormDataContent())
                {
                    content.Add(new StringContent(from), "from");
                    // The whole file is read into memory and sent as the field "file", under its
                    // own file name.
                    content.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));
                    // .Result blocks until the answer arrives. An exception inside the task comes
                    // out wrapped and is caught below, leaving null.
                    HttpResponseMessage response = client.PostAsync(url, content).Result;
                    string json = response.Content.ReadAsStringAsync().Result;
                    fixMessage = new JavaScriptSerializer().Deserialize<FixMessage>(json);
                }
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func PostUploadFile OUT.");
            return fixMessage;
        }
    }
}
