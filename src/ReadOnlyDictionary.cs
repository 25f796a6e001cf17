/*
 * Hands out one shared empty SortedList per TKey/TValue pair, created on first use, as a read-only
 * dictionary.
 */
namespace Elnerex;

[ComVisible(false)]
public static class ReadOnlyDictionary<TKey, TValue>
{
    public static IReadOnlyDictionary<TKey, TValue> Empty()
    {
        return Instance.Value;
    }

    private static Lazy<IReadOnlyDictionary<TKey, TValue>> Instance { get; } = new(() => new SortedList<TKey, TValue>());
}
