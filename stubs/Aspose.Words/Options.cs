// Stand-in for Aspose.Words: load and save options, with only the members this library calls.
using System.Text;

namespace Aspose.Words.Loading
{
    public class LoadOptions
    {
        public LoadFormat LoadFormat { get; set; } = LoadFormat.Auto;

        /// <summary>
        /// Decodes HTML; when null, HTML is UTF-8. RTF always uses its own \ansicpg.
        /// </summary>
        public Encoding Encoding { get; set; }
    }
}

namespace Aspose.Words.Saving
{
    /// <summary>
    /// Both options may be set; the RTF written is always compact and never holds image copies
    /// for old readers.
    /// </summary>
    public class RtfSaveOptions
    {
        public bool ExportCompactSize { get; set; }

        public bool ExportImagesForOldReaders { get; set; }
    }

    public class ImageSaveOptions
    {
        public ImageSaveOptions(SaveFormat saveFormat) => SaveFormat = saveFormat;

        public SaveFormat SaveFormat { get; }

        public float HorizontalResolution { get; set; } = 96;

        public float VerticalResolution { get; set; } = 96;
    }
}
