/*
 * Creates RTF converters: each call returns a new ToRTFFormatConverter for the source format and
 * an optional input encoding.
 */
using System.Text;
using Elnerex.IO.Utilities.Converters;

namespace Elnerex.IO.Utilities
{
    public class FormatConverterUtilities
    {
        public static IFormatConverter CreateRTFFormatConverter(ConversionFormat format, Encoding inputEncoding = null)
        {
            return new ToRTFFormatConverter(format, inputEncoding);
        }
    }
}
