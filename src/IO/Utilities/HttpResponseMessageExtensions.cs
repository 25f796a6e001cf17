/*
 * Variant of EnsureSuccessStatusCode whose failure exception exposes the response status code as a
 * property.
 */
using System.Net.Http;
using System.Globalization;

namespace Elnerex.IO.Utilities
{
    public static class HttpResponseMessageExtensions
    {
        private const string c_net_http_message_not_success_statuscode = "Response status code does not indicate success: {0} ({1}).";

        public static HttpResponseMessage EnsureSuccessStatusCode(this HttpResponseMessage responseMessage, bool withStatusCode)
        {
            HttpResponseMessage result = responseMessage;
            if (!withStatusCode)
            {
                // Without the flag, the framework method runs unchanged and throws its own
                // exception type.
                result = responseMessage.EnsureSuccessStatusCode();
            }
            else if(!responseMessage.IsSuccessStatusCode)
            {
                if (responseMessage.Content != null)
                {
                    responseMessage.Content.Dispose();
                }
                // The message follows the framework wording; for example, a 404 with reason Not
                // Found ends in "404 (Not Found).". The content is disposed first, so the body
                // cannot be read afterwards.
                throw new HttpRequestResultException(string.Format(CultureInfo.InvariantCulture, c_net_http_message_not_success_statuscode, (int)responseMessage.StatusCode, responseMessage.ReasonPhrase))
                { StatusCode = responseMessage.StatusCode };
            }
            return result;
        }
    }
}
