/*
 * Compares sequences either in order or as multisets, with an option to treat null like an empty
 * sequence, and hashes them consistently with those comparisons. EnumerableEqualityComparer picks
 * the ordered or unordered helpers from its properties. Unordered hashing sorts the item hashes
 * through HashUtilities, so item order cannot change the result.
 */
namespace Elnerex;

[ComVisible(false)]
public static class EnumerableEqualityUtilities
{
    public static bool Equals<Item>(IEnumerable<Item> items1, IEnumerable<Item> items2, IEqualityComparer<Item> comparer = null, bool nullAsEmpty = false)
    {
        var result = items1 == items2;
        // With nullAsEmpty, null versus empty, or both empty, counts as equal before any items are
        // compared.
        if (!result && nullAsEmpty)
            result = NullOrEmptyCollections(items1, items2);
            
        if (!result)
        {
            var itemComparer = comparer ?? EqualityComparer<Item>.Default;
            result = items1 is not null && items2 is not null &&
                        items1.SequenceEqual(items2, itemComparer);
        }
        return result;
    }

    public static bool UnorderedEquals<Item>(IEnumerable<Item> items1, IEnumerable<Item> items2, IEqualityComparer<Item> comparer = null, bool nullAsEmpty = false)
    {
        var result = items1 == items2;
        if (!result)
        {
            // Goes on when both are non-null, or when nullAsEmpty lets null stand for empty. The
            // count check then rejects null against a non-empty sequence.
            result = (items1 is not null && items2 is not null) ||
                     (nullAsEmpty && NullOrEmptyCollections(items1, items2));
            if (result)
            {
                var count1 = items1 is not null ? items1.Count() : 0;
                var count2 = items2?.Count() ?? 0;
                result = count1 == count2;
                if (result && count1 > 0)
                {
                    var itemComparer = comparer ?? EqualityComparer<Item>.Default;
                    bool[] usage = new bool[count2];    // Mark all resolved items to prevent dupliocate resolution
                    // Each item of items1 claims the first unclaimed equal item of items2, so
                    // duplicates must match in number. For example, {1,1,2} against {1,2,1} claims
                    // indexes 0, 2 and 1 and succeeds. {1,1} against {1,2} fails, because index 0
                    // is already used. items2 is enumerated again for every item of items1.
                    result = items1.All(i1 => 
                        items2.Select((i2, i2Index) => (item: i2, index: i2Index)).Any(kvp => {
                            var isMatch = !usage[kvp.index] && itemComparer.Equals(i1, kvp.item);
                            if (isMatch)
                                usage[kvp.index] = true;
                            return isMatch;
                        }));
                }
            }
        }
        return result;
    }

    public static bool NullOrEmptyCollections<Item>(IEnumerable<Item> items1, IEnumerable<Item> items2)
    {
        // True only when each side is null or empty.
        return ((items1 is null || !items1.Any()) && (items2?.Any() != true));
    }

    public static int GetHashCode<Item>(IEnumerable<Item> items, IEqualityComparer<Item> comparer = null)
    {
        if (items is null)
            return 0;
        var itemComparer = comparer ?? EqualityComparer<Item>.Default;
        var hash = new HashCode();
        // Each item is added through the comparer in sequence order, so position affects the hash.
        items.ForEach(item => hash.Add(item, itemComparer));
        return hash.ToHashCode();
    }

    public static int GetUnorderedHashCode<Item>(IEnumerable<Item> items, IEqualityComparer<Item> comparer = null)
    {
        if (items is null)
            return 0;
        var itemComparer = comparer ?? EqualityComparer<Item>.Default;
        var itemHashes = items.Select(item => itemComparer.GetHashCode(item)).ToList();
        return HashUtilities.CombineUnorderedHashes(itemHashes);
    }
}

[ComVisible(false)]
public class EnumerableEqualityComparer<Item> : IEqualityComparer<IEnumerable<Item>>
{
    public IEqualityComparer<Item> ItemComparer { get; set; }

    public bool UnorderedEquality { get; set; }

    public bool CountNullAsEmptyCollection { get; set; }

    public bool Equals(IEnumerable<Item> items1, IEnumerable<Item> items2)
    {
        var result = UnorderedEquality ?
            EnumerableEqualityUtilities.UnorderedEquals(items1, items2, ItemComparer, CountNullAsEmptyCollection) :
            EnumerableEqualityUtilities.Equals(items1, items2, ItemComparer, CountNullAsEmptyCollection);
        return result;
    }

    public int GetHashCode(IEnumerable<Item> items)
    {
        // Null and empty both hash to 0 here, matching Equals, which treats them as equal under
        // this option.
        if (CountNullAsEmptyCollection && items?.Any() != true)
            return 0;
        return UnorderedEquality ?
            EnumerableEqualityUtilities.GetUnorderedHashCode(items, ItemComparer) :
            EnumerableEqualityUtilities.GetHashCode(items, ItemComparer);
    }

    public static IEqualityComparer<IEnumerable<Item>> Default { get; } = new EnumerableEqualityComparer<Item>();
}
