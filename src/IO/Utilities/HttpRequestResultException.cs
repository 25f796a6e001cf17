/*
 * HttpRequestException subtype that can carry the HTTP status code of a failed response;
 * StatusCode stays null unless the thrower sets it.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Elnerex.IO.Utilities
{
    public class HttpRequestResultException : HttpRequestException
    {
        public HttpRequestResultException()
        {
        }

        public HttpRequestResultException(string message) : base(message)
        {
        }

        public HttpRequestResultException(string message, Exception inner) : base(message, inner)
        {
        }

        public HttpStatusCode? StatusCode {get; set; }
    }
}
