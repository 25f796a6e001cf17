/*
 * Builds HttpClient instances whose handler depends on a machine-wide registry setting, and
 * exposes a cached user agent string made from the executing assembly's major and minor version.
 */
using System;
using System.Net.Http;
using Microsoft.Win32;

namespace Elnerex.IO.Utilities
{
    public static class HttpClientFactory
    {
        public delegate void HttpClientInitializer(HttpClient client);

        /// <summary>
        /// Computed once on first access; later reads return the same string.
        /// </summary>
        private static readonly Lazy<String> s_lazyUserAgent = new Lazy<String>(() => {
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return $"MindManager/{ version.Major }.{ version.Minor }";
        });

        public static String MmUserAgent
        {
            get { return s_lazyUserAgent.Value; }
        }

        public static HttpClient Create(HttpClientInitializer initializer = null)
        {
            // A null handler means the setting is off, so the client is built with its default
            // handler.
            HttpClientHandler handler = CreateCertificateValidationIgnoreHandler();
            HttpClient client = handler == null ? new HttpClient() : new HttpClient(handler);

            if (initializer != null)
            {
                initializer(client);
            }

            return client;
        }

        public static HttpClientHandler CreateCertificateValidationIgnoreHandler()
        {
            HttpClientHandler handler = null;
            if (AllowInsecureCertificates())
            {
                handler = new HttpClientHandler();
                handler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;
            }
            return handler;
        }

        private static Boolean AllowInsecureCertificates()
        {
            // A missing value yields the default false and a missing key yields null.
            // Convert.ToInt32 maps both to 0, so only a stored 1 (as a number or the string "1")
            // turns the handler on.
            var value = Registry.GetValue(MmRegistryUtilities.MmGlobalRegistrySettingsLocation,
                                          "EnableInsecureCertificates", false);
            return Convert.ToInt32(value) == 1;
        }
    }
}
