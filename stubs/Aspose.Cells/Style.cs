// Stand-in for Aspose.Cells over NPOI: a cell's number format and fill colour.
using System;
using System.Drawing;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    public class Style
    {
        internal Style(ICellStyle style)
        {
            if (style == null)
            {
                return;
            }

            // Excel's built-in formats are 0 to 22 and 37 to 49; any other id is a custom format of the file
            int id = style.DataFormat;
            if (id <= 22 || (id >= 37 && id <= 49))
            {
                Number = id;
            }
            else
            {
                InvariantCustom = style.GetDataFormatString() ?? string.Empty;
            }

            if (style.FillPattern != FillPattern.NoFill)
            {
                try
                {
                    var color = style.FillForegroundColorColor;
                    var rgb = (color as XSSFColor)?.GetRgbWithTint() ?? color?.RGB;
                    if (rgb != null)
                    {
                        ForegroundColor = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                    }
                }
                catch (NullReferenceException)
                {
                    // NPOI throws for a theme colour the workbook's theme cannot resolve: no fill
                }
            }
        }

        /// <summary>
        /// The built-in number-format id; 0 for General or a custom format.
        /// </summary>
        public int Number { get; }

        /// <summary>
        /// The custom number-format string; empty for a built-in format.
        /// </summary>
        public string InvariantCustom { get; } = string.Empty;

        /// <summary>
        /// The fill colour; Color.Empty without a fill.
        /// </summary>
        public Color ForegroundColor { get; } = Color.Empty;
    }
}
