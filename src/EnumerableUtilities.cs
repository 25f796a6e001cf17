namespace Elnerex;

[ComVisible(false)]
public static class EnumerableUtilities
{
    public static IEnumerable<T> Create<T>(params T[] values) => values;
}
