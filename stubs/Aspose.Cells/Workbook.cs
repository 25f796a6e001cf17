// Stand-in for Aspose.Cells over NPOI: opens a workbook and lists its sheets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Workbook : IDisposable
    {
        public Workbook(Stream stream)
        {
            // NPOI closes the stream it reads: give it a copy, the caller's stream stays open
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            m_workbook = WorkbookFactory.Create(copy);
            var formatter = new DataFormatter { UseCachedValuesForFormulaCells = true };
            Worksheets = new WorksheetCollection(Enumerable.Range(0, m_workbook.NumberOfSheets).Select(i => new Worksheet(m_workbook.GetSheetAt(i), formatter)).ToList());
            Settings = new WorkbookSettings(m_workbook.SpreadsheetVersion);
        }

        public Workbook(string path)
            : this(new MemoryStream(File.ReadAllBytes(path)))
        {
        }

        public WorkbookSettings Settings { get; }

        public WorksheetCollection Worksheets { get; }

        public void Dispose()
        {
            m_workbook.Close();
        }

        private readonly IWorkbook m_workbook;
    }

    public class WorkbookSettings
    {
        internal WorkbookSettings(NPOI.SS.SpreadsheetVersion version)
        {
            MaxColumn = version.LastColumnIndex;
            MaxRow = version.LastRowIndex;
        }

        /// <summary>
        /// The last column index the file's format allows.
        /// </summary>
        public int MaxColumn { get; }

        /// <summary>
        /// The last row index the file's format allows.
        /// </summary>
        public int MaxRow { get; }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        internal WorksheetCollection(IList<Worksheet> worksheets)
        {
            m_worksheets = worksheets;
        }

        public IEnumerator<Worksheet> GetEnumerator() => m_worksheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private readonly IList<Worksheet> m_worksheets;
    }
}
