/*
 * Checks that unordered hash combining ignores argument order, that ordered combining depends on
 * it, and that null input gives 0.
 */
using Elnerex;

public class HashUtilitiesTests
{
    [Fact]
    public void CombineHashes()
    {
        Assert.Equal(HashUtilities.CombineUnorderedHashes(1, 2, 3), HashUtilities.CombineUnorderedHashes(3, 1, 2));
        Assert.NotEqual(HashUtilities.CombineOrderedHashes(1, 2, 3), HashUtilities.CombineOrderedHashes(3, 1, 2));
        Assert.Equal(0, HashUtilities.CombineOrderedHashes(null));
        Assert.Equal(0, HashUtilities.CombineUnorderedHashes(null));
    }
}
