/*
 * A plain holder for the values of urls.xml. UpdateManager reads and writes it, and it holds the
 * current copy as SettingManager.UrlsData.
 */
namespace FixSFCDetailsBase.Models.Api.UrlsBase
{
    /// <summary>
    /// The URL data of urls.xml:
    /// &lt;urls&gt;&lt;Ver/&gt;&lt;Svc&gt;&lt;ServerIP/&gt;&lt;FixedPath/&gt;&lt;FixedDetailsDir/&gt;&lt;/Svc&gt;&lt;UpdateXmlUrl/&gt;&lt;FlagMustBeUpdated/&gt;&lt;VerMustBeUpdated/&gt;&lt;/urls&gt;
    /// </summary>
    public class UrlsXmlBase
    {
        public string Ver { get; set; }
        public string ServerIP { get; set; }
        public string FixedDetailsDir { get; set; }
        public string FixedPath { get; set; }
        public string UpdateXmlUrl { get; set; }
        /// <summary>
        /// This is the only numeric field. A non-integer value in the file leaves it unchanged.
        /// </summary>
        public int FlagMustBeUpdated { get; set; }
        public string VerMustBeUpdated { get; set; }
    }
}
