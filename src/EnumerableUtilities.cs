/*
 * Wraps a params array as a sequence, and runs an action on each item of a sequence in order.
 */
namespace Elnerex;

[ComVisible(false)]
public static class EnumerableUtilities
{
    public static IEnumerable<T> Create<T>(params T[] values) => values;

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
            action(item);
    }
}
