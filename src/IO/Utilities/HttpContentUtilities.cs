/*
 * Serializes any object to JSON and wraps it as UTF-8 application/json content. With
 * ignoreDefaults, properties equal to their type's default (null, 0, false) are left out.
 */
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;

namespace Elnerex.IO.Utilities
{
    public static class HttpContentUtilities
    {
        public static HttpContent CreateJsonContent(object source, bool ignoreDefaults = false)
        {
            string json;

            if (ignoreDefaults)
            {
                json = JsonConvert.SerializeObject(source, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });
            }
            else
            {
                json = JsonConvert.SerializeObject(source);
            }

            HttpContent content = new StringContent(json, new UTF8Encoding(), "application/json");

            return content;
        }
    }
}
