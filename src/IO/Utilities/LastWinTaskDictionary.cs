using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
	/// <summary>
	/// Maintain a list of related tasks, based on an ID (key), with 
	/// constraint that only the last one will be completed.
	/// </summary>
	/// <typeparam name="TKey">Task unique identifier.</typeparam>
	/// <typeparam name="TResult">Task return type.</typeparam>
	public class LastWinTaskDictionary<TKey, TResult> : IDisposable
	{
		/// <summary>
		/// Delegate for the action to be run inside the task chain.
		/// </summary>
		/// <param name="cancellationToken">An external cancellation token.</param>
		public delegate Task<TResult> ActionDelegate(CancellationToken cancellationToken);

		#region Public Methods
	
		/// <summary>
		/// Run the action encapsulated inside a task, that belongs to a chain of tasks 
		/// labeled with the same actionId, and only the last one of the chain will be completed.
		/// </summary>
		/// <param name="actionId">The action identifier that is related to an action task.</param>
		/// <param name="actionToChain">The action to execute inside a task chain.</param>
		/// <param name="cancellationToken">An external cancellation token.</param>
		public Task<TResult> RunActionTask(TKey actionId, ActionDelegate actionToChain,
											 CancellationToken cancellationToken = default(CancellationToken))
		{
			Task<TResult> prevTask = null;
			CancellationTokenSource tokenSource;
			Task<TResult> actionTask = null;
			lock (m_lock)
			{
				// Each call gets its own linked source, so the external token or a newer call for
				// the same key cancels only this action.
				tokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
				// Read once here, because the source may be disposed before the continuations run.
				CancellationToken token = tokenSource.Token;
				if (m_tasks.TryGetValue(actionId, out Tuple<Task<TResult>, CancellationTokenSource> tuple))
				{
					prevTask = tuple.Item1;
					// Cancelling only signals the previous action's token; that action still has
					// to observe it. The new action starts after the previous task ends in any
					// state, so actions for one key never overlap.
					tuple.Item2.Cancel();
					// node_1 => node_2 => node_3
					// node_2 is not resolved when node_3 is created, we need to create a node_4 after node_2 instead of node_3
					actionTask = prevTask.ContinueWith(pt => actionToChain(token)).Unwrap();
				}
				//if we do not have the related task in the list, enqueue directly
				else
				{
					// With no predecessor, the action runs synchronously up to its first await
					// while m_lock is held.
					actionTask = actionToChain(token);
				}

				// Detach from the dictionary when it is completed
				actionTask = actionTask.ContinueWith(r =>
				{
					lock (m_lock)
					{
						// Removes the entry only if it still belongs to this call, because a newer
						// call may already have replaced it.
						if (m_tasks.TryGetValue(actionId, out Tuple<Task<TResult>, CancellationTokenSource> tuple2)
							&& ReferenceEquals(tuple2.Item2, tokenSource))
						{
							m_tasks.Remove(actionId);
						}
						Task<TResult> ret;
						if (r.IsFaulted)
						{
							// Surfaces the first inner exception rather than the
							// AggregateException.
							ret = TaskUtilities.CreateTaskFromException<TResult>(r.Exception.InnerException, false);
						}
						else if (r.IsCanceled)
						{
							// The action may end cancelled by a token other than this source's.
							ret = tokenSource.IsCancellationRequested ?
								TaskUtilities.CreateCanceledTask<TResult>(token) :
								TaskUtilities.CreateCanceledTask<TResult>();
						}
						else
						{
							ret = TaskUtilities.CreateTaskFromObject(r.Result);
						}
						// The source is disposed once this action has finished. Dispose below also
						// disposes the sources of entries that are still present.
						tokenSource.Dispose();
						return ret;
					}
				})
				.Unwrap();

				// Add it to the list
				m_tasks[actionId] = Tuple.Create(actionTask, tokenSource);
			}

			return actionTask;
		}

		/// <summary>
		/// Cancel all the pending tasks.
		/// </summary>
		/// <remarks>
		/// Cancellation is cooperative, tasks needs to implement cancellation logic.
		/// </remarks>
		public void CancelAllActionTasks()
		{
			lock (m_lock)
			{
				foreach (KeyValuePair<TKey, Tuple<Task<TResult>, CancellationTokenSource>> pair in m_tasks)
				{
					// This only cancels. Entries stay until their own continuations remove them.
					pair.Value.Item2.Cancel();
				}
			}
		}

		/// <summary>
		/// See the IDisposable interface.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The real dispose method.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (m_lock)
				{
					foreach (KeyValuePair<TKey, Tuple<Task<TResult>, CancellationTokenSource>> pair in m_tasks)
					{
						// These would have already been canceled or could have completed.
						// But since we don't keep track of which is done anymore, we'll need to dispose it here. 
						pair.Value.Item2.Dispose();
					}
					// Tasks are neither awaited nor cancelled here; only their token sources are
					// disposed.
					m_tasks.Clear();
				}
			}
		}

		#endregion

		#region Private Attributes

		/// <summary>
		/// Guard object for locking purpose.
		/// </summary>
		private readonly object m_lock = new object();

		/// <summary>
		/// Hold a chain of related tasks on unique id.
		/// </summary>
		private Dictionary<TKey, Tuple<Task<TResult>, CancellationTokenSource>> m_tasks =
			new Dictionary<TKey, Tuple<Task<TResult>, CancellationTokenSource>>();
		
		#endregion
	}
}
