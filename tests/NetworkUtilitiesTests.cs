/*
 * Checks that TLS setup adds TLS 1.2 and 1.3 to an explicit protocol list and leaves SystemDefault
 * as it is.
 */
using System.Net;
using Elnerex.IO.Utilities;

[Collection("Global")]
public class NetworkUtilitiesTests
{
    [Fact]
    public void SetupTLSSecurityProtocol()
    {
        // SecurityProtocol is process-wide, so it is saved here and restored in finally.
        var old = ServicePointManager.SecurityProtocol;
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
            NetworkUtilities.SetupTLSSecurityProtocol();
            Assert.Equal(SecurityProtocolType.Tls | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13, ServicePointManager.SecurityProtocol);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            NetworkUtilities.SetupTLSSecurityProtocol();
            Assert.Equal(SecurityProtocolType.SystemDefault, ServicePointManager.SecurityProtocol);
        }
        finally { ServicePointManager.SecurityProtocol = old; }
    }
}
