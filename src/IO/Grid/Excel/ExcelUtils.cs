namespace Elnerex.IO.Grid.Excel
{
    internal static class ExcelUtils
    {
        /// <summary>
        /// Excel keeps a time of day alone as a serial number below 1, which falls before its first day, 1 January 1900.
        /// </summary>
        internal static bool IsTimeOnly(DateTime value)
        {
            return value < new DateTime(1900, 1, 1);
        }

        internal static bool IsDateOnly(DateTime value)
        {
            return value.TimeOfDay == TimeSpan.Zero;
        }

        /// <summary>
        /// True for a whole number within the range of an int.
        /// </summary>
        internal static bool IsInteger(double value)
        {
            return value >= int.MinValue && value <= int.MaxValue && value == Math.Truncate(value);
        }

        internal static HyperLinkType GetHyperLinkType(string hyperLink)
        {
            if (!Uri.TryCreate(hyperLink, UriKind.Absolute, out var uri))
            {
                // a place in the workbook, such as 'Second'!A1 or Sheet2!B3, is no file
                return FileUtilities.IsValidPath(hyperLink, true) && !Regex.IsMatch(hyperLink, @"^('([^']|'')+'|[^'\\/:]+)!\$?[A-Za-z]+\$?\d") ? HyperLinkType.FilePath : HyperLinkType.Other;
            }

            if (uri.Scheme == Uri.UriSchemeFtp)
            {
                return HyperLinkType.FtpAddress;
            }

            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                return HyperLinkType.HttpAddress;
            }

            return uri.IsFile ? HyperLinkType.FilePath : HyperLinkType.Other;
        }
    }
}
