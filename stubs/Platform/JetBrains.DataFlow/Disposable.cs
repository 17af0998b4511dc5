// Stand-in for the platform's disposables made of actions.
using System;

namespace JetBrains.DataFlow
{
  public static class Disposable
  {
    /// <summary>Runs the action when disposed (once).</summary>
    public static IDisposable CreateAction(Action action) => new ActionDisposable(action);

    /// <summary>Runs the opening now and the closing when disposed (once); the flag is not used here.</summary>
    public static IDisposable CreateBracket(Action opening, Action closing, bool flag)
    {
      opening();
      return new ActionDisposable(closing);
    }

    /// <summary>A disposable that does nothing.</summary>
    public static IDisposable Empty => new ActionDisposable(() => { });

    private sealed class ActionDisposable : IDisposable
    {
      private Action myAction;

      public ActionDisposable(Action action)
      {
        myAction = action;
      }

      public void Dispose()
      {
        var action = System.Threading.Interlocked.Exchange(ref myAction, null);
        action?.Invoke();
      }
    }
  }
}
