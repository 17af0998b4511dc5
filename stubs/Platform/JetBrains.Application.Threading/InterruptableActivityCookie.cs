// Stand-in for the platform's check, made from inside an interruptable activity's work, of whether the activity is to
// stop: it throws OperationCanceledException when the condition of the activity running on the thread holds. A cookie
// made with a condition runs the thread's work as such an activity until it is disposed.
using System;
using JetBrains.Application.Progress;

namespace JetBrains.Application.Threading
{
  public sealed class InterruptableActivityCookie : IDisposable
  {
    [ThreadStatic] private static Func<bool> ourInterrupted;

    private readonly IDisposable myCookie;

    public InterruptableActivityCookie(Func<bool> interrupted) => myCookie = Create(interrupted);

    public void Dispose() => myCookie.Dispose();

    /// <summary>The progress, if any, is for reading only.</summary>
    public static void CheckAndThrow() => CheckAndThrow(null);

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
