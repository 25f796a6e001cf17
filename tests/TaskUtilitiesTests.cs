/*
 * Covers the task helpers: tasks built from a value, a cancellation or an exception. It also
 * checks that only a fault created with the flag set is kept out of unobserved-exception
 * reporting.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using static Elnerex.IO.Utilities.TaskUtilities;

public class TaskUtilitiesTests
{
    [Fact]
    public async Task Tasks()
    {
        Assert.Equal(3, await CreateTaskFromObject(3));
        Assert.True(CreateCanceledTask<int>().IsCanceled);
        var token = new CancellationToken(true);
        // The canceled task carries the given token on the exception it throws.
        Assert.Equal(token, (await Assert.ThrowsAsync<TaskCanceledException>(() => CreateCanceledTask<int>(token))).CancellationToken);
        var ex = new IOException();
        // The awaited task rethrows the exact exception instance it was given.
        Assert.Same(ex, await Assert.ThrowsAsync<IOException>(() => CreateTaskFromException<int>(ex, true)));
    }

    [Fact]
    public void FaultObservedOnlyWhenHandled()
    {
        var seen = new List<Exception>();
        EventHandler<UnobservedTaskExceptionEventArgs> h = (s, e) => seen.AddRange(e.Exception.InnerExceptions);
        TaskScheduler.UnobservedTaskException += h;
        // The tasks are dropped unawaited; repeated collection and finalization makes the
        // unobserved one raise the scheduler event.
        var (handled, unhandled) = Drop();
        for (int i = 0; i < 3; i++)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        TaskScheduler.UnobservedTaskException -= h;
        // Only the task created without the flag reports its exception as unobserved.
        Assert.Contains(unhandled, seen);
        Assert.DoesNotContain(handled, seen);
    }

    /// <summary>
    /// Not inlined, so the dropped tasks leave no local references in the caller that could keep
    /// them reachable.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static (Exception, Exception) Drop()
    {
        Exception a = new IOException(), b = new IOException();
        CreateTaskFromException<int>(a, true);
        CreateTaskFromException<int>(b);
        return (a, b);
    }
}
