/*
 * Reads spreadsheet workbooks through Aspose.Cells and exposes them as grid readers. ExcelReader
 * is built from either a stream or a file path. InitializeAsync must open it before its sheets or
 * limits return anything, and Dispose releases the workbook again. Sheets wraps the workbook's
 * worksheets in a SheetCollection, which lazily creates one SheetReader per worksheet and hands
 * each the reader's logger and source path. SheetReader answers per-cell queries by checking the
 * Aspose cell type and then converting or parsing the value into the requested .NET type; most of
 * its methods log failures and return a default instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Aspose.Cells;
using Elnerex.Data;
using Elnerex.IO.Log;

namespace Elnerex.IO.Grid.Excel
{
    internal class ExcelReader : ExcelBase, Grid.IWorkbookReader, IDisposable
    {
        /// <summary>
        /// Extensions are listed lower-case with their leading dot, so callers matching file names
        /// must compare in the same form.
        /// </summary>
        public static readonly string[] c_ExcelExtensions = {".xls", ".xlsx", ".xlsm", ".xlsb"};

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so
        /// ExcelDataManager.Manager() is called ahead of any workbook being opened.
        /// </summary>
        static ExcelReader()
        {
            ExcelDataManager.Manager();
        }

        /// <summary>
        /// Copied into each SheetCollection and SheetReader when Sheets is read, so setting it
        /// later does not reach readers that already exist.
        /// </summary>
        internal Elnerex.IO.Log.ILogger Logger { get; set; }

        #region constructor and finalizer

        /// <summary>
        /// Stays null until InitializeAsync succeeds and becomes null again after Dispose; every
        /// member that reads it treats null as "nothing loaded".
        /// </summary>
        protected Aspose.Cells.Workbook m_workbook = null;
        protected string m_filePath = string.Empty;
        /// <summary>
        /// When set, it takes precedence over m_filePath in InitializeAsync; the reader does not
        /// close or dispose it.
        /// </summary>
        protected Stream m_dataStream = null;

        internal ExcelReader(Stream dataStream)
        {
            m_dataStream = dataStream;
        }

        internal ExcelReader(string filePath)
        {
            m_filePath = filePath;
        }

        /// <summary>
        /// Only Dispose(true) releases anything, because Dispose(false) returns at once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Prefers the explicit file path, then the name of a FileStream source, and otherwise
        /// gives an empty string. A MemoryStream source, for example, yields "", and SheetReader
        /// then cannot resolve relative file hyperlinks.
        /// </summary>
        public string Path
        {
            get
            {
                if (!string.IsNullOrEmpty(m_filePath))
                {
                    return m_filePath;
                }

                var fileStream = m_dataStream as FileStream;
                if (fileStream != null)
                {
                    return fileStream.Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Both limits come from the loaded workbook's settings and fall back to 0 before
        /// initialization or after disposal.
        /// </summary>
        public int MaxColumnIndex => m_workbook?.Settings.MaxColumn ?? 0;

        public int MaxRowIndex => m_workbook?.Settings.MaxRow ?? 0;

        /// <summary>
        /// Builds a new collection on each read. With no workbook the worksheets argument is null,
        /// and enumeration then yields nothing.
        /// </summary>
        public IEnumerable<IGridReader> Sheets => new SheetCollection(m_workbook?.Worksheets, Path) { Logger = Logger };

        /// <summary>
        /// Is a no-op that returns true when a workbook is already loaded. Otherwise it loads on a
        /// thread-pool thread so the caller is not blocked while the file is parsed.
        /// </summary>
        public virtual async Task<bool> InitializeAsync()
        {
            // open and read spreadsheet
            var initialized = m_workbook != null;
            if (!initialized)
            {
                try
                {
                    // Any exception from the Workbook constructor is rethrown by await and caught
                    // below, so a bad file gives false plus a log entry rather than an exception.
                    initialized = await Task.Run(() =>
                    {
                        if (m_dataStream != null)
                        {
                            m_workbook = new Workbook(m_dataStream);
                        }
                        else
                        {
                            m_workbook = new Workbook(m_filePath);
                        }

                        return true;
                    });
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                    initialized = false;
                }
            }

            return initialized;
        }

        /// <summary>
        /// Disposes the workbook and clears the field. Afterwards the limits report 0, Sheets is
        /// empty, and a later InitializeAsync would load the workbook again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            m_workbook?.Dispose();

            m_workbook = null;
        }

        /// <summary>
        /// Adapts Aspose's WorksheetCollection to IEnumerable&lt;IGridReader&gt; and gives every
        /// sheet the same path and logger.
        /// </summary>
        internal class SheetCollection : IEnumerable<IGridReader>
        {
            internal SheetCollection(WorksheetCollection worksheets, string path)
            {
                m_worksheets = worksheets;
                m_path = path;
            }

            internal Elnerex.IO.Log.ILogger Logger { get; set; }

            #region IEnumerable<SheetReader> Members

            /// <summary>
            /// Creates readers lazily as the caller advances, so each enumeration produces fresh
            /// SheetReader objects for the same worksheets.
            /// </summary>
            public IEnumerator<IGridReader> GetEnumerator()
            {
                if (m_worksheets != null)
                {
                    foreach (var worksheet in m_worksheets)
                    {
                        yield return new SheetReader(worksheet, m_path) { Logger = Logger };
                    }
                }
            }

            #endregion

            #region IEnumerable Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion

            private WorksheetCollection m_worksheets = null;
            private string m_path = string.Empty;
        }

        /// <summary>
        /// Wraps one worksheet; every cell method takes zero-based row and column indices and reads
        /// the cell through Cells[row, column].
        /// </summary>
        internal class SheetReader : IGridReader
        {
            internal SheetReader(Worksheet worksheet, string path)
            {
                m_worksheet = worksheet;
                m_path = path;
            }

            internal Elnerex.IO.Log.ILogger Logger { get; set; }

            #region IGridReader Members

            public string Name => m_worksheet.Name;

            /// <summary>
            /// Converts the last used zero-based index into a count; for example, MaxDataColumn 4
            /// means columns 0 to 4, so five columns.
            /// </summary>
            public int ColumnsCount => m_worksheet.Cells.MaxDataColumn + 1;

            public int RowsCount => m_worksheet.Cells.MaxDataRow + 1;

            /// <summary>
            /// Maps the Aspose cell type to a GridValueType, using the cell's number format to
            /// refine numeric cells. Any exception is logged and leaves the result at Unknown.
            /// </summary>
            public GridValueType GetCellValueType(int row, int column)
            {
                var valueType = GridValueType.Unknown;

                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    var style = cell.GetStyle();
                    var excelType = cell.Type;
                    switch (excelType)
                    {
                        case CellValueType.IsBool:
                            valueType = GridValueType.Bool;
                            break;
                        case CellValueType.IsDateTime:
                        {
                            var dateValue = cell.DateTimeValue;
                            // Time-only is tested before date-only. The checks lie in ExcelUtils,
                            // so which branch wins for a value that passes both depends on them.
                            valueType = ExcelUtils.IsTimeOnly(dateValue)
                                ? GridValueType.Time
                                : ExcelUtils.IsDateOnly(dateValue)
                                    ? GridValueType.Date
                                    : GridValueType.DateTime;
                            break;
                        }
                        case CellValueType.IsUnknown:
                        case CellValueType.IsError:
                            valueType = GridValueType.Unknown;
                            break;
                        case CellValueType.IsNull:
                            valueType = GridValueType.Null;
                            break;
                        case CellValueType.IsNumeric:
                        {
                            // Built-in format numbers are checked first; a number not listed falls
                            // to the integer/real split below.
                            switch (style.Number)
                            {
                                // check known currency formats; 5 through 8 are currency
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    valueType = GridValueType.Currency;
                                    break;
                                // check known percentage standard formats; 9 is percent without decimal places (e.g. 34%), and 10 is percent with two decimal places (e.g. 78.22%)
                                case 9:
                                case 10:
                                    valueType = GridValueType.Percentage;
                                    break;
                                // 49 is "@" aka text; formatting must be checked before the overall value
                                case 49:
                                    valueType = GridValueType.String;
                                    break;
                                default:
                                {
                                    // The value decides between Integer and Real; for example, 3.0
                                    // gives Integer and 3.25 gives Real.
                                    valueType = ExcelUtils.IsInteger(cell.DoubleValue) ? GridValueType.Integer : GridValueType.Real;
                                    // A custom format is parsed only when no built-in format is
                                    // set. A currency section in either the positive or the
                                    // negative part wins over a percentage section.
                                    if (style.Number == 0 && !string.IsNullOrEmpty(style.InvariantCustom))
                                    {
                                        var cellFormat = new ExcelCellFormat(style.InvariantCustom);
                                        if (cellFormat.PositiveFormat is ExcelCellFormat.CurrencyFormat || cellFormat.NegativeFormat is ExcelCellFormat.CurrencyFormat)
                                        {
                                            valueType = GridValueType.Currency;
                                        }
                                        else if (cellFormat.PositiveFormat is ExcelCellFormat.PercentageFormat || cellFormat.NegativeFormat is ExcelCellFormat.PercentageFormat)
                                        {
                                            valueType = GridValueType.Percentage;
                                        }
                                    }

                                    break;
                                }
                            }

                            break;
                        }
                        case CellValueType.IsString:
                            valueType = GridValueType.String;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return valueType;
            }

            /// <summary>
            /// Returns the cell's own value for empty, boolean, date and string cells. Error and
            /// unknown cells yield the enum value GridValueType.Unknown rather than null, and null
            /// also comes back when reading throws.
            /// </summary>
            public object GetCellValue(int row, int column)
            {
                object val = null;

                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsNull:
                        case CellValueType.IsBool:
                        case CellValueType.IsDateTime:
                        case CellValueType.IsString:
                            val = cell.Value;
                            break;
                        case CellValueType.IsUnknown:
                        case CellValueType.IsError:
                            val = GridValueType.Unknown;
                            break;
                        case CellValueType.IsNumeric:
                            // Integral numbers come back boxed as int and others as double; for
                            // example, 4.0 gives int 4 and 4.25 gives double 4.25.
                            val = ExcelUtils.IsInteger(cell.DoubleValue) ? (object) cell.IntValue : cell.DoubleValue;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Reads with CellValueFormatStrategy.None, so the text is not shaped by the cell's
            /// number format. On an exception the result is "".
            /// </summary>
            public string GetCellValueAsString(int row, int column)
            {
                var val = string.Empty;

                try
                {
                    val = m_worksheet.Cells[row, column].GetStringValue(CellValueFormatStrategy.None);
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Starts from the cell's HTML. When withHyperlinks is set and the cell holds a
            /// hyperlink of a type it keeps, it replaces the HTML with an anchor around the
            /// original body content. Any exception, including one from building the Uri, leaves
            /// the plain HTML that was already read.
            /// </summary>
            public string GetCellValueAsHTML(int row, int column, bool withHyperlinks)
            {
                var val = string.Empty;

                try
                {
                    val = m_worksheet.Cells[row, column].GetHtmlString(false);

                    if (withHyperlinks)
                    {
                        var hyperLink = GetCellHyperlinkValue(row, column);
                        if (!string.IsNullOrEmpty(hyperLink))
                        {
                            var hyperLinkType = ExcelUtils.GetHyperLinkType(hyperLink);
                            switch (hyperLinkType)
                            {
                                case HyperLinkType.FtpAddress:
                                case HyperLinkType.HttpAddress:
                                    // do nothing
                                    break;
                                // Relative file links are resolved against the folder of the
                                // source workbook.
                                case HyperLinkType.FilePath:
                                    // if no source file, can't make full path
                                    if (!string.IsNullOrEmpty(m_path))
                                    {
                                        FileUtilities.TryMakeFullPath(System.IO.Path.GetDirectoryName(m_path), hyperLink, out hyperLink);
                                    }

                                    break;
                                // Other link types are dropped, so the cell HTML is returned
                                // unwrapped.
                                default:
                                    hyperLink = string.Empty;
                                    break;
                            }

                            if (!string.IsNullOrEmpty(hyperLink))
                            {
                                var bodyContent = HtmlUtils.GetBodyContent(val);
                                // The Uri constructor needs an absolute address; a relative path
                                // it cannot parse throws, and the catch keeps the unwrapped HTML.
                                var hyperLinkUrl = new Uri(hyperLink);
                                val = "<a href=\"" + hyperLinkUrl.AbsoluteUri + "\">" + bodyContent + "</a>";
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Matches only hyperlinks whose area is exactly this one cell, so a link over a range
            /// that includes the cell does not count. Unlike the value getters, exceptions here are
            /// not caught.
            /// </summary>
            public bool HasCellHyperlinkValue(int row, int column)
            {
                var cellArea = new CellArea { StartRow = row, StartColumn = column, EndRow = row, EndColumn = column };
                return m_worksheet.Hyperlinks.Any(h => h.Area.Equals(cellArea));
            }

            /// <summary>
            /// Takes the first hyperlink whose area is exactly the cell and returns "" when none
            /// matches.
            /// </summary>
            public string GetCellHyperlinkValue(int row, int column)
            {
                var cellArea = new CellArea { StartRow = row, StartColumn = column, EndRow = row, EndColumn = column };
                var val = m_worksheet.Hyperlinks.FirstOrDefault(h => h.Area.Equals(cellArea))?.Address ?? string.Empty;
                if (!string.IsNullOrEmpty(val))
                {
                    // Percent-escapes are decoded, so "%20" becomes a space before the link type
                    // is checked by GetCellValueAsHTML.
                    val = Uri.UnescapeDataString(val);
                }

                return val;
            }

            /// <summary>
            /// Unlike GetCellValueAsString, this uses StringValue for numbers, dates and strings.
            /// Booleans become "True" or "False", and empty, error and unknown cells become "".
            /// </summary>
            public string GetCellTextValue(int row, int column)
            {
                var val = string.Empty;

                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsNumeric:
                        case CellValueType.IsDateTime:
                        case CellValueType.IsString:
                            val = cell.StringValue;
                            break;
                        case CellValueType.IsBool:
                            val = cell.BoolValue ? bool.TrueString : bool.FalseString;
                            break;
                        case CellValueType.IsUnknown:
                        case CellValueType.IsNull:
                        case CellValueType.IsError:
                            val = string.Empty;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Converts any cell to an int: booleans give 1 or 0, and empty, error and unknown
            /// cells give 0. Strings are parsed, and any exception is logged and yields the value
            /// held at that point.
            /// </summary>
            public int GetCellIntegerValue(int row, int column)
            {
                var val = 0;

                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsNumeric:
                        case CellValueType.IsDateTime:
                            val = cell.IntValue;
                            break;
                        case CellValueType.IsBool:
                            val = cell.BoolValue ? 1 : 0;
                            break;
                        case CellValueType.IsUnknown:
                        case CellValueType.IsNull:
                        case CellValueType.IsError:
                            val = 0;
                            break;
                        // An integer parse is tried first and a floating-point parse second. The
                        // cast truncates toward zero, so "3.9" gives 3 and "-2.5" gives -2. Text
                        // that parses as neither gives 0.
                        case CellValueType.IsString:
                        {
                            // A null m_parseCultureInfo uses the parse overloads that read with
                            // the current culture; otherwise the stored culture applies with
                            // NumberStyles.Integer.
                            if (m_parseCultureInfo == null ? int.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out val) : int.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Integer, m_parseCultureInfo, out val))
                            {
                                break;
                            }

                            double dVal = 0;
                            if (m_parseCultureInfo == null ? double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out dVal) : double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Number | NumberStyles.AllowExponent, m_parseCultureInfo, out dVal))
                            {
                                val = (int)dVal;
                            }
                            else
                            {
                                val = 0;
                            }

                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Same conversion rules as GetCellIntegerValue but keeps the fraction. Date cells
            /// return their stored double, and exponents are accepted when a culture is set, so
            /// "1.5E3" gives 1500.
            /// </summary>
            public double GetCellRealValue(int row, int column)
            {
                double val = 0;

                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsNumeric:
                        case CellValueType.IsDateTime:
                            val = cell.DoubleValue;
                            break;
                        case CellValueType.IsBool:
                            val = cell.BoolValue ? 1 : 0;
                            break;
                        case CellValueType.IsUnknown:
                        case CellValueType.IsNull:
                        case CellValueType.IsError:
                            val = 0;
                            break;
                        case CellValueType.IsString:
                        {
                            if (!(m_parseCultureInfo == null ? double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out val) : double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Number | NumberStyles.AllowExponent, m_parseCultureInfo, out val)))
                            {
                                val = 0;
                            }

                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Numbers and dates are true when non-zero and booleans pass through. Empty, error and
            /// unknown cells give false.
            /// </summary>
            public bool GetCellBooleanValue(int row, int column)
            {
                var val = false;

                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsNumeric:
                        case CellValueType.IsDateTime:
                            val = cell.DoubleValue != 0;
                            break;
                        case CellValueType.IsBool:
                            val = cell.BoolValue;
                            break;
                        case CellValueType.IsUnknown:
                        case CellValueType.IsNull:
                        case CellValueType.IsError:
                            val = false;
                            break;
                        // "true" or "False" in any case is parsed first. A numeric string is true
                        // when non-zero, so "2" gives true and "0.0" gives false. Other text gives
                        // false.
                        case CellValueType.IsString:
                        {
                            if (bool.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out val))
                            {
                                break;
                            }

                            double dVal = 0;
                            if (m_parseCultureInfo == null ? double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out dVal) : double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Number | NumberStyles.AllowExponent, m_parseCultureInfo, out dVal))
                            {
                                val = dVal != 0;
                            }
                            else
                            {
                                val = false;
                            }

                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Falls back to default(DateTime) for boolean, empty, error, unknown and unparseable
            /// cells, and for exceptions.
            /// </summary>
            public DateTime GetCellDateTimeValue(int row, int column)
            {
                var val = new DateTime();

                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsDateTime:
                            val = cell.DateTimeValue;
                            break;
                        case CellValueType.IsNumeric:
                            // Plain numbers are read as OLE Automation dates, where the whole part
                            // counts days and the fraction is the time of day, so x.5 is noon.
                            // Values outside that range make FromOADate throw, and the catch
                            // returns the default.
                            val = DateTime.FromOADate(cell.DoubleValue);
                            break;
                        case CellValueType.IsBool:
                            val = new DateTime();
                            break;
                        case CellValueType.IsUnknown:
                        case CellValueType.IsNull:
                        case CellValueType.IsError:
                            val = new DateTime();
                            break;
                        case CellValueType.IsString:
                        {
                            // With a culture set, parsed strings without a zone are taken as local
                            // time.
                            if (!(m_parseCultureInfo == null ? DateTime.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out val) : DateTime.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), m_parseCultureInfo, DateTimeStyles.AssumeLocal, out val)))
                            {
                                val = new DateTime();
                            }

                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Returns the numeric value from GetCellRealValue and reports the decimal places of
            /// the format section that matches the value's sign. formatDecimalPaces stays null when
            /// that section is not numeric or when reading the style throws.
            /// </summary>
            public double GetCellPercentageValue(int row, int column, out int? formatDecimalPaces)
            {
                var val = GetCellRealValue(row, column);

                formatDecimalPaces = null;
                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    var style = cell.GetStyle();
                    // A non-zero built-in format number is cast to PredefinedFormats; otherwise
                    // the custom format string is parsed.
                    var cellFormat = style.Number != 0 ? new ExcelCellFormat((ExcelCellFormat.PredefinedFormats)style.Number) : new ExcelCellFormat(style.InvariantCustom);
                    // The value's sign picks the section: -0.5 uses the negative section, 0 uses
                    // the zero section, and any positive value uses the positive section.
                    var sectionFormat = val > 0 ? cellFormat.PositiveFormat : val < 0 ? cellFormat.NegativeFormat : cellFormat.ZeroFormat;
                    if (sectionFormat is ExcelCellFormat.NumericFormat)
                    {
                        formatDecimalPaces = (sectionFormat as ExcelCellFormat.NumericFormat).DecimalPlaces;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Returns the value from GetCellRealValue and, when the format section for its sign is
            /// a currency format, builds a CurrencyFormat from it. format stays null otherwise or
            /// on an exception.
            /// </summary>
            public double GetCellCurrencyValue(int row, int column, out CurrencyFormat format)
            {
                var val = GetCellRealValue(row, column);

                format = null;
                try
                {
                    var cell = m_worksheet.Cells[row, column];
                    var style = cell.GetStyle();
                    var cellFormat = style.Number != 0 ? new ExcelCellFormat((ExcelCellFormat.PredefinedFormats)style.Number) : new ExcelCellFormat(style.InvariantCustom);
                    var sectionFormat = val > 0 ? cellFormat.PositiveFormat : val < 0 ? cellFormat.NegativeFormat : cellFormat.ZeroFormat;
                    if (sectionFormat is ExcelCellFormat.CurrencyFormat)
                    {
                        var positiveFormat = cellFormat.PositiveFormat as ExcelCellFormat.CurrencyFormat;
                        var negativeFormat = cellFormat.NegativeFormat as ExcelCellFormat.CurrencyFormat;
                        var zeroFormat = sectionFormat as ExcelCellFormat.CurrencyFormat;
                        // Symbol and decimal places come from the section matching the value's
                        // sign. Each representation comes from the positive or negative section
                        // when that one is a currency format, and otherwise from the matching
                        // section.
                        format = new CurrencyFormat { Symbol = zeroFormat.Symbol, DecimalPaces = zeroFormat.DecimalPlaces, PositiveRepresentation = positiveFormat != null ? positiveFormat.PositiveRepresentation : zeroFormat.PositiveRepresentation, NegativeRepresentation = negativeFormat != null ? negativeFormat.NegativeRepresentation : zeroFormat.NegativeRepresentation };
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e, null);
                }

                return val;
            }

            /// <summary>
            /// Treats the style's ForegroundColor as the cell fill and reports a colour only when
            /// it differs from Color.Empty. Exceptions are not caught here or in
            /// GetCellBackgroundColor.
            /// </summary>
            public bool HasCellBackgroundColor(int row, int column)
            {
                var cell = m_worksheet.Cells[row, column];
                var style = cell.GetStyle();
                return style.ForegroundColor != Color.Empty;
            }

            public Color GetCellBackgroundColor(int row, int column)
            {
                var cell = m_worksheet.Cells[row, column];
                var style = cell.GetStyle();
                return style.ForegroundColor;
            }

            private Worksheet m_worksheet = null;
            /// <summary>
            /// When null, string parsing uses the current culture's default rules; when set, it
            /// uses this culture with explicit NumberStyles or DateTimeStyles.
            /// </summary>
            private CultureInfo m_parseCultureInfo;
            /// <summary>
            /// Path of the source workbook. Only GetCellValueAsHTML reads it, to resolve relative
            /// file hyperlinks, and it skips that step when the path is empty.
            /// </summary>
            private string m_path = string.Empty;

            #endregion
        }

        #endregion
    }
}
