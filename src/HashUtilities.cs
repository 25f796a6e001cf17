/*
 * Combines int hashes in order through System.HashCode, or independently of order by sorting them
 * first, so {3,1,2} and {1,2,3} give the same result.
 */
namespace Elnerex;

[ComVisible(false)]
public static class HashUtilities
{
    public static int CombineOrderedHashes(IEnumerable<int> hashes)
    {
        if (hashes is null)
            return 0;
        // An identity comparer, so each hash is added as it is.
        var hashComparer = new HashEqualityComparer();
        var hasher = new HashCode();
        hashes.ForEach(h => hasher.Add(h, hashComparer));
        return hasher.ToHashCode();
    }

    /// <summary>
    /// A null array reaches the null check and returns 0.
    /// </summary>
    public static int CombineOrderedHashes(params int[] hashes) => CombineOrderedHashes(hashes.AsEnumerable());

    public static int CombineUnorderedHashes(IEnumerable<int> hashes)
    {
        if (hashes is null)
            return 0;
        var orderedHashes = hashes.OrderBy(h => h).ToList();
        return CombineOrderedHashes(orderedHashes);
    }

    public static int CombineUnorderedHashes(params int[] hashes) => CombineUnorderedHashes(hashes.AsEnumerable());
}

[ComVisible(false)]
public class HashEqualityComparer : IEqualityComparer<int>
{
    public bool Equals(int hash1, int hash2) => hash1 == hash2;
    public int GetHashCode(int hash) => hash;
}
