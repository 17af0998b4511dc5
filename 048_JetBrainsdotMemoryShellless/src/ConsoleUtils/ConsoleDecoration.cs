using System;

namespace JetBrains.dotMemory.Shellless.ConsoleUtils
{
  public static class ConsoleDecoration
  {
    /// <summary>
    /// Writes in the colour until the result is disposed; then the colour before it is back.
    /// </summary>
    public static IDisposable ForegroundColor (ConsoleColor color)
    {
      var previous = Console.ForegroundColor;
      Console.ForegroundColor = color;
      return new Restore (() => Console.ForegroundColor = previous);
    }

    private sealed class Restore : IDisposable
    {
      private Action myAction;

      public Restore (Action action) => myAction = action;

      public void Dispose ()
      {
        myAction?.Invoke();
        myAction = null;
      }
    }
  }
}
