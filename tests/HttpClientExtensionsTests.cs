/*
 * Sends GET, POST, PUT and DELETE through the HttpClient extension overloads to a local
 * HttpListener. It checks that the pre-send action's header arrives together with each method and
 * body.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Elnerex.IO.Utilities;

public class HttpClientExtensionsTests
{
    [Fact]
    public async Task SendsWithPreAction()
    {
        // Binding a TcpListener to port 0 gets a free port from the system. It is stopped at once
        // so the HttpListener can take that port.
        var t = new TcpListener(IPAddress.Loopback, 0);
        t.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)t.LocalEndpoint).Port}/";
        t.Stop();
        using var l = new HttpListener();
        l.Prefixes.Add(url);
        l.Start();
        using var c = new HttpClient();
        Action<HttpRequestMessage> pre = m => m.Headers.Add("X-T", "v");
        // Waits for one request and records its method, header and body. It closes the response so
        // the pending send can finish, then disposes that response.
        async Task<string> Seen(Task<HttpResponseMessage> send)
        {
            var ctx = await l.GetContextAsync();
            var r = ctx.Request;
            var s = $"{r.HttpMethod} {r.Headers["X-T"]} {new StreamReader(r.InputStream).ReadToEnd()}";
            ctx.Response.Close();
            (await send).Dispose();
            return s;
        }
        Assert.Equal("GET v ", await Seen(c.GetAsync(url, pre)));
        Assert.Equal("POST v a", await Seen(c.PostAsync(url, new StringContent("a"), pre)));
        Assert.Equal("PUT v b", await Seen(c.PutAsync(new Uri(url), new StringContent("b"), pre)));
        Assert.Equal("DELETE v ", await Seen(c.DeleteAsync(new Uri(url), pre)));
    }
}
