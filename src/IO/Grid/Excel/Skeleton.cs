// SKELETON: compile-only, to be replaced by the reader's real parts.
using System;
namespace Elnerex.IO.Grid.Excel
{
    internal class ExcelBase { }
    internal class ExcelDataManager { internal static ExcelDataManager Manager() => null; }
    internal enum HyperLinkType { Other, FtpAddress, FaqAddress, FilePath }
    internal static class ExcelUtils
    {
        internal static bool IsTimeOnly(DateTime d) => false; internal static bool IsDateOnly(DateTime d) => false;
        internal static bool IsInteger(double d) => false; internal static HyperLinkType GetHyperLinkType(string s) => 0;
    }
    internal static class HtmlUtils { internal static string GetBodyContent(string html) => html; }
    internal class ExcelCellFormat
    {
        internal enum PredefinedFormats { General }
        internal ExcelCellFormat(string format) { } internal ExcelCellFormat(PredefinedFormats format) { }
        internal object PositiveFormat => null; internal object NegativeFormat => null; internal object ZeroFormat => null;
        internal class NumericFormat { internal int DecimalPlaces => 0; }
        internal class PercentageFormat : NumericFormat { }
        internal class CurrencyFormat : NumericFormat { internal string Symbol => null; internal Elnerex.Data.PositiveCurrencyRepresentation PositiveRepresentation => 0; internal Elnerex.Data.NegativeCurrencyRepresentation NegativeRepresentation => 0; }
    }
}
