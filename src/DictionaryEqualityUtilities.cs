/*
 * Compares dictionaries by content, ignoring enumeration order, and hashes them so that equal
 * contents give equal hashes. The static helpers do the work. DictionaryEqualityComparer only
 * forwards its comparer properties to them. Hashing goes through KeyValuePairEqualityComparer and
 * EnumerableEqualityUtilities.GetUnorderedHashCode.
 */
namespace Elnerex;

[ComVisible(false)]
public static class DictionaryEqualityUtilities
{
    public static bool Equals<Key, Value>(IDictionary<Key, Value> items1, IDictionary<Key, Value> items2, IEqualityComparer<Value> valueComparer = null)
    {
        // The same reference, including both null, is equal at once, while one null against one
        // non-null is unequal.
        var result = items1 == items2;
        if (!result)
        {
            valueComparer ??= EqualityComparer<Value>.Default;
            // Equal counts plus every key of items1 found in items2 means both hold the same keys.
            // Lookups use items2's own key matching, and only values go through valueComparer.
            result = items1 is not null && items2 is not null &&
                     items1.Count() == items2.Count() &&
                     items1.All(kvp1 =>
                         items2.TryGetValue(kvp1.Key, out Value value2) &&
                         valueComparer.Equals(kvp1.Value, value2));
        }
        return result;
    }

    public static int GetHashCode<Key, Value>(IDictionary<Key, Value> items, IEqualityComparer<Key> keyComparer = null, IEqualityComparer<Value> valueComparer = null)
    {
        if (items is null)
            return 0;
        // With no key comparer given, a Dictionary argument lends its own Comparer, so hashing
        // follows how its keys are matched.
        keyComparer ??= (items as Dictionary<Key, Value>)?.Comparer;
        KeyValuePairEqualityComparer<Key, Value> comparer = new()
        {
            KeyComparer = keyComparer,
            ValueComparer = valueComparer
        };
        // Pair hashes are sorted before combining, so the same pairs in any order hash alike.
        return EnumerableEqualityUtilities.GetUnorderedHashCode(items, comparer);
    }
}

[ComVisible(false)]
public class DictionaryEqualityComparer<Key, Value> : IEqualityComparer<IDictionary<Key, Value>>
{
    public IEqualityComparer<Key> KeyComparer { get; set; }
    public IEqualityComparer<Value> ValueComparer { get; set; }

    public bool Equals(IDictionary<Key, Value> items1, IDictionary<Key, Value> items2)
    {
        return DictionaryEqualityUtilities.Equals(items1, items2, ValueComparer);
    }

    public int GetHashCode(IDictionary<Key, Value> items)
    {
        return DictionaryEqualityUtilities.GetHashCode(items, KeyComparer, ValueComparer);
    }

    /// <summary>
    /// A shared instance with null comparers, which fall back to default equality.
    /// </summary>
    public static IEqualityComparer<IDictionary<Key, Value>> Default = new DictionaryEqualityComparer<Key, Value>();
}

[ComVisible(false)]
public class KeyValuePairEqualityComparer<Key, Value> : IEqualityComparer<KeyValuePair<Key, Value>>
{
    public IEqualityComparer<Key> KeyComparer { get; set; }
    public IEqualityComparer<Value> ValueComparer { get; set; }

    public bool Equals(KeyValuePair<Key, Value> kvp1, KeyValuePair<Key, Value> kvp2)
    {
        var keyComparer = KeyComparer ?? EqualityComparer<Key>.Default;
        var valueComparer = ValueComparer ?? EqualityComparer<Value>.Default;
        return keyComparer.Equals(kvp1.Key, kvp2.Key) &&
                valueComparer.Equals(kvp1.Value, kvp2.Value);
    }

    public int GetHashCode(KeyValuePair<Key, Value> kvp)
    {
        var hash = new HashCode();
        // HashCode.Add uses the value's own hash when the comparer property is null.
        hash.Add(kvp.Key, KeyComparer);
        hash.Add(kvp.Value, ValueComparer);
        return hash.ToHashCode();
    }

    public static IEqualityComparer<KeyValuePair<Key, Value>> Default = new KeyValuePairEqualityComparer<Key, Value>();
}
