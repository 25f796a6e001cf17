/*
 * Tests retry policies: exception filters combined with Or, a fixed retry count, the default
 * policy, and two jittered delay schedules.
 */
using System.Threading;
using Elnerex.IO.Utilities;

public class RetryPolicyTests
{
    [Fact]
    public async Task ExecuteAsync()
    {
        int n = 0;
        // WaitAndRetry(2) allows two retries after the first try, so a failure the filter accepts
        // is attempted three times before it is rethrown.
        var p = Policy.Handle<IOException>(e => e.Message == "r").Or(e => e is FormatException).WaitAndRetry(2);
        await Assert.ThrowsAsync<IOException>(() => p.ExecuteAsync<int>(() => { n++; throw new IOException("r"); }));
        Assert.Equal(3, n);
        n = 0;
        Assert.Equal(2, await p.ExecuteAsync(() => ++n < 2 ? throw new FormatException() : Task.FromResult(n)));
        n = 0;
        // An exception that no filter accepts is rethrown.
        await Assert.ThrowsAsync<InvalidOperationException>(() => p.ExecuteAsync(() => { n++; throw new InvalidOperationException(); }));
        var all = Policy.Handle<Exception>().WaitAndRetry(2);
        // Even a catch-all policy lets OperationCanceledException escape, and a token that is
        // already canceled ends in TaskCanceledException. Together these three calls make three
        // attempts.
        await Assert.ThrowsAsync<OperationCanceledException>(() => all.ExecuteAsync(() => { n++; throw new OperationCanceledException(); }));
        await Assert.ThrowsAsync<TaskCanceledException>(() => all.ExecuteAsync(() => { n++; throw new IOException(); }, new CancellationToken(true)));
        Assert.Equal(3, n);
    }

    [Fact]
    public async Task BuildDefault()
    {
        int n = 0;
        // The default policy retries until the third attempt succeeds. With a filter that rejects
        // the message "x", the second call fails after one attempt, which brings n to 4.
        Assert.Equal(3, await RetryPolicy.BuildDefault<IOException>().ExecuteAsync(() => ++n < 3 ? throw new IOException() : Task.FromResult(n)));
        await Assert.ThrowsAsync<IOException>(() => RetryPolicy.BuildDefault<IOException>(e => e.Message == "r").ExecuteAsync(() => { n++; throw new IOException("x"); }));
        Assert.Equal(4, n);
    }

    [Fact]
    public void Jitter()
    {
        var slot = TimeSpan.FromMilliseconds(100);
        // Each full-jitter delay i lies in [0, 100·2^(i+1)) ms; for example, the third delay is
        // under 800 ms.
        var f = RetryPolicy.FullJitter(4, slot).Select(t => t.TotalMilliseconds).ToList();
        Assert.Equal(4, f.Count);
        Assert.All(f.Select((t, i) => t >= 0 && t < 100 << (i + 1)), Assert.True);
        // The slot of 100 ms is prepended as a seed. Each decorrelated delay is then at least the
        // slot and at most three times the one before it, so the first is at most 300 ms.
        var d = RetryPolicy.DecorrelatedJitter(5, slot).Select(t => t.TotalMilliseconds).Prepend(100).ToList();
        Assert.Equal(6, d.Count);
        Assert.All(d.Zip(d.Skip(1), (a, b) => b >= 100 && b <= 3 * a), Assert.True);
    }
}
