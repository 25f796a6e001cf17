// SKELETON: compile-only, to be replaced by the real stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
namespace Aspose.Cells
{
    public class Workbook : IDisposable
    {
        public Workbook(Stream stream) => throw new NotImplementedException();
        public Workbook(string path) => throw new NotImplementedException();
        public WorkbookSettings Settings => throw new NotImplementedException();
        public WorksheetCollection Worksheets => throw new NotImplementedException();
        public void Dispose() { }
    }
    public class WorkbookSettings { public int MaxColumn => 0; public int MaxRow => 0; }
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        public IEnumerator<Worksheet> GetEnumerator() => throw new NotImplementedException();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class Worksheet { public string Name => null; public Cells Cells => null; public IEnumerable<Hyperlink> Hyperlinks => null; }
    public class Cells { public int MaxDataRow => 0; public int MaxDataColumn => 0; public Cell this[int row, int column] => null; }
    public class Cell
    {
        public CellValueType Type => 0; public object Value => null; public double DoubleValue => 0; public int IntValue => 0;
        public bool BoolValue => false; public DateTime DateTimeValue => default; public string StringValue => null;
        public string GetStringValue(CellValueFormatStrategy strategy) => null; public string GetHtmlString(bool html5) => null; public Style GetStyle() => null;
    }
    public enum CellValueType { IsNull, IsBool, IsNumeric, IsDateTime, IsString, IsError, IsUnknown }
    public enum CellValueFormatStrategy { None }
    public class Style { public int Number => 0; public string InvariantCustom => null; public Color ForegroundColor => Color.Empty; }
    public class Hyperlink { public CellArea Area => default; public string Address => null; }
    public struct CellArea { public int StartRow, StartColumn, EndRow, EndColumn; }
}
