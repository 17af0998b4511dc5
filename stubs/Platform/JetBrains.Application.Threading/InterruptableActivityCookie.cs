// Stand-in for the platform's check, made from inside an interruptable activity's work, of whether the activity is to
// stop: it throws OperationCanceledException when the condition of the activity running on the thread holds.
using System;
using JetBrains.Application.Progress;

namespace JetBrains.Application.Threading
{
  public static class InterruptableActivityCookie
  {
    [ThreadStatic] private static Func<bool> ourInterrupted;

    /// <summary>The progress, if any, is for reading only.</summary>
    public static void CheckAndThrow(IProgressIndicator progress)
    {
      if (ourInterrupted != null && ourInterrupted())
        throw new OperationCanceledException();
    }

    /// <summary>The condition is checked on this thread until the cookie is disposed.</summary>
    internal static IDisposable Create(Func<bool> interrupted)
    {
      var outer = ourInterrupted;
      ourInterrupted = interrupted;
      return JetBrains.DataFlow.Disposable.CreateAction(() => ourInterrupted = outer);
    }
  }
}
