// Stand-in for Aspose.Cells over NPOI: a sheet, its hyperlinks and the cell areas they cover.
using System.Collections.Generic;
using System.Linq;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal Worksheet(ISheet sheet, DataFormatter formatter)
        {
            Name = sheet.SheetName;
            Cells = new Cells(sheet, formatter);
            Hyperlinks = sheet.GetHyperlinkList().Select(h => new Hyperlink(new CellArea { StartRow = h.FirstRow, StartColumn = h.FirstColumn, EndRow = h.LastRow, EndColumn = h.LastColumn }, h.Address)).ToList();
        }

        public string Name { get; }

        public Cells Cells { get; }

        public IEnumerable<Hyperlink> Hyperlinks { get; }
    }

    public class Hyperlink
    {
        internal Hyperlink(CellArea area, string address)
        {
            Area = area;
            Address = address;
        }

        public CellArea Area { get; }

        public string Address { get; }
    }

    /// <summary>
    /// A rectangle of cells; two areas are equal when their four indexes are.
    /// </summary>
    public struct CellArea
    {
        public int StartRow, StartColumn, EndRow, EndColumn;
    }
}
