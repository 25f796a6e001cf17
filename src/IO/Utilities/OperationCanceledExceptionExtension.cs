/*
 * Turns a cancellation that was really a timeout into a TimeoutException, optionally wrapped by a
 * caller-supplied builder. Other cancellations return without throwing, so the caller can handle
 * them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
    public static class OperationCanceledExceptionExtension
    {
        public delegate Exception ExceptionBuilder(Exception exception);

        public static void ThrowHttpClientTimeoutIfRequired(this OperationCanceledException exception, CancellationToken cancellationToken = default, ExceptionBuilder exceptionBuilder = null)
        {
            if (exception is TaskCanceledException)
            {
                TimeoutException innerException = exception.InnerException as TimeoutException;
                // With no inner TimeoutException, a supplied token that was not cancelled means
                // the cancellation came from elsewhere, such as HttpClient's timeout, so a
                // TimeoutException is created.
                if (null == innerException && cancellationToken != default(CancellationToken) && !cancellationToken.IsCancellationRequested)
                {
                    innerException = new TimeoutException();
                }
                if (null != innerException)
                {
                    Exception customException = exceptionBuilder?.Invoke(innerException);

                    throw customException ?? innerException;
                }
            }
        }
    }
}
