// Stand-in for Aspose.Words: a shape holding PNG or JPEG bytes, rendered through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Aspose.Words.Saving;

namespace Aspose.Words.Drawing
{
    public class Shape : Node
    {
        internal Shape(byte[] imageBytes) : base(NodeType.Shape) => ImageData = new ImageData(imageBytes);

        public bool HasImage => ImageData.ImageBytes.Length > 0;

        public ImageData ImageData { get; }

        public ShapeRenderer GetShapeRenderer() => new ShapeRenderer(ImageData);
    }

    public class ImageData
    {
        internal ImageData(byte[] imageBytes) => ImageBytes = imageBytes;

        internal byte[] ImageBytes { get; }

        internal bool IsJpeg => ImageBytes.Length > 1 && ImageBytes[0] == 0xFF && ImageBytes[1] == 0xD8;

        /// <summary>
        /// Read from the image once, on first use.
        /// </summary>
        public ImageSize ImageSize => m_imageSize ??= ReadImageSize();

        private ImageSize ReadImageSize()
        {
            // An image that tells no resolution (0) is taken at 96 dpi.
            using (Image image = Image.FromStream(new MemoryStream(ImageBytes)))
            {
                return new ImageSize(image.HorizontalResolution > 0 ? image.HorizontalResolution : 96,
                                     image.VerticalResolution > 0 ? image.VerticalResolution : 96);
            }
        }

        private ImageSize m_imageSize;
    }

    public class ImageSize
    {
        internal ImageSize(double horizontalResolution, double verticalResolution)
        {
            HorizontalResolution = horizontalResolution;
            VerticalResolution = verticalResolution;
        }

        public double HorizontalResolution { get; }

        public double VerticalResolution { get; }
    }

    public class ShapeRenderer
    {
        internal ShapeRenderer(ImageData imageData) => m_imageData = imageData;

        /// <summary>
        /// Writes the image, at its own pixel size, as PNG with the options' resolution.
        /// </summary>
        public void Save(Stream stream, ImageSaveOptions saveOptions)
        {
            if (saveOptions.SaveFormat != SaveFormat.Png)
            {
                throw new NotSupportedException($"Rendering a shape as {saveOptions.SaveFormat}.");
            }
            using (Image image = Image.FromStream(new MemoryStream(m_imageData.ImageBytes)))
            using (Bitmap bitmap = new Bitmap(image))
            {
                // Only the resolution tag changes and the pixel size stays the image's own,
                // whereas Aspose.Words renders the shape at its size in the document, scaled by
                // the resolution asked.
                bitmap.SetResolution(saveOptions.HorizontalResolution, saveOptions.VerticalResolution);
                bitmap.Save(stream, ImageFormat.Png);
            }
        }

        private readonly ImageData m_imageData;
    }
}
