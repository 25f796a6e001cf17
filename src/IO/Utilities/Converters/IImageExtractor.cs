using System.Collections.Generic;
using System.IO;

namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Extracts the images of a document as PNG streams.
	/// </summary>
	public interface IImageExtractor
	{
		List<MemoryStream> ExtractImages(Stream inputStream);
	}
}
