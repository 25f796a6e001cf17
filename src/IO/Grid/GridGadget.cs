/*
 * Creates workbook readers backed by ExcelReader and declares what callers read through them: a
 * workbook's sheets as grids whose cells report a value type and typed or formatted values. The
 * path overload looks only at the extension, ignoring case, and returns null when it is not in
 * ExcelReader's list. The stream overload always returns a reader. Each reader takes the logger
 * that ClientLogManager holds when it is created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Elnerex.Data;
using Elnerex.IO.Grid.Excel;
using Elnerex.IO.Log;

namespace Elnerex.IO.Grid
{
    /// <summary>
    /// Opens grids of cells, such as the sheets of a workbook.
    /// </summary>
    public static class GridGadget
    {
        /// <summary>
        /// A reader of the workbook at the path, or null when its extension is not a workbook's.
        /// </summary>
        public static IWorkbookReader CreateWorkbookReader(string path)
        {
            return ExcelReader.c_ExcelExtensions.Contains(System.IO.Path.GetExtension(path), StringComparer.OrdinalIgnoreCase)
                ? new ExcelReader(path) { Logger = ClientLogManager.LogWriter }
                : null;
        }

        public static IWorkbookReader CreateWorkbookReader(Stream dataStream)
        {
            // No check is made here, so the result is never null.
            return new ExcelReader(dataStream) { Logger = ClientLogManager.LogWriter };
        }
    }

    public interface IWorkbookReader : IDisposable
    {
        string Path { get; }

        int MaxColumnIndex { get; }

        int MaxRowIndex { get; }

        IEnumerable<IGridReader> Sheets { get; }

        Task<bool> InitializeAsync();
    }

    public interface IGridReader
    {
        string Name { get; }

        int ColumnsCount { get; }

        int RowsCount { get; }

        GridValueType GetCellValueType(int row, int column);

        object GetCellValue(int row, int column);

        string GetCellValueAsString(int row, int column);

        string GetCellValueAsHTML(int row, int column, bool withHyperlinks);

        bool HasCellHyperlinkValue(int row, int column);

        string GetCellHyperlinkValue(int row, int column);

        string GetCellTextValue(int row, int column);

        int GetCellIntegerValue(int row, int column);

        double GetCellRealValue(int row, int column);

        bool GetCellBooleanValue(int row, int column);

        DateTime GetCellDateTimeValue(int row, int column);

        /// <summary>
        /// The out value is the format's decimal places and may be null, as its type allows.
        /// </summary>
        double GetCellPercentageValue(int row, int column, out int? formatDecimalPaces);

        double GetCellCurrencyValue(int row, int column, out CurrencyFormat format);

        bool HasCellBackgroundColor(int row, int column);

        Color GetCellBackgroundColor(int row, int column);
    }

    public enum GridValueType
    {
        Unknown,
        /// <summary>
        /// Null marks an empty cell; the example skips cells of this type.
        /// </summary>
        Null,
        Bool,
        Integer,
        Real,
        Currency,
        Percentage,
        String,
        Date,
        Time,
        DateTime
    }
}
