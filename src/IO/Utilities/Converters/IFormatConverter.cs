using System.IO;
using System.Text;

namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Converts a document from the Input stream to the Output stream.
	/// </summary>
	public interface IFormatConverter
	{
		ConversionFormat ConversionFormat { get; }

		Stream Input { get; set; }

		Stream Output { get; set; }

		IConversionOptions ConversionOptions { get; set; }

		Encoding InputEncoding { get; }

		void Convert();
	}
}
