// Stand-in for the platform's disposables made of actions.
using System;

namespace JetBrains.DataFlow
{
  public static class Disposable
  {
    /// <summary>Runs the action when disposed (once).</summary>
    public static IDisposable CreateAction(Action action) => new ActionDisposable(action);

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
