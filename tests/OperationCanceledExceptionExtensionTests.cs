/*
 * Checks when a TaskCanceledException is turned into a TimeoutException: when it has an inner
 * timeout, or when the token passed in was not canceled.
 */
using System.Threading;
using Elnerex.IO.Utilities;

public class OperationCanceledExceptionExtensionTests
{
    [Fact]
    public void ThrowHttpClientTimeoutIfRequired()
    {
        var live = new CancellationTokenSource().Token;
        Assert.Throws<TimeoutException>(() => new TaskCanceledException().ThrowHttpClientTimeoutIfRequired(live));
        Assert.Throws<TimeoutException>(() => new TaskCanceledException("", new TimeoutException()).ThrowHttpClientTimeoutIfRequired());
        // The factory receives the TimeoutException, and its result is thrown in its place.
        Assert.IsType<TimeoutException>(Assert.Throws<IOException>(() => new TaskCanceledException().ThrowHttpClientTimeoutIfRequired(live, e => new IOException("", e))).InnerException);
        // None of these throw: a canceled token means real cancellation, and so do no token with
        // no inner timeout, or a plain OperationCanceledException.
        new TaskCanceledException().ThrowHttpClientTimeoutIfRequired(new CancellationToken(true));
        new TaskCanceledException().ThrowHttpClientTimeoutIfRequired();
        new OperationCanceledException().ThrowHttpClientTimeoutIfRequired(live);
    }
}
