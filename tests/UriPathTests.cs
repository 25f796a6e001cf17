/*
 * Covers the URI helpers: scheme checks, path comparison and prefix matching, joining segments,
 * trimming to the path or domain, replacing the path, and building query strings from name-value
 * collections.
 */
using System.Collections.Specialized;
using Elnerex.IO.Utilities;
using static Elnerex.IO.Utilities.UriPath;

public class UriPathTests
{
    [Theory]
    [InlineData("http://h/", true, false)]
    [InlineData("https://h/", false, true)]
    [InlineData("ftp://h/", false, false)]
    public void Schemes(string u, bool http, bool https)
    {
        // Only http and https pass, each through its own check only.
        Assert.Equal(http, IsValidHttp(u));
        Assert.Equal(https, IsValidHttps(u));
        Assert.Equal(http || https, IsValidHttpOrHttps(u));
    }

    [Fact]
    public void Paths()
    {
        Uri U(string s) => new Uri(s);
        // Path equality ignores the case of host and path and ignores query and fragment, but a
        // different port makes the paths unequal.
        Assert.True(IsPathEqual(U("http://h/A/b?x=1"), U("http://H/a/B#f")));
        Assert.False(IsPathEqual(U("http://h/a"), U("http://h:81/a")));
        // The prefix test ignores case, and a shorter path never starts with a longer one.
        Assert.True(IsPathStartWith(U("http://h/api/v1/x?q"), U("http://h/API/v1")));
        Assert.False(IsPathStartWith(U("http://h/api"), U("http://h/api/v1")));
        // Surplus slashes between segments are merged into single separators. A whitespace-only
        // base gives null.
        Assert.Equal("http://h/a/b/c", Combine("http://h/a/", "/b/", "c"));
        Assert.Null(Combine(" ", "b"));
        Assert.Equal("http://h/a/b", Combine(U("http://h/a"), "b").AbsoluteUri);
        // GetPathUri drops the query and fragment, GetDomainUri keeps scheme, host and port, and
        // ReplacePath keeps the query.
        Assert.Equal("http://h/p", GetPathUri(U("http://h/p?q=1#f")).AbsoluteUri);
        Assert.Equal("http://h:81/", GetDomainUri(U("http://h:81/p?q")).AbsoluteUri);
        Assert.Equal("http://h/n?q=1", ReplacePath(U("http://h/p?q=1"), "n").AbsoluteUri);
    }

    [Fact]
    public void Queries()
    {
        var p = new NameValueCollection { { "a", "1" }, { "a", "x y" }, { "b", "c,d" } };
        // Values are percent-encoded, a repeated key is repeated, or joined by commas in comma
        // style; commas inside a value stay escaped as %2C.
        Assert.Equal("a=1&a=x%20y&b=c%2Cd", CreateQuery(p));
        Assert.Equal("a=1,x%20y&b=c%2Cd", CreateQuery(p, MultipleValuesStyle.CommaSeparated));
        var b = new NameValueCollection { { "b", "1" } };
        // A leading slash is kept if present and not added if absent.
        Assert.Equal("/api/i?b=1", AddQueryToPath("/api/i", b));
        Assert.Equal("api/i?b=1", AddQueryToPath("api/i", b));
        // AddQuery appends after the existing a=0 rather than replacing it.
        Assert.Equal("?a=0&a=1&a=x%20y&b=c%2Cd", new UriBuilder("http://h/p?a=0").AddPath("q").AddQuery(p).Uri.Query);
    }
}
