namespace Elnerex.IO.Grid.Excel
{
    internal static class HtmlUtils
    {
        private static readonly Regex s_body = new Regex(@"<body\b[^>]*>(.*?)(</body\s*>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// The inner content of the body element when there is one, else the text unchanged.
        /// </summary>
        internal static string GetBodyContent(string html)
        {
            var match = s_body.Match(html);
            return match.Success ? match.Groups[1].Value : html;
        }
    }
}
