/*
 * Runs the static synchronization-context helpers on their own STA thread: it verifies, installs
 * and posts to a context, then disposes it and installs another. The replacement is a new instance
 * that still runs posted callbacks.
 */
using System.Threading;
using System.Windows.Forms;
using static Elnerex.IO.Utilities.RestSyncronizationContext;

public class RestSyncronizationContextTests
{
    [Fact]
    public void InstallAndPost()
    {
        // Each flag starts opposite to its expected value, so a step the thread never reaches
        // fails the tuple assertion.
        bool before = true, after = false, ran = false, again = false;
        SynchronizationContext first = null, second = null;
        // Posted callbacks run only while Windows messages are pumped, so this pumps for up to 500
        // rounds of 10 ms, about five seconds, until the flag is set.
        void Wait(ref bool done)
        {
            for (int i = 0; i < 500 && !done; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
        var t = new Thread(() =>
        {
            before = VerifyCurrentSynchronizationContext();
            SetSynchronizationContext();
            after = VerifyCurrentSynchronizationContext();
            Post(_ => ran = true);
            Wait(ref ran);
            first = SynchronizationContext.Current;
            DisposeSynchronizationContext();
            SetSynchronizationContext();
            second = SynchronizationContext.Current;
            second.Post(_ => again = true, null);
            Wait(ref again);
        });
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        t.Join();
        Assert.Equal((false, true, true, true), (before, after, ran, again));
        Assert.NotSame(first, second);
    }
}
