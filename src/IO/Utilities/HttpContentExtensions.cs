/*
 * Helpers for reading HTTP bodies as JSON tokens or into a file, and for adding file and string
 * parts to multipart form content. The two JSON readers share one private routine that buffers the
 * whole body as text and then passes it to the given parse function.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.IO;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
    public static class HttpContentExtensions
    {
        /// <summary>
        /// One lock shared by every call to AddFileContent, across all content instances and
        /// threads.
        /// </summary>
        static readonly object _locker = new object();

        public static async Task<JObject> ReadAsJObjectAsync(this HttpContent content)
        {
            return await ReadAsync<JObject>(content, JObject.Parse);
        }

        public static async Task<JArray> ReadAsJArrayAsync(this HttpContent content)
        {
            return await ReadAsync<JArray>(content, JArray.Parse);
        }

        public static void AddFileContent(this MultipartFormDataContent content, string filePath)
        {
            lock(_locker)
            {
                var fileInfo = new FileInfo(filePath);
                string name = fileInfo.Name;
                // Reads the whole file into memory. The part is named "contents" and uses the
                // file's name, without its directory, as the file name.
                var byteArrayContent = new ByteArrayContent(File.ReadAllBytes(fileInfo.FullName));
                byteArrayContent.Headers.Add("Content-Type", "application/binary");
                content.Add(byteArrayContent, "contents", name);
            }
        }

        public static async Task ReadAsFileAsync(this HttpContent content, string filename, bool overwrite)
        {
            string pathname = Path.GetFullPath(filename);
            // With overwrite false, an existing file throws; otherwise FileMode.Create creates the
            // target or truncates it.
            if (!overwrite && File.Exists(filename))
            {
                throw new InvalidOperationException(string.Format("File {0} already exists.", pathname));
            }

            // Opened for asynchronous I/O with a 4096-byte buffer, and no other handle may share
            // the file while the body is copied.
            using (var fileStream = new FileStream(pathname, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
            {
                await content.CopyToAsync(fileStream).ConfigureAwait(false);
            }
        }

        public static void AddStringConent(this MultipartFormDataContent content, string contentString, string name)
        {
            var stringContent = new StringContent(contentString);
            content.Add(stringContent, name);
        }

        private static async Task<T> ReadAsync<T>(HttpContent content, Func<String, T> Parse)
        {
            Stream readStream = await content.ReadAsStreamAsync().ConfigureAwait(false);
            using (var reader = new StreamReader(readStream))
            {
                String jsonStr = await reader.ReadToEndAsync().ConfigureAwait(false);
                // Errors from JObject.Parse or JArray.Parse propagate to the caller.
                return Parse(jsonStr);
            }
        }
    }
}
