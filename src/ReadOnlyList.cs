/*
 * Hands out one shared empty List per T, created on first use, as a read-only list.
 */
namespace Elnerex;

[ComVisible(false)]
public static class ReadOnlyList<T>
{
    public static IReadOnlyList<T> Empty()
    {
        return Instance.Value;
    }
    
    private static Lazy<IReadOnlyList<T>> Instance { get; } = new(() => new List<T>());
}
