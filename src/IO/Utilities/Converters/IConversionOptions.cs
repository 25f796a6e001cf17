namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Options of a conversion; each converter reads its own kind.
	/// </summary>
	public interface IConversionOptions
	{
	}
}
