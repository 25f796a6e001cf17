using System;
using System.Collections.Specialized;
using System.Web;

namespace Elnerex.IO.Utilities
{
	/// <summary>
	/// Provides an helper class to extends UriBuilder.
	/// </summary>
	public static class UriBuilderExtensions
	{
		#region Public Methods

		/// <summary>
		/// Add a path to the specified uri.
		/// </summary>
		/// <param name="builder">See UriBuilder.</param>
		/// <param name="path">Path combined to the uri path will be a concatenation of the current one and this one.</param>
		public static UriBuilder AddPath(this UriBuilder builder, string path)
		{
			// Combine leaves exactly one slash between the current path and the new one.
			builder.Path = UriPath.Combine(builder.Path, path);
			return builder;
		}

		/// <summary>
		/// Add a query to the specified uri.
		/// </summary>
		/// <param name="builder">See UriBuilder.</param>
		/// <param name="parameters">New query will be composed by the current one and the name-value collection one.</param>
		/// <param name="multiplyValues">See MultipleValuesStyle.</param>
		public static UriBuilder AddQuery(this UriBuilder builder,
		                                  NameValueCollection parameters,
		                                  UriPath.MultipleValuesStyle multiplyValues =
			                                  UriPath.MultipleValuesStyle.Array)
		{
			// Existing pairs come first, and a key already in the query collects values from both.
			// ParseQueryString decodes values and CreateQuery escapes them once, so existing
			// escapes are not doubled; keys stay decoded.
			NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
			query.Add(parameters);
			// The UriBuilder Query setter adds the leading "?" itself.
			builder.Query = UriPath.CreateQuery(query, multiplyValues);
			return builder;
		}
		#endregion
	}
}
