namespace FixSFCDetailsBase
{
    /// <summary>
    /// The server's JSON answer.
    /// </summary>
    public class FixMessage
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
