/*
 * Adds TLS 1.2 and TLS 1.3 to the process-wide ServicePointManager protocol set, unless that set
 * is left at the system default. If enabling a protocol throws, the previous set is restored. A
 * static flag then stops later calls from trying that protocol again.
 */
using System.Net;
using System.Net.Http;

namespace Elnerex.IO.Utilities
{
    public static class NetworkUtilities
    {
        static bool s_allowUseTls12 = true;
        static bool s_allowUseTls13 = true;

        public static void SetupTLSSecurityProtocol()
        {
            // SystemDefault leaves protocol choice to the operating system, so the set is changed
            // only when explicit flags are configured.
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
            {
                SecurityProtocolType currentSecurityProtocol = ServicePointManager.SecurityProtocol;

                if (s_allowUseTls12 && !ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls12))
                {
                    try
                    {
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                        // Refreshed after TLS 1.2 succeeds, so that a TLS 1.3 failure restores a
                        // set that still includes TLS 1.2.
                        currentSecurityProtocol = ServicePointManager.SecurityProtocol;
                    }
                    catch
                    {
                        s_allowUseTls12 = false;
                        ServicePointManager.SecurityProtocol = currentSecurityProtocol;
                    }
                }

                if (s_allowUseTls13 && !ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls13))
                {
                    try
                    {
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls13;
                    }
                    catch
                    {
                        s_allowUseTls13 = false;
                        ServicePointManager.SecurityProtocol = currentSecurityProtocol;
                    }
                }
            }
        }
    }
}
