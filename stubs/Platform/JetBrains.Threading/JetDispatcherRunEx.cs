// Stand-in for the platform's run of the main thread's dispatcher while a property holds.
using System;
using JetBrains.DataFlow;

namespace JetBrains.Threading
{
  public static class JetDispatcherRunEx
  {
    extension(JetDispatcher)
    {
      /// <summary>Runs the queued actions while the property is true, at most for the time.</summary>
      public static void Run(IProperty<bool> condition, TimeSpan timeout, bool pumpWindowsMessages) =>
        JetDispatcher.Run(() => condition.Value, timeout, pumpWindowsMessages);
    }
  }
}
