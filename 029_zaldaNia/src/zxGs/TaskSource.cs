/*
 * Wraps a TaskCompletionSource<T>, so callers complete a Task<T> through SetResult, SetCanceled or
 * SetException and read it from Completion. The Try forms ignore an already completed task. Static
 * helpers build finished tasks, start work and chain continuations. Then and ThenAsync hand back a
 * TaskSource whose Completion follows the chain.
 */
using System;
using System.Threading.Tasks;

namespace zxGs
{
	internal class TaskSource<T>
	{
		private TaskCompletionSource<T> completionSource;

		internal static Task<T> FromResult(T result)
		{
			TaskCompletionSource<T> source = new TaskCompletionSource<T>();
			source.SetResult(result);
			return source.Task;
		}

		internal static Task<T> Run(Func<T> function)
		{
			// StartNew uses TaskScheduler.Current, which inside a task running on another
			// scheduler is that scheduler rather than the thread pool.
			return Task.Factory.StartNew<T>(function);
		}

		internal static void ContinueWith(Task task, Action<Task> continuation)
		{
			// The continuation task is discarded, so a failure inside it is not observed here.
			task.ContinueWith(continuation);
		}

		internal static TaskSource<TResult> Then<TSource, TResult>(Task<TSource> task, Func<TSource, TResult> continuation)
		{
			TaskSource<TResult> source = new TaskSource<TResult>();
			// Both Then and ThenAsync schedule with FromCurrentSynchronizationContext, which
			// throws InvalidOperationException when called on a thread without a current
			// SynchronizationContext.
			task.ContinueWith(previous =>
			{
				if (previous.IsCanceled)
				{
					// On cancel or fault the continuation still runs, with default(TSource), and
					// its return is discarded. The result then copies the first task's state. For
					// example, a faulted Task<string> calls continuation(null), and the result
					// faults with previous.Exception.
					continuation(default(TSource));
					source.SetCanceled();
					return;
				}
				if (previous.IsFaulted)
				{
					continuation(default(TSource));
					source.SetException(previous.Exception);
					return;
				}
				source.SetResult(continuation(previous.Result));
			}, TaskScheduler.FromCurrentSynchronizationContext());
			return source;
		}

		internal static TaskSource<TResult> ThenAsync<TSource, TResult>(Task<TSource> task, Func<TSource, Task<TResult>> continuation)
		{
			TaskSource<TResult> source = new TaskSource<TResult>();
			Action<Task<TResult>> complete = next =>
			{
				if (next.IsCanceled)
				{
					source.SetCanceled();
					return;
				}
				if (next.IsFaulted)
				{
					source.SetException(next.Exception);
					return;
				}
				source.SetResult(next.Result);
			};
			task.ContinueWith(previous =>
			{
				// Failure of the first task is not passed on: the continuation gets
				// default(TSource), and only the task it returns decides the outcome.
				TSource value = (previous.IsCanceled || previous.IsFaulted) ? default(TSource) : previous.Result;
				continuation(value).ContinueWith(complete, TaskScheduler.FromCurrentSynchronizationContext());
			}, TaskScheduler.FromCurrentSynchronizationContext());
			return source;
		}

		internal TaskSource()
		{
			this.completionSource = new TaskCompletionSource<T>();
		}

		/// <summary>
		/// Throws InvalidOperationException if the task is already completed, whereas the Try forms
		/// then have no effect.
		/// </summary>
		internal void SetResult(T result)
		{
			this.completionSource.SetResult(result);
		}

		internal void SetCanceled()
		{
			this.completionSource.SetCanceled();
		}

		internal void SetException(Exception exception)
		{
			this.completionSource.SetException(exception);
		}

		internal void TrySetResult(T result)
		{
			this.completionSource.TrySetResult(result);
		}

		internal void TrySetCanceled()
		{
			this.completionSource.TrySetCanceled();
		}

		internal void TrySetException(Exception exception)
		{
			this.completionSource.TrySetException(exception);
		}

		internal Task<T> Completion
		{
			get
			{
				return this.completionSource.Task;
			}
		}
	}
}
