/*
 * Factory that returns a new RTF image extractor through the IImageExtractor interface.
 */
using Elnerex.IO.Utilities.Converters;

namespace Elnerex.IO.Utilities
{
    public class ImageExtractUtilities
    {
        public static IImageExtractor CreateRTFImageExtractor()
        {
            return new RtfImageExtractor();
        }
    }
}
