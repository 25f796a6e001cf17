/*
 * Writes an AtomicValue<int> inside one thread-pool task and checks that a second task reads back
 * the same value.
 */
using Elnerex;

public class AtomicValueTests
{
    [Fact]
    public async Task WrittenOnOneThreadReadOnAnother()
    {
        var v = new AtomicValue<int>();
        await Task.Run(() => v.Value = 7);
        Assert.Equal(7, await Task.Run(() => v.Value));
    }
}
