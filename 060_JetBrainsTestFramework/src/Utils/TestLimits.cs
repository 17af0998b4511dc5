using System;
using System.Threading;
using JetBrains.Util.Logging;

namespace JetBrains.TestFramework.Utils
{
  // Some useful test constants 
  public static class TestLimits
  {
    public static readonly int StringLength = 256;
    public static readonly int MaxSize = 256;
    public static readonly int MinSize = 32;
    public static readonly int RandomTryIterations = 16;

    public static readonly int RichTextBlockLines = 16;


    /// <summary>
    /// Repeats the specified action <see cref="RandomTryIterations"/> times.
    /// </summary>
    /// <param name="action">The action.</param>
    public static void Repeat(Action action)
    {
      for(var i = 0; i < RandomTryIterations; i++)
        action();
    }
 
    /// <summary>
    /// Runs action on STA thread. Waits the the action to complete/throw an excpetion and then returns control.
    /// </summary>
    /// <param name="action">The action to run.</param>
    [Obsolete("Use RequiresSTAAttribute.", false)]
    public static void RunInSta(Action action)
    {
      // Already on an STA thread, the action runs inline on the caller's thread.
      if(Thread.CurrentThread.GetApartmentState()==ApartmentState.STA)
      {
        action();
        return;
      }

      var t = new Thread(() =>
        {
          try
          {
            action();
          }
          catch(Exception e)
          {
            // Exceptions are logged, not rethrown, so they reach the caller only through log
            // listeners. An unhandled exception here would end the process.
            Logger.LogException(e);
          }
        });
      // Apartment state must be set before Start.
      t.SetApartmentState(ApartmentState.STA);      
      t.Start();
      // Blocks until the action has finished or failed.
      t.Join();
    }
  }
}
