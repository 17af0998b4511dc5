// Stand-in for the platform's test of whether an exception tells of a cancellation.
using System;

namespace JetBrains.Util
{
  public static class ExceptionCanceledEx
  {
    /// <summary>True for a cancellation, also one wrapped in an aggregate or an inner exception.</summary>
    public static bool IsOperationCanceled(this Exception exception)
    {
      for (var current = exception; current != null; current = current.InnerException)
      {
        if (current is OperationCanceledException)
          return true;
        if (current is AggregateException aggregate && aggregate.InnerExceptions.Count == 1)
          return aggregate.InnerExceptions[0].IsOperationCanceled();
      }
      return false;
    }
  }
}
