// Stand-in for the platform's logging of what asynchronous work and functions throw.
using System;
using System.Threading.Tasks;

namespace JetBrains.Util.Logging
{
  public static class LoggerAsyncEx
  {
    extension(Logger)
    {
      /// <summary>Runs the function; what it throws is logged and gives the default, but a cancellation is thrown on.</summary>
      public static T CatchButOperationCanceledException<T>(Func<T> function)
      {
        try
        {
          return function();
        }
        catch (OperationCanceledException)
        {
          throw;
        }
        catch (Exception exception)
        {
          Logger.LogException(exception);
          return default(T);
        }
      }

      /// <summary>Starts the asynchronous work without waiting for it; what it throws, but a cancellation, is logged.</summary>
      public static void CatchAsyncNoAwait(Func<Task> work)
      {
        Task task;
        try
        {
          task = work();
        }
        catch (Exception exception)
        {
          Logger.LogException(exception);
          return;
        }
        task.ContinueWith(done =>
        {
          if (done.IsFaulted && !(done.Exception?.GetBaseException() is OperationCanceledException))
            Logger.LogException(done.Exception.GetBaseException());
        }, TaskContinuationOptions.ExecuteSynchronously);
      }
    }
  }
}
