// Stand-in for the platform's pumping of the calling thread's dispatcher: the actions queued now, once; or the queued
// actions while a condition holds.
using System;

namespace JetBrains.Threading
{
  public static class JetDispatcherPumpingEx
  {
    extension(JetDispatcher)
    {
      /// <summary>Runs the actions queued on the calling thread's dispatcher, without waiting for more.</summary>
      public static void PumpMessagesOnce() => JetDispatcher.Run(TimeSpan.Zero);

      /// <summary>Runs the queued actions of the calling thread's dispatcher while the condition holds.</summary>
      public static void Run(Func<bool> condition) => JetDispatcher.Run(condition, TimeSpan.MaxValue);
    }
  }
}
