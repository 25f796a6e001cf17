/*
 * Parses Excel number-format strings into positive, negative and zero sections. It checks the
 * numeric, currency or percentage kind of each section, its decimal places and, for currencies,
 * the symbol and where it sits.
 */
using Elnerex.IO.Grid.Excel;
using static Elnerex.Data.NegativeCurrencyRepresentation;
using static Elnerex.Data.PositiveCurrencyRepresentation;

public class ExcelCellFormatTests
{
    [Theory]
    [InlineData("\"a;b\"0.0;[Red](0.000);\"zero\";@", 1, 3, null)]
    [InlineData("0.0;0.000", 1, 3, 1)]
    [InlineData("0.00%", 2, 2, 2)]
    public void SplitsSections(string format, int? positive, int? negative, int? zero)
    {
        var f = new ExcelCellFormat(format);
        // A section that is null or not numeric turns into a null decimal-place count here.
        Assert.Equal(new[] { positive, negative, zero }, new[] { f.PositiveFormat, f.NegativeFormat, f.ZeroFormat }.Select(s => s?.DecimalPlaces));
    }

    [Theory]
    [InlineData("#,##0.0 \"units\"", "NumericFormat", 1)]
    [InlineData("0.00E+00", "NumericFormat", 2)]
    [InlineData("[$-409]0.0_)", "NumericFormat", 1)]
    [InlineData("\\$0.0", "CurrencyFormat", 1)]
    [InlineData("yyyy-mm-dd", null, 0)]
    [InlineData("[h]:mm", null, 0)]
    [InlineData("[Red]General", null, 0)]
    [InlineData("@", null, 0)]
    public void ReadsKindAndDecimalPlaces(string format, string kind, int places)
    {
        var f = new ExcelCellFormat(format).PositiveFormat;
        Assert.Equal(kind, f?.GetType().Name);
        Assert.Equal(places, f?.DecimalPlaces ?? 0);
    }

    [Theory]
    [InlineData("\"$\"#,##0.00", "$", SymbolNumber, MinusSymbolNumber)]
    [InlineData("#,##0.00\\ [$€-407]", "€", NumberSpaceSymbol, MinusNumberSpaceSymbol)]
    [InlineData("¥ #,##0;(¥ #,##0)", "¥", SymbolSpaceNumber, ParenthesisSymbolSpaceNumber)]
    [InlineData("#,##0£;-#,##0£", "£", NumberSymbol, MinusNumberSymbol)]
    [InlineData("_(\"$\"* #,##0.00_);_(\"$\"* (#,##0.00)", "$", SymbolNumber, ParenthesisSymbolNumber)]
    [InlineData("[Red]\"€ \"0", "€", SymbolSpaceNumber, MinusSymbolSpaceNumber)]
    [InlineData("#,##0 \"kr\"", "kr", NumberSpaceSymbol, MinusNumberSpaceSymbol)]
    public void ReadsCurrency(string format, string symbol, Elnerex.Data.PositiveCurrencyRepresentation positive, Elnerex.Data.NegativeCurrencyRepresentation negative)
    {
        var f = new ExcelCellFormat(format);
        var p = (ExcelCellFormat.CurrencyFormat)f.PositiveFormat;
        Assert.Equal((symbol, positive, negative), (p.Symbol, p.PositiveRepresentation, ((ExcelCellFormat.CurrencyFormat)f.NegativeFormat).NegativeRepresentation));
    }

    [Theory]
    [InlineData(5, 0)]
    [InlineData(7, 2)]
    [InlineData(9, 0)]
    [InlineData(10, 2)]
    public void ReadsBuiltInFormats(int id, int places)
    {
        var f = new ExcelCellFormat((ExcelCellFormat.PredefinedFormats)id);
        Assert.Equal(places, f.PositiveFormat.DecimalPlaces);
        // Built-in ids above 8 are expected to be percentages; the others are dollar currencies
        // with parenthesised negatives.
        if (id > 8)
            Assert.IsType<ExcelCellFormat.PercentageFormat>(f.PositiveFormat);
        else
            Assert.Equal(("$", ParenthesisSymbolNumber), (((ExcelCellFormat.CurrencyFormat)f.PositiveFormat).Symbol, ((ExcelCellFormat.CurrencyFormat)f.NegativeFormat).NegativeRepresentation));
    }
}
