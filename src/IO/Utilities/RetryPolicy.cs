using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
	/// <summary>
	/// Add normal policy.
	/// </summary>
	public class RetryPolicy : Policy
	{
		// See https://msdn.microsoft.com/en-us/library/dn451026(v=vs.110).aspx
		// See https://docs.microsoft.com/en-us/azure/architecture/patterns/retry

		#region Public Constants

		/// <summary>
		/// Default maximum number of retries.
		/// </summary>
		public const int cMaxRetries = 4;

		/// <summary>
		/// Default duration of a single retry, in millisecond.
		/// </summary>
		public const int cTimeSlot_ms = 100;

		#endregion

		#region Constructors
		/// <summary>
		/// Ctor takes a list of exceptions to handle and the sleep durations of a retry policy.
		/// </summary>
		internal RetryPolicy(IList<Func<Exception, bool>> exceptionPredicates,
		                     IEnumerable<TimeSpan> sleepDurations)
		{
			// Both arguments are required; either one being null throws before any field is set.
			if (exceptionPredicates == null || sleepDurations == null)
			{
				throw new ArgumentException();
			}

			m_exceptionPredicates = exceptionPredicates;
			m_sleepDurations = sleepDurations;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Calculates and returns the sleep durations using the "full jitter" approach.
		/// </summary>
		/// <param name="maxRetries">Maximum amount of retries.</param>
		/// <param name="timeSlot">Duration of a single retry, in millisecond.</param>
		public static IEnumerable<TimeSpan> FullJitter(int maxRetries, TimeSpan timeSlot)
		{
			// See https://aws.amazon.com/fr/blogs/architecture/exponential-backoff-and-jitter/

			Random jitterer = new Random();
			// attempt is incremented before the body runs, so the exponent goes from 1 to
			// maxRetries. With a 100 ms slot and 4 retries, the upper bounds are 200, 400, 800 and
			// 1600 ms. Zero or a negative count yields no waits.
			int attempt = 0;
			double seed = timeSlot.TotalMilliseconds;

			while (attempt++ < maxRetries)
			{
				// NextDouble is in [0, 1), so any single wait can be close to zero.
				double nextSleep = Math.Pow(2, attempt) * seed * jitterer.NextDouble();
				yield return TimeSpan.FromMilliseconds(nextSleep);
			}
		}

		/// <summary>
		/// Calculates and returns the sleep durations using the "decorrelated jitter" approach.
		/// </summary>
		/// <param name="maxRetries">Maximum amount of retries.</param>
		/// <param name="timeSlot">Duration of a single retry, in millisecond.</param>
		public static IEnumerable<TimeSpan> DecorrelatedJitter(int maxRetries, TimeSpan timeSlot)
		{
			// See https://aws.amazon.com/fr/blogs/architecture/exponential-backoff-and-jitter/

			Random jitterer = new Random();
			double seed = timeSlot.TotalMilliseconds;
			double current = seed;

			for (int attempt = 0; attempt < maxRetries; ++attempt)
			{
				// Each wait is at least the seed and at most three times the previous one. With a
				// seed of 100 and draws of 0.5 then 0.2, the waits are max(100, 150) = 150, then
				// max(100, 90) = 100.
				current = Math.Max(seed, current * 3 * jitterer.NextDouble());
				yield return TimeSpan.FromMilliseconds(current);
			}
		}

		/// <summary>
		/// Executes asynchronously the specified delegate with this policy.
		/// </summary>
		public async Task<T> ExecuteAsync<T>(Func<Task<T>> action, CancellationToken? cancellationToken = null)
		{
			T res = default;

			// A fresh enumeration per call gives each execution its own random waits. The number
			// of waits is the retry budget, so there are at most waits + 1 attempts, and an empty
			// sequence means a single attempt.
			IEnumerator<TimeSpan> sleepEnumerator = m_sleepDurations.GetEnumerator();
			bool again = false;
			do
			{
				try
				{
					res = await action();
					again = false;
				}
				catch (OperationCanceledException)
				{
					// Propagate cancellation.
					throw;
				}
				catch (Exception e)
				{
					// Check if the exception thrown is registered as one to act upon.
					// If so, and retries are left, delay the thread.
					Func<Exception, bool> predicate = m_exceptionPredicates.FirstOrDefault(p => p(e));
					// The predicates are checked before MoveNext, so an unhandled exception does
					// not consume a wait. Cancellation exceptions are caught above and never
					// retried, even when a predicate matches them.
					again = predicate != null && sleepEnumerator.MoveNext();
					if (again)
					{
						TimeSpan next = sleepEnumerator.Current;
						// The token only cuts the delay short, which throws a cancellation out of
						// this method; it is not passed to the action.
						await Task.Delay(next, cancellationToken ?? CancellationToken.None);
					}
					// Exception thrown isn't handled or retries have been exhausted.
					else
					{
						throw;
					}
				}
			} while (again);

			// Every failure path rethrows, so default(T) is never returned for a failed run.
			return res;
		}

		/// <summary>
		/// Executes asynchronously the specified delegate with this policy.
		/// </summary>
		public async Task ExecuteAsync(Func<Task> action, CancellationToken? cancellationToken = null)
		{
			// This follows the same retry and cancellation rules as the generic overload.
			IEnumerator<TimeSpan> sleepEnumerator = m_sleepDurations.GetEnumerator();
			bool again = false;
			do
			{
				try
				{
					await action();
					again = false;
				}
				catch (OperationCanceledException)
				{
					// Propagate cancellation.
					throw;
				}
				catch (Exception e)
				{
					// Check if the exception thrown is registered as one to act upon.
					// If so, and retries are left, delay the thread.
					Func<Exception, bool> predicate = m_exceptionPredicates.FirstOrDefault(p => p(e));
					again = predicate != null && sleepEnumerator.MoveNext();
					if (again)
					{
						TimeSpan next = sleepEnumerator.Current;
						await Task.Delay(next, cancellationToken ?? CancellationToken.None);
					}
					// Exception thrown isn't handled or retries have been exhausted.
					else
					{
						throw;
					}
				}
			} while (again);
		}

		/// <summary>
		/// Builds a default retry policy.
		/// </summary>
		/// <typeparam name="TException">Type of exception to handle for retries.</typeparam>
		/// <param name="exceptionPredicate">The exception condition to handle for retries.</param>
		public static RetryPolicy BuildDefault<TException>(Func<TException, bool> exceptionPredicate)
			where TException : Exception
		{
			// With the defaults there are up to 4 retries, so 5 attempts in all, and each wait is
			// at least 100 ms.
			return Policy.Handle(exceptionPredicate).
				WaitAndRetry(DecorrelatedJitter(cMaxRetries, TimeSpan.FromMilliseconds(cTimeSlot_ms)));
		}

		/// <summary>
		/// Builds a default retry policy.
		/// </summary>
		/// <typeparam name="TException">Type of exception to handle for retries.</typeparam>
		public static RetryPolicy BuildDefault<TException>() where TException : Exception
		{
			return Policy.Handle<TException>().
				WaitAndRetry(DecorrelatedJitter(cMaxRetries, TimeSpan.FromMilliseconds(cTimeSlot_ms)));
		}

		#endregion

		#region Private Attributes
		/// <summary>
		/// List of exceptions to repeat the operation for when repetition is needed.
		/// </summary>
		private readonly IList<Func<Exception, bool>> m_exceptionPredicates;

		/// <summary>
		/// List of sleep durations between retries.
		/// </summary>
		private readonly IEnumerable<TimeSpan> m_sleepDurations;

		#endregion
	}
}
