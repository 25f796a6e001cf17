namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// The base of the Excel readers.
    /// </summary>
    internal abstract class ExcelBase
    {
    }
}
