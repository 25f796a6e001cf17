/*
 * Checks that the read-only dictionary and list Empty factories return an empty collection and
 * hand back the same instance on every call.
 */
using Elnerex;

public class ReadOnlyEmptyTests
{
    [Fact]
    public void EmptyIsEmptyAndShared()
    {
        Assert.Empty(ReadOnlyDictionary<string, int>.Empty());
        Assert.Same(ReadOnlyDictionary<string, int>.Empty(), ReadOnlyDictionary<string, int>.Empty());
        Assert.Empty(ReadOnlyList<int>.Empty());
        Assert.Same(ReadOnlyList<int>.Empty(), ReadOnlyList<int>.Empty());
    }
}
