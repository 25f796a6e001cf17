// Stand-in for Aspose.Cells over NPOI: the cells of a sheet.
using System;
using System.Linq;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Cells
    {
        internal Cells(ISheet sheet, DataFormatter formatter)
        {
            m_sheet = sheet;
            m_formatter = formatter;
            foreach (IRow row in sheet)
            {
                // a blank cell that carries only a style holds no data
                foreach (ICell cell in row.Cells.Where(c => c.CellType != CellType.Blank))
                {
                    MaxDataRow = Math.Max(MaxDataRow, row.RowNum);
                    MaxDataColumn = Math.Max(MaxDataColumn, cell.ColumnIndex);
                }
            }
        }

        /// <summary>
        /// The last row index holding data, -1 when the sheet is empty.
        /// </summary>
        public int MaxDataRow { get; } = -1;

        /// <summary>
        /// The last column index holding data, -1 when the sheet is empty.
        /// </summary>
        public int MaxDataColumn { get; } = -1;

        /// <summary>
        /// The cell at the indexes; an empty one where the sheet has none.
        /// </summary>
        public Cell this[int row, int column] => new Cell(m_sheet.GetRow(row)?.GetCell(column), m_formatter);

        private readonly ISheet m_sheet;
        private readonly DataFormatter m_formatter;
    }
}
