/*
 * Checks file and folder helpers in a folder created per test. It covers unique names with " (2)"
 * suffixes, removal of folder trees that hold no files, full-path building, path comparison and
 * validation, and adding extensions.
 */
using Elnerex;

[Collection("Global")]
public class FileUtilitiesTests : IDisposable
{
    readonly string dir = FileUtilities.GetTemporaryDirectory();
    public void Dispose() => Directory.Delete(dir, true);
    string P(params string[] parts) => Path.Combine(new[] { dir }.Concat(parts).ToArray());

    [Fact]
    public void UniqueNamesWhenTaken()
    {
        // The first call creates "n"; the second finds it taken, so it creates "n (2)".
        Assert.Equal(P("n"), FileUtilities.GetUniqueDirectory(dir, "n"));
        Assert.Equal(P("n (2)"), FileUtilities.GetUniqueDirectory(dir, "n"));
        Assert.True(Directory.Exists(P("n (2)")));
        // MakeUniqueFilename only picks a name. The file is written here so that the next call has
        // to move on to "f (2).txt".
        Assert.Equal(P("f.txt"), FileUtilities.MakeUniqueFilename(dir, "f.txt"));
        File.WriteAllText(P("f.txt"), "");
        Assert.Equal(P("f (2).txt"), FileUtilities.MakeUniqueFilename(dir, "f.txt"));
    }

    [Fact]
    public void DeleteEmptyDirectoryTree()
    {
        Directory.CreateDirectory(P("e", "sub"));
        Directory.CreateDirectory(P("f", "sub"));
        File.WriteAllText(P("f", "sub", "x"), "");
        // "e" holds only empty folders and is removed; "f" holds a file, so the file survives.
        FileUtilities.DeleteEmptyDirectory(P("e"));
        FileUtilities.DeleteEmptyDirectory(P("f"));
        Assert.False(Directory.Exists(P("e")));
        Assert.True(File.Exists(P("f", "sub", "x")));
    }

    [Fact]
    public void Paths()
    {
        // When the base folder is missing, the call fails and the out value is the relative input
        // unchanged.
        Assert.True(FileUtilities.TryMakeFullPath(dir, "a", out var full));
        Assert.Equal(P("a"), full);
        Assert.False(FileUtilities.TryMakeFullPath(P("missing"), "a", out full));
        Assert.Equal("a", full);
        // ".." is resolved and letter case is ignored when comparing; a null path never matches.
        Assert.True(FileUtilities.IsPathEquals(P("A"), P("x", "..", "a")));
        Assert.False(FileUtilities.IsPathEquals(dir, null));
        // A relative path counts as invalid unless the second argument allows it.
        Assert.False(FileUtilities.IsValidPath("a/b"));
        Assert.True(FileUtilities.IsValidPath("a/b", true));
        Assert.True(FileUtilities.IsAbsolutePath(dir));
        Assert.False(FileUtilities.IsAbsolutePath("a/b"));
        Assert.Equal("ab", FileUtilities.RemoveInvalidPathSymbols("a" + Path.GetInvalidPathChars()[0] + "b"));
    }

    [Theory]
    [InlineData("txt")]
    [InlineData(".txt")]
    public void AddExtension(string ext) => Assert.Equal("f.txt", FileUtilities.AddExtension("f", ext));
}
