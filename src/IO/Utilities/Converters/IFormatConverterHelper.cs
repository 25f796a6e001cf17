namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Tells whether a converter's Input needs a conversion at all.
	/// </summary>
	public interface IFormatConverterHelper
	{
		bool IsConversionRequired();
	}
}
