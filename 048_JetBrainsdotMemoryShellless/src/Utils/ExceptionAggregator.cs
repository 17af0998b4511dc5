/*
 * Runs a chain of actions, each guarded so that a failure is recorded instead of stopping the
 * chain, and gathers the failures into one AggregateException at the end. Each call returns the
 * same instance, so calls can be chained and then ended with ThrowIfAny or ToException.
 * TryAndReturn keeps its result in a shared slot that the next TryWithLastResult reads.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemory.Shellless.Utils
{
  public sealed class ExceptionAggregator
  {
    private static readonly ILogger ourLogger = Logger.GetLogger (typeof (ExceptionAggregator));

    [NotNull] private readonly Action<Exception> myLogError;
    [NotNull] private readonly List<Exception> myExceptions = new List<Exception> (capacity: 4);

    /// <summary>
    /// Holds the value from the latest TryAndReturn, or null if that call failed; TryWithLastResult
    /// reads it.
    /// </summary>
    private object myLastResult;

    public ExceptionAggregator ([NotNull] Action<Exception> logError)
    {
      myLogError = logError ?? throw new ArgumentNullException (nameof(logError));
    }

    public ExceptionAggregator()
    {
      myLogError = Empty.Action<Exception>();
    }

    public bool IsEmpty => myExceptions.Count == 0;

    #region Try

    [NotNull]
    public ExceptionAggregator Try ([NotNull, InstantHandle] Action action)
    {
      if (action == null)
        throw new ArgumentNullException (nameof(action));

      try
      {
        action();
      }
      catch (AggregateException ex)
      {
        Catch (ex);
      }
      catch (Exception ex)
      {
        myLogError (ex);
        Catch (ex);
      }

      return this;
    }

    [NotNull]
    public ExceptionAggregator TryAndReturn<TResult> ([NotNull, InstantHandle] Func<TResult> func)
    {
      if (func == null)
        throw new ArgumentNullException (nameof(func));

      try
      {
        myLastResult = func();
      }
      catch (AggregateException ex)
      {
        // Cleared so that a following TryWithLastResult cannot see the result of an earlier,
        // successful call.
        myLastResult = null;
        Catch (ex);
      }
      catch (Exception ex)
      {
        myLastResult = null;
        myLogError (ex);
        Catch (ex);
      }

      return this;
    }

    [NotNull]
    public ExceptionAggregator TryWithLastResult<TLastResult> ([NotNull, InstantHandle] Action<TLastResult> action)
    {
      if (action == null)
        throw new ArgumentNullException (nameof(action));

      // The cast runs inside the lambda passed to Try, so a failing cast is recorded like any
      // other failure.
      return Try (() => action ((TLastResult) myLastResult));
    }

    #endregion

    [NotNull]
    public ExceptionAggregator ThrowIfAny()
    {
      // The collected list is not cleared, so a later ThrowIfAny throws these exceptions again.
      if (myExceptions.Count > 0)
        throw new AggregateException (myExceptions);

      return this;
    }

    [NotNull]
    public ExceptionAggregator Catch ([NotNull] Exception exception)
    {
      if (exception == null)
        throw new ArgumentNullException (nameof(exception));

      ourLogger.Error (exception);
      myExceptions.Add (exception);

      return this;
    }

    [NotNull]
    public ExceptionAggregator Catch ([NotNull] AggregateException aggregateException)
    {
      if (aggregateException == null)
        throw new ArgumentNullException (nameof(aggregateException));

      myExceptions.AddRange (aggregateException.InnerExceptions);

      return this;
    }

    [CanBeNull]
    public AggregateException ToException() => myExceptions.Count > 0 ? new AggregateException (myExceptions) : null;
  }
}
