/*
 * Checks HttpContent helpers. They cover saving content to a file with and without overwrite,
 * adding file and string parts to multipart content, and reading and writing JSON.
 */
using System.Net.Http;
using Elnerex.IO.Utilities;

public class HttpContentTests
{
    [Fact]
    public async Task FilesAndParts()
    {
        // Each run works in a fresh folder of its own, which is deleted in finally.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        try
        {
            var f = Path.Combine(dir, "f.bin");
            await new ByteArrayContent(new byte[] { 1, 2 }).ReadAsFileAsync(f, false);
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(f));
            // Without the overwrite flag an existing file causes InvalidOperationException; with
            // it the file is replaced by the single byte 3.
            await Assert.ThrowsAsync<InvalidOperationException>(() => new ByteArrayContent(new byte[] { 3 }).ReadAsFileAsync(f, false));
            await new ByteArrayContent(new byte[] { 3 }).ReadAsFileAsync(f, true);
            Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(f));
            var m = new MultipartFormDataContent();
            m.AddFileContent(f);
            m.AddStringConent("v", "s");
            // The header values are quoted, so quotes are stripped before comparing. The file part
            // is named "contents" with the file's name, and the string part takes its name from
            // the second argument.
            var parts = m.Select(p => $"{p.Headers.ContentDisposition.Name}|{p.Headers.ContentDisposition.FileName}|{p.ReadAsStringAsync().Result}".Replace("\"", ""));
            Assert.Equal(new[] { "contents|f.bin|\u0003", "s||v" }, parts);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public async Task Json()
    {
        Assert.Equal(1, (int)(await new StringContent("{\"a\":1}").ReadAsJObjectAsync())["a"]);
        Assert.Equal(2, (await new StringContent("[1,2]").ReadAsJArrayAsync()).Count);
        var o = new { A = 0, B = "x" };
        Assert.Equal("{\"A\":0,\"B\":\"x\"}", await HttpContentUtilities.CreateJsonContent(o).ReadAsStringAsync());
        // The second argument leaves out members with default values, so A = 0 disappears.
        Assert.Equal("{\"B\":\"x\"}", await HttpContentUtilities.CreateJsonContent(o, true).ReadAsStringAsync());
    }
}
