namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Source and target formats of a conversion.
	/// </summary>
	public enum ConversionFormat
	{
		HTMLToRTF,
		RTFToRTF
	}
}
