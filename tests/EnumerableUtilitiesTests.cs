/*
 * Checks that Create yields its arguments in order and that ForEach calls the action once per
 * item.
 */
using Elnerex;

public class EnumerableUtilitiesTests
{
    [Fact]
    public void CreateAndForEach()
    {
        var seen = new List<string>();
        EnumerableUtilities.Create("a", "b").ForEach(seen.Add);
        Assert.Equal(new[] { "a", "b" }, seen);
    }
}
