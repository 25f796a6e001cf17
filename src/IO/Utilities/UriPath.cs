using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace Elnerex.IO.Utilities
{
	/// <summary>
	/// Functions for Uri path utilities.
	/// </summary>
	public static class UriPath
	{
		#region Public Constants

		/// <summary>
		/// Mask for path comparison.
		/// </summary>
		public const UriComponents c_pathCompareMask =
			UriComponents.Scheme | UriComponents.Host | UriComponents.Port | UriComponents.Path;
		#endregion

		#region Public Enum

		/// <summary>
		/// Style for multiple values in a uri query.
		/// </summary>
		public enum MultipleValuesStyle
		{
			/// <summary>
			/// Repeats query string like: ?name=one&name=two
			/// </summary>
			Array,

			/// <summary>
			/// Comma separate values: ?name=one,two
			/// </summary>
			CommaSeparated
		};
		#endregion

		#region Public Methods

		/// <summary>
		/// Return true iff uri uses http scheme.
		/// </summary>
		public static bool IsValidHttp(string uri)
		{
			return Uri.TryCreate(uri, UriKind.Absolute, out Uri httpUri) && httpUri.Scheme == Uri.UriSchemeHttp;
		}

		/// <summary>
		/// Return true iff uri uses https scheme.
		/// </summary>
		public static bool IsValidHttps(string uri)
		{
			return Uri.TryCreate(uri, UriKind.Absolute, out Uri httpsUri) && httpsUri.Scheme == Uri.UriSchemeHttps;
		}

		/// <summary>
		/// Return true iff uri uses http or https scheme.
		/// </summary>
		public static bool IsValidHttpOrHttps(string uri)
		{
			return Uri.TryCreate(uri, UriKind.Absolute, out Uri httpUri) &&
			       (httpUri.Scheme == Uri.UriSchemeHttp || httpUri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Compare two uri for equality using only the scheme, host, port and path part.
		/// </summary>
		public static bool IsPathEqual(Uri uri1, Uri uri2)
		{
			// Query, fragment and user info are ignored. The path is also compared
			// case-insensitively, so /A equals /a.
			return Uri.Compare(uri1, uri2, c_pathCompareMask, UriFormat.SafeUnescaped,
			                   StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// Return true iff uri starts with startWith argument.
		/// </summary>
		/// <remarks>
		/// See also System.Uri.IsBaseOf
		/// </remarks>
		public static bool IsPathStartWith(Uri uri, Uri startWith)
		{
			return uri.GetComponents(c_pathCompareMask, UriFormat.SafeUnescaped)
			          .StartsWith(startWith.GetComponents(c_pathCompareMask, UriFormat.SafeUnescaped),
			                      StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Combine a uri with path segments and separate each path segment with a forward slash.
		/// Safe to use with path segments that already end or start with a forward slash.
		/// </summary>
		/// <param name="uri">Initial uri to combine.</param>
		/// <param name="segments">Segments that should combine uri.</param>
		public static string Combine(string uri, params string[] segments)
		{
			return Combine(uri, segments.AsEnumerable());
		}

		/// <summary>
		/// Combine a uri with path segments and separate each path segment with a forward slash.
		/// Safe to use with path segments that already end or start with a forward slash.
		/// </summary>
		/// <param name="uri">Initial uri to combine.</param>
		/// <param name="segments">Segments that should combine uri.</param>
		public static string Combine(string uri, System.Collections.Generic.IEnumerable<string> segments)
		{
			// A blank or null base gives null rather than an exception.
			if (string.IsNullOrWhiteSpace(uri))
			{
				return null;
			}

			// Without segments, the base is returned unchanged, trailing slash included.
			if (segments == null || !segments.Any())
			{
				return uri;
			}

			return segments.Aggregate(uri,
			                          (current, segment) =>
			                          current.TrimEnd('/') + "/" + segment.TrimStart('/'));
		}

		/// <summary>
		/// Combine a uri with path segments and separate each path segment with a forward slash.
		/// Safe to use with path segments that already end or start with a forward slash.
		/// </summary>
		/// <param name="uri">Initial uri to combine.</param>
		/// <param name="segments">Segments that should combine uri.</param>
		public static Uri Combine(Uri uri, params string[] segments)
		{
			return Combine(uri, segments.AsEnumerable());
		}

		/// <summary>
		/// Combine a uri with path segments and separate each path segment with a forward slash.
		/// Safe to use with path segments that already end or start with a forward slash.
		/// </summary>
		/// <param name="uri">Initial uri to combine.</param>
		/// <param name="segments">Segments that should combine uri.</param>
		public static Uri Combine(Uri uri, System.Collections.Generic.IEnumerable<string> segments)
		{
			// The path part is never blank, so the string overload does not return null here. The
			// query and fragment stay after the combined path.
			return new Uri(Combine(uri.GetLeftPart(UriPartial.Path), segments) + uri.Query + uri.Fragment);
		}

		/// <summary>
		/// Create an query string from the specified name-value collection.
		/// </summary>
		public static string CreateQuery(NameValueCollection parameters,
		                                 MultipleValuesStyle multiplyValues = MultipleValuesStyle.Array)
		{
			// Only values are escaped; keys are written as they are, in AllKeys order. A flag
			// without "=" has a null key and is written alone. An unknown style gives an empty string.
			StringBuilder query = new StringBuilder();
			switch (multiplyValues)
			{
				case MultipleValuesStyle.Array:
					foreach (string key in parameters.AllKeys)
					{
						foreach (string value in parameters.GetValues(key))
						{
							// A separator goes before every pair except the first. For a=[1,2] and
							// b=["x y"], the result is "a=1&a=2&b=x%20y".
							if (query.Length > 0)
							{
								query.Append("&");
							}
							query.Append(key == null ? Uri.EscapeDataString(value) : $"{key}={Uri.EscapeDataString(value)}");
						}
					}
					break;
				case MultipleValuesStyle.CommaSeparated:
					foreach (string key in parameters.AllKeys)
					{
						if (query.Length > 0)
						{
							query.Append("&");
						}
						// The joining commas stay literal, while commas inside a value are
						// escaped, so a=[1,2] gives "a=1,2".
						string values = String.Join(key == null ? "&" : ",", parameters.GetValues(key).Select(v => Uri.EscapeDataString(v)));
						query.Append(key == null ? values : $"{key}={values}");
					}
					break;
			}
			return query.ToString();
		}

		/// <summary>
		/// Add query collection to the url path.
		/// </summary>
		public static string AddQueryToPath(string path,
		                                    NameValueCollection parameters,
		                                    MultipleValuesStyle multiplyValues = MultipleValuesStyle.Array)
		{
			// A default UriBuilder path is "/", so the result always starts with a slash. That
			// slash is stripped again unless the input had one: "api/items" with a=1 gives
			// "api/items?a=1".
			bool istrim = path.StartsWith("/");
			string uriPathAndQuery =
				new UriBuilder().AddPath(path).AddQuery(parameters, multiplyValues).Uri.PathAndQuery;
			return istrim ? uriPathAndQuery : uriPathAndQuery.TrimStart('/');
		}

		/// <summary>
		/// Extract the specified url path.
		/// </summary>
		public static Uri GetPathUri(Uri uri)
		{
			// Drops the query and fragment but keeps the scheme, user info, host, port and path.
			return new Uri(uri.GetLeftPart(UriPartial.Path));
		}

		/// <summary>
		/// Get a URI including the scheme, domain name and port of the specified Uri.
		/// </summary>
		public static Uri GetDomainUri(Uri uri)
		{
			// Keeps only the scheme, user info, host and port.
			return new Uri(uri.GetLeftPart(UriPartial.Authority));
		}

		/// <summary>
		/// Allows to modify the path of the specified Uri.
		/// </summary>
		public static Uri ReplacePath(Uri uri, string newPath)
		{
			// The whole path is replaced, while the query and fragment are kept.
			return new UriBuilder(uri) { Path = newPath }.Uri;
		}
		#endregion
	}
}
