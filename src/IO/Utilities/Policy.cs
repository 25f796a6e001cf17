/*
 * Small retry-policy builder: Handle starts a PolicyBuilder with a predicate that matches an
 * exception type, optionally filtered further. Or adds more predicates, and WaitAndRetry passes
 * the collected predicates and a sequence of wait times to RetryPolicy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Elnerex.IO.Utilities
{
    public class Policy
    {
        [SuppressMessage("Microsoft.Security", "CA2103:ReviewImperativeSecurity")]
        public static PolicyBuilder Handle<TException>(Func<TException, Boolean> exceptionPredicate) where TException : Exception
        {
            // The pattern match checks the type and hands the predicate a typed exception, so the
            // predicate is never called with other exception types.
            return new PolicyBuilder(exception => exception is TException ex && exceptionPredicate(ex));
        }

        [SuppressMessage("Microsoft.Security", "CA2103:ReviewImperativeSecurity")]
        public static PolicyBuilder Handle<TException>() where TException : Exception
        {
            return new PolicyBuilder(exception => exception is TException);
        }
    }

    public class PolicyBuilder
    {
        private IList<Func<Exception, Boolean>> m_exceptionPredicates = new List<Func<Exception, Boolean>>();

        internal PolicyBuilder(Func<Exception, Boolean> exceptionPredicate)
        {
            Or(exceptionPredicate);
        }

        public PolicyBuilder Or(Func<Exception, bool> exceptionPredicate)
        {
            m_exceptionPredicates.Add(exceptionPredicate);
            return this;
        }

        public RetryPolicy WaitAndRetry(Int32 retryCount = 1)
        {
            // Default: one retry with no wait.
            return WaitAndRetry(retryCount, (attempt) => TimeSpan.FromSeconds(0));
        }

        public RetryPolicy WaitAndRetry(Int32 retryCount, Func<Int32, TimeSpan> sleepDurationProvider)
        {
            // Attempt numbers run from 1 to retryCount; for example, 3 gives durations for
            // attempts 1, 2 and 3. Select is deferred, so the provider runs only when the sequence
            // is enumerated, and a negative count throws.
            var sleepDurations = Enumerable.Range(1, retryCount).Select(sleepDurationProvider);
            return WaitAndRetry(sleepDurations);
        }

        public RetryPolicy WaitAndRetry(IEnumerable<TimeSpan> sleepDurations)
        {
            return new RetryPolicy(m_exceptionPredicates, sleepDurations);
        }
    }
}
