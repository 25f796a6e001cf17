// Stand-in for Aspose.Cells over NPOI: a cell's type, value, displayed text and style.
using System;
using System.Globalization;
using System.Net;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Cell
    {
        internal Cell(ICell cell, DataFormatter formatter)
        {
            m_cell = cell;
            m_formatter = formatter;
        }

        /// <summary>
        /// The type of the value; a number in a date format is a date, a formula takes the type of its cached result.
        /// </summary>
        public CellValueType Type
        {
            get
            {
                if (m_cell == null)
                {
                    return CellValueType.IsNull;
                }

                switch (m_cell.CellType == CellType.Formula ? m_cell.CachedFormulaResultType : m_cell.CellType)
                {
                    case CellType.Blank:
                        return CellValueType.IsNull;
                    case CellType.Boolean:
                        return CellValueType.IsBool;
                    case CellType.Numeric:
                        return DateUtil.IsCellDateFormatted(m_cell) ? CellValueType.IsDateTime : CellValueType.IsNumeric;
                    case CellType.String:
                        return CellValueType.IsString;
                    case CellType.Error:
                        return CellValueType.IsError;
                    default:
                        return CellValueType.IsUnknown;
                }
            }
        }

        /// <summary>
        /// Null, a bool, a double, a DateTime, a string, or the error text.
        /// </summary>
        public object Value
        {
            get
            {
                switch (Type)
                {
                    case CellValueType.IsBool:
                        return m_cell.BooleanCellValue;
                    case CellValueType.IsNumeric:
                        return m_cell.NumericCellValue;
                    case CellValueType.IsDateTime:
                        return DateTimeValue;
                    case CellValueType.IsString:
                        return m_cell.StringCellValue;
                    case CellValueType.IsError:
                        return FormulaError.ForInt(m_cell.ErrorCellValue).String;
                    default:
                        return null;
                }
            }
        }

        public double DoubleValue => m_cell?.NumericCellValue ?? 0;

        public int IntValue => (int)DoubleValue;

        public bool BoolValue => m_cell?.BooleanCellValue ?? false;

        public DateTime DateTimeValue => m_cell?.DateCellValue ?? default;

        /// <summary>
        /// The text as the cell's format displays it.
        /// </summary>
        public string StringValue => m_cell == null ? string.Empty : m_formatter.FormatCellValue(m_cell);

        /// <summary>
        /// The value as text, without the cell's format.
        /// </summary>
        public string GetStringValue(CellValueFormatStrategy strategy) => Convert.ToString(Value, CultureInfo.CurrentCulture);

        /// <summary>
        /// The displayed text, HTML-encoded.
        /// </summary>
        public string GetHtmlString(bool html5) => WebUtility.HtmlEncode(StringValue);

        public Style GetStyle() => new Style(m_cell?.CellStyle);

        private readonly ICell m_cell;
        private readonly DataFormatter m_formatter;
    }

    public enum CellValueType
    {
        IsNull,
        IsBool,
        IsNumeric,
        IsDateTime,
        IsString,
        IsError,
        IsUnknown
    }

    public enum CellValueFormatStrategy
    {
        None
    }
}
