namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// The one manager that the Excel readers share.
    /// </summary>
    internal sealed class ExcelDataManager
    {
        private static readonly ExcelDataManager s_manager = new ExcelDataManager();

        private ExcelDataManager()
        {
        }

        internal static ExcelDataManager Manager()
        {
            return s_manager;
        }
    }
}
