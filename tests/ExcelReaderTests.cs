/*
 * Builds small .xls and .xlsx workbooks with NPOI in a temporary folder and opens them through
 * GridGadget readers. It checks sheet sizes, typed cell values, text and HTML output, hyperlinks
 * and background colours. Write creates the file, Open initialises a reader and returns its first
 * sheet, and C and F create cells and give them a number format. A separate collection-bound class
 * checks that a broken file fails to initialise and logs exactly one exception.
 */
using System.Drawing;
using Elnerex.Data;
using Elnerex.IO.Grid;
using Elnerex.IO.Log;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using static Elnerex.IO.Grid.GridValueType;

public class ExcelReaderTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder, and Dispose
    /// deletes that folder recursively.
    /// </summary>
    readonly string dir = Elnerex.FileUtilities.GetTemporaryDirectory();

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// The extension picks the format: ".xls" gives the binary HSSF workbook, anything else gives
    /// XSSF. The fill callback always receives a sheet named "S1".
    /// </summary>
    string Write(string name, Action<IWorkbook, ISheet> fill)
    {
        IWorkbook wb = name.EndsWith(".xls") ? new HSSFWorkbook() : new XSSFWorkbook();
        fill(wb, wb.CreateSheet("S1"));
        var path = Path.Combine(dir, name);
        using (var f = File.Create(path)) wb.Write(f);
        return path;
    }

    /// <summary>
    /// Fails the test if initialisation fails; only the first sheet is returned.
    /// </summary>
    static async Task<IGridReader> Open(string path)
    {
        var r = GridGadget.CreateWorkbookReader(path);
        Assert.True(await r.InitializeAsync());
        return r.Sheets.First();
    }

    /// <summary>
    /// Reuses the row if it exists, so several cells can be placed on the same row.
    /// </summary>
    static ICell C(ISheet s, int r, int c) => (s.GetRow(r) ?? s.CreateRow(r)).CreateCell(c);

    /// <summary>
    /// Each cell gets a style of its own, so the number format applies to that cell only.
    /// </summary>
    static ICell F(IWorkbook wb, ICell c, string format)
    {
        c.CellStyle = wb.CreateCellStyle();
        c.CellStyle.DataFormat = wb.CreateDataFormat().GetFormat(format);
        return c;
    }

    [Theory]
    [InlineData("a.xlsx", 16383, 1048575)]
    [InlineData("a.xls", 255, 65535)]
    public async Task OpensFromPathAndStream(string name, int maxColumn, int maxRow)
    {
        // The styled but empty cell at (9, 8) must not widen the sheet. S1 counts 5 rows and 3
        // columns, from the value at row index 4 and column index 2, and the empty S2 counts 0 and
        // 0.
        var path = Write(name, (wb, s) => { C(s, 4, 2).SetCellValue("x"); C(s, 9, 8).CellStyle = wb.CreateCellStyle(); wb.CreateSheet("S2"); });
        using var byPath = GridGadget.CreateWorkbookReader(path);
        using var stream = File.OpenRead(path);
        using var byStream = GridGadget.CreateWorkbookReader(stream);
        foreach (var r in new[] { byPath, byStream })
        {
            Assert.True(await r.InitializeAsync());
            Assert.Equal((path, maxColumn, maxRow), (r.Path, r.MaxColumnIndex, r.MaxRowIndex));
            Assert.Equal(new[] { "S1 5 3", "S2 0 0" }, r.Sheets.Select(x => $"{x.Name} {x.RowsCount} {x.ColumnsCount}"));
        }

        // Opening and initialising from a stream does not close the caller's stream.
        Assert.True(stream.CanRead);
    }

    [Fact]
    public async Task ReadsTypesAndValues()
    {
        var g = await Open(Write("t.xlsx", (wb, s) =>
        {
            C(s, 0, 0).SetCellValue(42);
            C(s, 0, 1).SetCellValue(3.5);
            C(s, 0, 2).SetCellValue(true);
            C(s, 0, 3).SetCellValue("12");
            F(wb, C(s, 0, 4), "yyyy-mm-dd").SetCellValue(new DateTime(2024, 3, 15));
            // The time is stored as a fraction of a day: 0.75 × 24 h = 18:00, which is checked
            // below.
            F(wb, C(s, 0, 5), "h:mm").SetCellValue(0.75);
            F(wb, C(s, 0, 6), "yyyy-mm-dd h:mm").SetCellValue(new DateTime(2024, 3, 15, 6, 30, 0));
            F(wb, C(s, 0, 7), "#,##0.00 \"€\"").SetCellValue(1234.5);
            F(wb, C(s, 0, 8), "0.00%").SetCellValue(0.1234);
            // An error cell is reported as Unknown. The formula cell is evaluated so that a cached
            // string result exists, and column 11 is never written, so it reads as Null.
            C(s, 0, 9).SetCellErrorValue(FormulaError.DIV0.Code);
            var f = C(s, 0, 10);
            f.SetCellFormula("\"a\"&\"b\"");
            wb.GetCreationHelper().CreateFormulaEvaluator().EvaluateFormulaCell(f);
        }));
        Assert.Equal(new[] { Integer, Real, Bool, GridValueType.String, Date, Time, GridValueType.DateTime, Currency, Percentage, Unknown, GridValueType.String, Null },
            Enumerable.Range(0, 12).Select(c => g.GetCellValueType(0, c)).ToArray());
        Assert.Equal(42, g.GetCellIntegerValue(0, 0));
        Assert.Equal(3.5, g.GetCellRealValue(0, 1));
        Assert.True(g.GetCellBooleanValue(0, 2));
        // The text "12" can still be read as an integer.
        Assert.Equal(12, g.GetCellIntegerValue(0, 3));
        Assert.Equal(new DateTime(2024, 3, 15), g.GetCellDateTimeValue(0, 4));
        Assert.Equal("2024-03-15", g.GetCellTextValue(0, 4));
        Assert.Equal(new TimeSpan(18, 0, 0), g.GetCellDateTimeValue(0, 5).TimeOfDay);
        Assert.Equal(1234.5, g.GetCellCurrencyValue(0, 7, out var format));
        Assert.Equal(new CurrencyFormat { Symbol = "€", PositiveRepresentation = PositiveCurrencyRepresentation.NumberSpaceSymbol, NegativeRepresentation = NegativeCurrencyRepresentation.MinusNumberSpaceSymbol }, format);
        // Text output applies the cell's number format, including grouping and the trailing
        // symbol.
        Assert.Equal("1,234.50 €", g.GetCellTextValue(0, 7));
        Assert.Equal(0.1234, g.GetCellPercentageValue(0, 8, out var places));
        Assert.Equal(2, places);
        // GetCellValue boxes the typed value; for the error cell it returns the Unknown type value
        // itself.
        Assert.Equal(new object[] { 42, 3.5, Unknown }, new[] { 0, 1, 9 }.Select(c => g.GetCellValue(0, c)));
        Assert.Equal("ab", g.GetCellValueAsString(0, 10));
    }

    [Fact]
    public async Task HtmlWithHyperlinks()
    {
        // Every row holds the same text "a<b" with a different hyperlink kind, so only the link
        // handling changes between rows.
        var g = await Open(Write("h.xlsx", (wb, s) =>
        {
            var links = new[] { (HyperlinkType.Url, "http://example.com/p#top"), (HyperlinkType.File, "docs/r.txt"), (HyperlinkType.Email, "mailto:a@b.c"), (HyperlinkType.Document, "'Second'!A1") };
            for (var i = 0; i < 4; i++)
            {
                var c = C(s, i, 0);
                c.SetCellValue("a<b");
                c.Hyperlink = new XSSFHyperlink(links[i].Item1) { Address = links[i].Item2 };
            }
        }));
        Assert.Equal("a&lt;b", g.GetCellValueAsHTML(0, 0, false));
        Assert.Equal("<a href=\"http://example.com/p#top\">a&lt;b</a>", g.GetCellValueAsHTML(0, 0, true));
        // A relative file link is resolved against the workbook's folder and written as a file
        // URI.
        Assert.Equal($"<a href=\"{new Uri(Path.Combine(dir, "docs", "r.txt")).AbsoluteUri}\">a&lt;b</a>", g.GetCellValueAsHTML(1, 0, true));
        // Email and in-document links give escaped text without an anchor, yet the in-document
        // cell still counts as having a hyperlink. Row 4 does not exist.
        Assert.Equal("a&lt;b", g.GetCellValueAsHTML(2, 0, true));
        Assert.Equal("a&lt;b", g.GetCellValueAsHTML(3, 0, true));
        Assert.True(g.HasCellHyperlinkValue(3, 0));
        Assert.False(g.HasCellHyperlinkValue(4, 0));
    }

    [Theory]
    [InlineData("c.xls")]
    [InlineData("c.xlsx")]
    public async Task ReadsBackgroundColour(string name)
    {
        var g = await Open(Write(name, (wb, s) =>
        {
            var c = C(s, 0, 0);
            c.CellStyle = wb.CreateCellStyle();
            // XSSF takes an RGB colour, while HSSF only takes an indexed palette colour; both must
            // read back as pure red.
            if (c.CellStyle is XSSFCellStyle x)
                x.SetFillForegroundColor(new XSSFColor(new byte[] { 255, 0, 0 }));
            else
                c.CellStyle.FillForegroundColor = IndexedColors.Red.Index;
            c.CellStyle.FillPattern = FillPattern.SolidForeground;
            C(s, 0, 1).SetCellValue(1);
            var t = C(s, 0, 2);
            t.SetCellValue(5);
            // Only for .xlsx: the theme colour must not break reading. The cell keeps its Integer
            // type and reports no background.
            if (wb is XSSFWorkbook w)
            {
                // a theme colour, with a theme part that has no colour scheme
                w.GetStylesSource().EnsureThemesTable();
                t.CellStyle = w.CreateCellStyle();
                t.CellStyle.FillPattern = FillPattern.SolidForeground;
                ((XSSFCellStyle)t.CellStyle).SetFillForegroundColor(new XSSFColor { Theme = 4 });
            }
        }));
        Assert.True(g.HasCellBackgroundColor(0, 0));
        Assert.Equal(Color.Red.ToArgb(), g.GetCellBackgroundColor(0, 0).ToArgb());
        Assert.False(g.HasCellBackgroundColor(0, 1));
        Assert.Equal((Integer, false), (g.GetCellValueType(0, 2), g.HasCellBackgroundColor(0, 2)));
        // A cell outside the written area has no background.
        Assert.False(g.HasCellBackgroundColor(5, 5));
    }
}

/// <summary>
/// Placed in the "Global" collection so it does not run in parallel with other tests that change
/// process-wide state, since it swaps the static log writer.
/// </summary>
[Collection("Global")]
public class ExcelReaderLogTests
{
    /// <summary>
    /// Keeps every logged exception and ignores plain messages.
    /// </summary>
    class Recorder : ILogger
    {
        public readonly List<Exception> Errors = new();
        public void Log(string message, LogLevel? level) { }
        public void LogException(Exception exception, LogLevel? level) => Errors.Add(exception);
    }

    [Fact]
    public async Task NotAWorkbookFailsAndLogs()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
        File.WriteAllText(path, "not a workbook");
        var old = ClientLogManager.LogWriter;
        var log = new Recorder();
        ClientLogManager.LogWriter = log;
        // The previous writer is restored and the file removed in finally, even when an assertion
        // fails.
        try
        {
            using var r = GridGadget.CreateWorkbookReader(path);
            Assert.False(await r.InitializeAsync());
            Assert.Single(log.Errors);
        }
        finally
        {
            ClientLogManager.LogWriter = old;
            File.Delete(path);
        }

        // A non-workbook extension yields no reader at all.
        Assert.Null(GridGadget.CreateWorkbookReader("a.csv"));
    }
}
