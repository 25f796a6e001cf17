namespace Elnerex.IO.Grid.Excel
{
    internal enum HyperLinkType
    {
        /// <summary>
        /// Any other address, such as mailto: URIs.
        /// </summary>
        Other,

        /// <summary>
        /// An ftp: URI.
        /// </summary>
        FtpAddress,

        /// <summary>
        /// A web address (http or https).
        /// </summary>
        HttpAddress,

        /// <summary>
        /// A file: URI, or a local, UNC or relative path.
        /// </summary>
        FilePath
    }
}
