/*
 * Loads an RTF stream with Aspose.Words and collects every Shape node, nested ones included. Each
 * shape that holds an image is rendered to its own PNG memory stream, and the streams are returned
 * in document order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Loading;
using Aspose.Words.Saving;

namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Encapsulates functionality for extracting images from a RTF stream content.
	/// </summary>
	internal class RtfImageExtractor : IImageExtractor
	{
		public List<MemoryStream> ExtractImages(Stream inputStream)
		{
			LoadOptions loadOptions = new LoadOptions {LoadFormat = LoadFormat.Rtf};
			NodeCollection nodes = new Document(inputStream, loadOptions).GetChildNodes(NodeType.Shape, true);

			List<MemoryStream> images = new List<MemoryStream>();
			foreach (Shape shape in nodes.Cast<Shape>().Where(n => n.HasImage))
			{
				MemoryStream imageStream = new MemoryStream();
				ImageSaveOptions saveOptions;
				// If the shape's image data reports a size, its horizontal and vertical resolution
				// go into the PNG options; otherwise the renderer's defaults apply.
				if (shape.ImageData?.ImageSize != null)
				{
					saveOptions = new ImageSaveOptions(SaveFormat.Png)
					              {
						              HorizontalResolution = (float) shape.ImageData.ImageSize.HorizontalResolution,
						              VerticalResolution = (float) shape.ImageData.ImageSize.VerticalResolution
					              };
				}
				else
				{
					saveOptions = new ImageSaveOptions(SaveFormat.Png);
				}

				shape.GetShapeRenderer().Save(imageStream, saveOptions);
				// The stream is not rewound here. The caller owns it and should reset Position
				// before reading and dispose it afterwards.
				images.Add(imageStream);
			}

			return images;
		}
	}
}
