/*
 * Checks that a success response is returned unchanged. Failures throw HttpRequestResultException
 * carrying the status code when the flag is true, and a plain HttpRequestException when it is
 * false.
 */
using System.Net;
using System.Net.Http;
using Elnerex.IO.Utilities;

public class HttpResponseMessageExtensionsTests
{
    [Fact]
    public void EnsureSuccessStatusCode()
    {
        var ok = new HttpResponseMessage(HttpStatusCode.OK);
        Assert.Same(ok, ok.EnsureSuccessStatusCode(true));
        var nf = new HttpResponseMessage(HttpStatusCode.NotFound);
        Assert.Equal(HttpStatusCode.NotFound, Assert.Throws<HttpRequestResultException>(() => nf.EnsureSuccessStatusCode(true)).StatusCode);
        Assert.Throws<HttpRequestException>(() => nf.EnsureSuccessStatusCode(false));
    }
}
