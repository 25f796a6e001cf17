using System;
using System.Text;

namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Encapsulates functionality for converting to and from Base64 strings.
	/// </summary>
	public static class Base64
	{
		#region Public Methods

		/// <summary>
		/// Convert an array of 8-bit unsigned integers to its equivalent Base64URL encoding
		/// string representation as defined in RFC 4648 section 5.
		/// </summary>
		public static string ToRFC4648Section5(byte[] array)
		{
			// Only '+' and '/' are swapped, and '=' padding is kept. For bytes FB FF, the standard
			// "+/8=" becomes "-_8=". A null array throws.
			StringBuilder res = new StringBuilder(Convert.ToBase64String(array));
			// These Base64 values are defined to have a special meaning 
			// within URLs and must be replaced by escaped values.
			res.Replace('+', '-');
			res.Replace('/', '_');
			return res.ToString();
		}

		#endregion
	}
}
