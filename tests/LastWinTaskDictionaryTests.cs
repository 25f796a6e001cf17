/*
 * Runs keyed actions through LastWinTaskDictionary. A new action for a key cancels the earlier one
 * for that key, other keys are untouched, and CancelAllActionTasks cancels everything still
 * running.
 */
using System.Threading;
using Elnerex.IO.Utilities;

public class LastWinTaskDictionaryTests
{
    /// <summary>
    /// A delay of -1 ms waits forever, so such a task ends only by being cancelled through its
    /// token.
    /// </summary>
    static async Task<int> After(int ms, int v, CancellationToken ct)
    {
        await Task.Delay(ms, ct);
        return v;
    }

    [Fact]
    public async Task LastWins()
    {
        using var d = new LastWinTaskDictionary<int, int>();
        var t1 = d.RunActionTask(1, ct => After(-1, 1, ct));
        var t2 = d.RunActionTask(1, ct => After(-1, 2, ct));
        var t3 = d.RunActionTask(1, ct => After(10, 3, ct));
        var other = d.RunActionTask(2, ct => After(10, 4, ct));
        // t3 replaces t1 and t2 for key 1 and finishes with 3, while key 2 runs on its own.
        Assert.Equal(3, await t3);
        Assert.Equal(4, await other);
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => t1);
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => t2);
        // An action that faults passes its exception through unchanged.
        await Assert.ThrowsAsync<IOException>(() => d.RunActionTask(1, ct => Task.FromException<int>(new IOException())));
        // An action cancelled by a token of its own still ends as Canceled; WhenAny waits without
        // rethrowing.
        var foreign = d.RunActionTask(1, ct => Task.FromCanceled<int>(new CancellationToken(true)));
        await Task.WhenAny(foreign);
        Assert.True(foreign.IsCanceled);
        var tasks = new[] { d.RunActionTask(1, ct => After(-1, 1, ct)), d.RunActionTask(2, ct => After(-1, 2, ct)) };
        d.CancelAllActionTasks();
        foreach (var t in tasks)
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => t);
    }
}
