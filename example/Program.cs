using System;
using System.IO;
using System.Linq;
using Elnerex.IO.Grid;
using Elnerex.IO.Utilities;
using Elnerex.IO.Utilities.Converters;

namespace Example
{
    /// <summary>
    /// Prints the cells of a workbook, or converts an HTML or RTF file to RTF and saves its pictures.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Example.exe FILE (.xls, .xlsx, .xlsm, .html or .rtf)");
                return 2;
            }

            var path = args[0];
            var extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".html" || extension == ".rtf")
            {
                ConvertToRtf(path, extension == ".html" ? ConversionFormat.HTMLToRTF : ConversionFormat.RTFToRTF);
                return 0;
            }

            return PrintWorkbook(path) ? 0 : 1;
        }

        private static bool PrintWorkbook(string path)
        {
            using (var workbook = GridGadget.CreateWorkbookReader(path))
            {
                if (workbook == null || !workbook.InitializeAsync().Result)
                {
                    Console.Error.WriteLine($"{path}: not a workbook that can be read");
                    return false;
                }

                foreach (var sheet in workbook.Sheets)
                {
                    Console.WriteLine(sheet.Name);
                    for (var row = 0; row < sheet.RowsCount; row++)
                    {
                        for (var column = 0; column < sheet.ColumnsCount; column++)
                        {
                            var type = sheet.GetCellValueType(row, column);
                            if (type != GridValueType.Null)
                            {
                                Console.WriteLine($"  {row} {column} {type} {sheet.GetCellTextValue(row, column)}");
                            }
                        }
                    }
                }
            }

            return true;
        }

        private static void ConvertToRtf(string path, ConversionFormat format)
        {
            var name = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path));
            var outputPath = name + ".out.rtf";
            var converter = FormatConverterUtilities.CreateRTFFormatConverter(format);
            using (var input = File.OpenRead(path))
            using (var output = File.Create(outputPath))
            {
                converter.Input = input;
                converter.Output = output;
                converter.ConversionOptions = new RTFConversionOptions { RemoveFields = true };
                converter.Convert();
            }

            Console.WriteLine($"wrote {outputPath}");
            using (var rtf = File.OpenRead(outputPath))
            {
                foreach (var (image, index) in ImageExtractUtilities.CreateRTFImageExtractor().ExtractImages(rtf).Select((image, index) => (image, index + 1)))
                {
                    var imagePath = $"{name}.{index}.png";
                    File.WriteAllBytes(imagePath, image.ToArray());
                    Console.WriteLine($"wrote {imagePath}");
                }
            }
        }
    }
}
