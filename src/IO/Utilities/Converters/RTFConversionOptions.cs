namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Encapsulates extended options related to Rich Text Format conversion.
	/// </summary>
	public class RTFConversionOptions : IConversionOptions
	{
		#region Public Properties

		/// <summary>
		/// True if output document should exclude any field (MS-Office merge field), else false to leave fields verbatim.
		/// </summary>
		public bool RemoveFields { get; set; }

		#endregion
	}
}
