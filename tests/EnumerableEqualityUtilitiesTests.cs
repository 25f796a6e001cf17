/*
 * Checks ordered and unordered sequence equality and the matching comparer hashes. It also covers
 * how null is treated with and without the null-as-empty option.
 */
using Elnerex;

public class EnumerableEqualityUtilitiesTests
{
    static readonly int[] A = { 1, 2, 3 }, B = { 3, 1, 2 }, E = { };

    [Fact]
    public void OrderedAgainstUnordered()
    {
        Assert.False(EnumerableEqualityUtilities.Equals(A, B));
        Assert.True(EnumerableEqualityUtilities.UnorderedEquals(A, B));
        // Unordered equality counts duplicates, so {1,1,2} and {1,2,2} differ even though they
        // hold the same distinct items.
        Assert.False(EnumerableEqualityUtilities.UnorderedEquals(new[] { 1, 1, 2 }, new[] { 1, 2, 2 }));
    }

    [Fact]
    public void NullAsEmpty()
    {
        Assert.False(EnumerableEqualityUtilities.Equals(null, E));
        Assert.True(EnumerableEqualityUtilities.Equals(null, E, nullAsEmpty: true));
        Assert.False(EnumerableEqualityUtilities.UnorderedEquals(E, null));
        Assert.True(EnumerableEqualityUtilities.UnorderedEquals(E, null, nullAsEmpty: true));
        // In both ordered and unordered mode, a comparer that counts null as empty must give null
        // the same hash and equality as an empty array, so the set finds it.
        foreach (var unordered in new[] { false, true })
        {
            var comparer = new EnumerableEqualityComparer<int> { CountNullAsEmptyCollection = true, UnorderedEquality = unordered };
            Assert.Contains(null, new HashSet<IEnumerable<int>>(comparer) { E });
        }
    }

    [Fact]
    public void HashesOfReorderedItems()
    {
        var ordered = EnumerableEqualityComparer<int>.Default;
        var unordered = new EnumerableEqualityComparer<int> { UnorderedEquality = true };
        // For these inputs the ordered hash changes with item order, while the unordered hash does
        // not.
        Assert.NotEqual(ordered.GetHashCode(A), ordered.GetHashCode(B));
        Assert.Equal(unordered.GetHashCode(A), unordered.GetHashCode(B));
    }
}
