/*
 * Checks HttpClientFactory. The configure callback is applied, and the certificate-ignoring
 * handler exists only when the global registry setting is on. The user agent carries the
 * assembly's major and minor version.
 */
using Elnerex.IO.Utilities;
using Microsoft.Win32;

/// <summary>
/// Shares the "Global" collection because it writes registry values; the RegistryTest base removes
/// keys it created.
/// </summary>
[Collection("Global")]
public class HttpClientFactoryTests : RegistryTest
{
    [Fact]
    public void Create()
    {
        using var c = HttpClientFactory.Create(x => x.BaseAddress = new Uri("http://h/"));
        Assert.Equal("http://h/", c.BaseAddress.AbsoluteUri);
        Assert.Null(HttpClientFactory.CreateCertificateValidationIgnoreHandler());
        Registry.SetValue(MmRegistryUtilities.MmRegistrySettingsLocation, "EnableInsecureCertificates", 1);
        // The per-user setting alone does not enable the handler; only the global location does.
        Assert.Null(HttpClientFactory.CreateCertificateValidationIgnoreHandler());
        Registry.SetValue(MmRegistryUtilities.MmGlobalRegistrySettingsLocation, "EnableInsecureCertificates", 1);
        Assert.NotNull(HttpClientFactory.CreateCertificateValidationIgnoreHandler().ServerCertificateCustomValidationCallback);
        var v = typeof(HttpClientFactory).Assembly.GetName().Version;
        Assert.Equal($"MindManager/{v.Major}.{v.Minor}", HttpClientFactory.MmUserAgent);
    }
}
