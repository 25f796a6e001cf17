/*
 * Entry point of a command-line example that takes one file path and acts on its extension. An
 * HTML or RTF file is converted to RTF, and the pictures found in the result are saved. Any other
 * file is read as a workbook, and the non-empty cells of each sheet are printed. Both paths print
 * failures to standard error and return false, which Main turns into exit code 1. A wrong argument
 * count gives 2, and success gives 0.
 */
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
            // Any count other than one prints the usage and returns 2, which keeps it apart from
            // the 1 given for a file that cannot be read or converted.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Example.exe FILE (.xls, .xlsx, .xlsm, .html or .rtf)");
                return 2;
            }

            var path = args[0];
            // The extension is lowercased, so ".HTML" or ".Rtf" also choose conversion; every
            // other extension, including none, goes to PrintWorkbook.
            var extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".html" || extension == ".rtf")
            {
                return ConvertToRtf(path, extension == ".html" ? ConversionFormat.HTMLToRTF : ConversionFormat.RTFToRTF) ? 0 : 1;
            }

            return PrintWorkbook(path) ? 0 : 1;
        }

        private static bool PrintWorkbook(string path)
        {
            using (var workbook = GridGadget.CreateWorkbookReader(path))
            {
                // The null check comes first, so a path whose extension is not a workbook's never
                // reaches InitializeAsync; Result blocks until initialization ends.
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

        private static bool ConvertToRtf(string path, ConversionFormat format)
        {
            // For "doc.html" with the current directory "/tmp", name is "/tmp/doc", which gives
            // "/tmp/doc.out.rtf" and the pictures "/tmp/doc.1.png", "/tmp/doc.2.png" and so on.
            var name = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path));
            var outputPath = name + ".out.rtf";
            var converter = FormatConverterUtilities.CreateRTFFormatConverter(format);
            // Converted in memory, so that a file that cannot be converted leaves no output file.
            var output = new MemoryStream();
            using (var input = File.OpenRead(path))
            {
                converter.Input = input;
                converter.Output = output;
                converter.ConversionOptions = new RTFConversionOptions { RemoveFields = true };
                try
                {
                    converter.Convert();
                }
                catch (Exception)
                {
                    Console.Error.WriteLine($"{path}: not a file that can be converted to RTF");
                    return false;
                }
            }

            File.WriteAllBytes(outputPath, output.ToArray());

            Console.WriteLine($"wrote {outputPath}");
            // Rewinds so that the extractor reads the converted RTF from its start rather than
            // from where writing left off.
            output.Position = 0;
            foreach (var (image, index) in ImageExtractUtilities.CreateRTFImageExtractor().ExtractImages(output).Select((image, index) => (image, index + 1)))
            {
                var imagePath = $"{name}.{index}.png";
                File.WriteAllBytes(imagePath, image.ToArray());
                Console.WriteLine($"wrote {imagePath}");
            }

            return true;
        }
    }
}
