/*
 * Checks dictionary equality. The same pairs in any insertion order are equal and hash alike. A
 * changed value, a changed key, a missing pair or a null are all unequal. A custom ValueComparer
 * changes the outcome where the static helper does not.
 */
using Elnerex;

public class DictionaryEqualityUtilitiesTests
{
    /// <summary>
    /// Reads the arguments as alternating key and value. A repeated key keeps its last value, and
    /// an odd count throws on the missing kv[i + 1].
    /// </summary>
    static Dictionary<string, string> D(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
        return d;
    }

    [Fact]
    public void SamePairsInAnotherOrderAreEqual()
    {
        var a = D("x", "1", "y", "2");
        var b = D("y", "2", "x", "1");
        var c = DictionaryEqualityComparer<string, string>.Default;
        Assert.True(c.Equals(a, b));
        Assert.Equal(c.GetHashCode(a), c.GetHashCode(b));
    }

    [Fact]
    public void DifferencesAreUnequal()
    {
        var a = D("x", "1", "y", "2");
        Assert.False(DictionaryEqualityUtilities.Equals(a, D("x", "1", "y", "3")));
        Assert.False(DictionaryEqualityUtilities.Equals(a, D("x", "1", "z", "2")));
        Assert.False(DictionaryEqualityUtilities.Equals(a, D("x", "1")));
        // A null dictionary does not equal an empty one.
        Assert.False(DictionaryEqualityUtilities.Equals(null, D()));
    }

    [Fact]
    public void ValueComparerIgnoresCase()
    {
        var c = new DictionaryEqualityComparer<string, string> { ValueComparer = StringComparer.OrdinalIgnoreCase };
        var a = D("x", "abc");
        var b = D("x", "ABC");
        Assert.True(c.Equals(a, b));
        Assert.Equal(c.GetHashCode(a), c.GetHashCode(b));
        // The static helper compares values with the default comparer, so "abc" and "ABC" differ.
        Assert.False(DictionaryEqualityUtilities.Equals(a, b));
    }
}
