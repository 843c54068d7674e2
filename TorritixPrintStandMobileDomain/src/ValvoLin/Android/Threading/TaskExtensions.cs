using System;
using System.Threading;
using System.Threading.Tasks;

namespace ValvoLin.Android.Threading
{
	/// <summary>
	/// Continuations that run on the caller's synchronization context (the UI thread when called
	/// from it), or on the current scheduler where the caller has none.
	/// </summary>
	public static class TaskExtensions
	{
		static TaskScheduler CallerScheduler {
			get {
				return SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext () : TaskScheduler.Current;
			}
		}

		public static Task ContinueOnCurrentThread (this Task task, Action<Task> continuation)
		{
			return task.ContinueWith (continuation, CallerScheduler);
		}

		public static Task<TResult> ContinueOnCurrentThread<TResult> (this Task task, Func<Task, TResult> continuation)
		{
			return task.ContinueWith (continuation, CallerScheduler);
		}

		public static Task ContinueOnCurrentThread<T> (this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith (continuation, CallerScheduler);
		}

		public static Task<TResult> ContinueOnCurrentThread<T, TResult> (this Task<T> task, Func<Task<T>, TResult> continuation)
		{
			return task.ContinueWith (continuation, CallerScheduler);
		}
	}
}
