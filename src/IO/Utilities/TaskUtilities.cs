using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
    public static class TaskUtilities
    {
        // Creates a task from an object
        public static Task<T> CreateTaskFromObject<T>(T obj)
        {
            return Task.FromResult(obj);
        }
        
        // Creates a task that is already canceled
        public static Task<T> CreateCanceledTask<T>(CancellationToken cancellationToken)
        {
            // The token must already be cancelled, or FromCanceled throws.
            return Task.FromCanceled<T>(cancellationToken);
        }
        
        // Creates a task that is already canceled
        public static Task<T> CreateCanceledTask<T>()
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetCanceled();
            return tcs.Task;
        }
        
        // Creates a failed task from an exception
        public static Task<T> CreateTaskFromException<T>(Exception ex, bool handle = false)
        {
            Task<T> t = Task.FromException<T>(ex);
            // Reading Exception marks the fault as observed, so an unawaited task won't raise
            // UnobservedTaskException; the always-true predicate stops Handle from rethrowing.
            if (handle)
                t.Exception.Handle((e) => { return true; });
            return t;
        }
    }
}
