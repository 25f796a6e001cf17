using System.Threading;
using System.Windows.Forms;

namespace Elnerex.IO.Utilities
{
	/// <summary>
	/// Rest.Net does not expose a SynchronizationContext to its clients.
	/// This class works around that limitation by installing a WindowsFormsSynchronizationContext.
	/// </summary>
	public static class RestSyncronizationContext
	{
		#region Public Methods

		/// <summary>
		/// Return true if having a proper synchronization context, else false.
		/// </summary>
		public static bool VerifyCurrentSynchronizationContext()
		{
			return IsCorrectContext(SynchronizationContext.Current);
		}

		/// <summary>
		/// Dispose the installed windows forms synchronization context. 
		/// Use in conjunction with SetSynchronizationContext.
		/// </summary>
		public static void DisposeSynchronizationContext()
		{
			// The next SetSynchronizationContext or Post creates a new instance.
			if (_synchronizationContext != null)
			{
			   _synchronizationContext.Dispose();
			   if (SynchronizationContext.Current == _synchronizationContext)
			   {
				   SynchronizationContext.SetSynchronizationContext(null);
			   }
			   _synchronizationContext = null;
			}
		}

		/// <summary>
		/// Set the installed windows forms synchronization context.
		/// </summary>
		public static void SetSynchronizationContext()
		{
			// SynchronizationContext.Current is per thread, so this installs the context only on
			// the calling thread, and only when it has no Windows Forms context yet.
			if (!IsCorrectContext(SynchronizationContext.Current))
			{
				// Stops Windows Forms from installing its own context when a control is created on
				// this thread.
				WindowsFormsSynchronizationContext.AutoInstall = false;
				// Every thread that calls this shares the same static instance.
				SynchronizationContext.SetSynchronizationContext(SharedContext);
			}
		}

		/// <summary>
		/// Post the specified callback.
		/// </summary>
		public static void Post(SendOrPostCallback callback, object state = null)
		{
			// Posts to the shared instance whatever the calling thread's current context is.
			SharedContext.Post(callback, state);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Check if the specified sync context is of the expected type.
		/// </summary>
		private static bool IsCorrectContext(SynchronizationContext context)
		{
			return context is WindowsFormsSynchronizationContext;
		}

		#endregion

		#region Private Attributes

		/// <summary>
		/// The shared sync context, created again after DisposeSynchronizationContext.
		/// </summary>
		private static WindowsFormsSynchronizationContext SharedContext =>
			_synchronizationContext ?? (_synchronizationContext = new WindowsFormsSynchronizationContext());

		/// <summary>
		/// The specified sync context.
		/// </summary>
		private static WindowsFormsSynchronizationContext _synchronizationContext =
			new WindowsFormsSynchronizationContext();
		#endregion
	}
}
