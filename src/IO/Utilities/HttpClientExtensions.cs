/*
 * Extension overloads that send GET, POST, PUT and DELETE requests through an HttpClient and give
 * the caller a hook to change each request before it goes out. Each overload builds a fresh
 * HttpRequestMessage for the given string or Uri target and attaches the body for POST and PUT. It
 * then runs the optional preAction callback on the message and returns the task from
 * HttpClient.SendAsync. Because the callback receives the message itself, it can set per-request
 * headers or options without touching the client's shared DefaultRequestHeaders. The methods
 * neither await nor dispose the message, so the returned task and response belong to the caller.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// A null preAction is skipped, so passing null sends a plain GET. The request is built
        /// anew on every call because HttpClient refuses to send the same HttpRequestMessage twice.
        /// </summary>
        public static Task<HttpResponseMessage> GetAsync(this HttpClient httpClient,
                                                         string uri,
                                                         Action<HttpRequestMessage> preAction,
                                                         CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);

            // The callback runs synchronously before sending, so anything it sets (headers,
            // options, version) is in place when SendAsync sees the message. An exception it
            // throws surfaces here, before any request is made.
            preAction?.Invoke(requestMessage);

            // Uses the client's default completion option, so the task completes only after the
            // whole response body has been buffered.
            return httpClient.SendAsync(requestMessage, cancellationToken);
        }

        /// <summary>
        /// Same as the overload above, except that completionOption lets the caller pass
        /// ResponseHeadersRead. The task then completes once the headers arrive, and the body can
        /// be streamed.
        /// </summary>
        public static Task<HttpResponseMessage> GetAsync(this HttpClient httpClient,
                                                         string uri,
                                                         Action<HttpRequestMessage> preAction,
                                                         HttpCompletionOption completionOption,
                                                         CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, completionOption, cancellationToken);
        }

        /// <summary>
        /// Uri-typed counterparts of the string overloads. SendAsync resolves a relative target
        /// against the client's BaseAddress in both cases.
        /// </summary>
        public static Task<HttpResponseMessage> GetAsync(this HttpClient httpClient,
                                                         Uri uri,
                                                         Action<HttpRequestMessage> preAction,
                                                         CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, cancellationToken);
        }

        public static Task<HttpResponseMessage> GetAsync(this HttpClient httpClient,
                                                         Uri uri,
                                                         Action<HttpRequestMessage> preAction,
                                                         HttpCompletionOption completionOption,
                                                         CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, completionOption, cancellationToken);
        }

        /// <summary>
        /// The content object is attached as the request body as it is and is read when the request
        /// is sent. preAction runs after Content is set, so it can inspect or replace the body or
        /// its headers.
        /// </summary>
        public static Task<HttpResponseMessage> PostAsync(this HttpClient httpClient,
                                                          string uri,
                                                          HttpContent content,
                                                          Action<HttpRequestMessage> preAction,
                                                          CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = content
            };

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, cancellationToken);
        }

        public static Task<HttpResponseMessage> PostAsync(this HttpClient httpClient,
                                                          Uri uri,
                                                          HttpContent content,
                                                          Action<HttpRequestMessage> preAction,
                                                          CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = content
            };

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, cancellationToken);
        }

        /// <summary>
        /// PUT mirrors POST: body first, then the callback, then SendAsync with the default
        /// completion option.
        /// </summary>
        public static Task<HttpResponseMessage> PutAsync(this HttpClient httpClient,
                                                         string uri,
                                                         HttpContent content,
                                                         Action<HttpRequestMessage> preAction,
                                                         CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Put, uri)
            {
                Content = content
            };

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, cancellationToken);
        }

        public static Task<HttpResponseMessage> PutAsync(this HttpClient httpClient,
                                                         Uri uri,
                                                         HttpContent content,
                                                         Action<HttpRequestMessage> preAction,
                                                         CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Put, uri)
            {
                Content = content
            };

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, cancellationToken);
        }

        /// <summary>
        /// DELETE requests get no body here; a caller that needs one can assign Content inside
        /// preAction.
        /// </summary>
        public static Task<HttpResponseMessage> DeleteAsync(this HttpClient httpClient,
                                                            string uri,
                                                            Action<HttpRequestMessage> preAction,
                                                            CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Delete, uri);

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, cancellationToken);
        }

        public static Task<HttpResponseMessage> DeleteAsync(this HttpClient httpClient,
                                                            Uri uri,
                                                            Action<HttpRequestMessage> preAction,
                                                            CancellationToken cancellationToken = default)
        {
            var requestMessage = new HttpRequestMessage(HttpMethod.Delete, uri);

            preAction?.Invoke(requestMessage);

            return httpClient.SendAsync(requestMessage, cancellationToken);
        }
    }
}
