// Stand-in for the profilers' stages of a data pipe: each makes a new pipe from the values of the one before. The
// remote side is the stand-in external storage, which runs in this process, so switching sides passes the values on.
using System;
using System.Threading;
using JetBrains.Common.Util.Remoting;
using JetBrains.Lifetimes;
using JetBrains.Util.Logging;

namespace JetBrains.Common.Util.DataPipes
{
  public static class DataPipeEx
  {
    public static IDataProvider<T> SwitchStreamRemote<T>(this IDataProvider<T> source, IRemoteComm comm) => source;

    public static IDataProvider<T> SwitchStreamLocal<T>(this IDataProvider<T> source) => source;

    /// <summary>The values go on from a thread of the pool, while the pipe's lifetime lasts.</summary>
    public static IDataProvider<T> ToThreadPool<T>(this IDataProvider<T> source, DataPipeLifetime lifetime) =>
      new Stage<T, T>(source, (value, next) => ThreadPool.QueueUserWorkItem(_ =>
      {
        if (lifetime.Lifetime.IsAlive)
          next(value);
      }));

    public static IDataProvider<TResult> Transform<T, TResult>(this IDataProvider<T> source, Func<T, TResult> transform) =>
      new Stage<T, TResult>(source, (value, next) => next(transform(value)));

    /// <summary>A value whose transformation throws is logged and goes no further.</summary>
    public static IDataProvider<TResult> TransformSafe<T, TResult>(this IDataProvider<T> source, Func<T, IExecutionController, TResult> transform) =>
      new Stage<T, TResult>(source, (value, next) =>
      {
        TResult result;
        try
        {
          result = transform(value, NullExecutionController.Instance);
        }
        catch (Exception exception)
        {
          Logger.LogException(exception);
          return;
        }
        next(result);
      });

    /// <summary>A value whose handler throws is logged.</summary>
    public static void SubscribeSafe<T>(this IDataProvider<T> source, Lifetime lifetime, Action<T> handler) =>
      source.Subscribe(lifetime, value => Logger.Catch(() => handler(value)));

    private sealed class Stage<T, TResult> : IDataProvider<TResult>
    {
      private readonly IDataProvider<T> mySource;
      private readonly Action<T, Action<TResult>> myPass;

      public Stage(IDataProvider<T> source, Action<T, Action<TResult>> pass)
      {
        mySource = source;
        myPass = pass;
      }

      public void Subscribe(Lifetime lifetime, Action<TResult> handler) => mySource.Subscribe(lifetime, value => myPass(value, handler));
    }
  }
}
