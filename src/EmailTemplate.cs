namespace mivoBex
{
    /// <summary>
    /// Wraps the HTML fragment of a mail (a summary table) in a whole HTML document.
    /// </summary>
    public static class EmailTemplate
    {
        public static string EmailBody(string body)
        {
            return "<html><head><meta charset=\"utf-8\"></head><body>" + body + "</body></html>";
        }
    }
}
