// Stand-in for the platform's process helpers.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace JetBrains.Util
{
  public static class ProcessUtil
  {
    public static Process GetProcessById(uint processId) => Process.GetProcessById((int) processId);

    [Flags]
    public enum ShutdownFlags
    {
      None = 0,

      /// <summary>The shutdown goes on on a pool thread; the call returns at once.</summary>
      Async = 1
    }

    /// <summary>Asks the process to close its main window and, when it has not exited within the timeout, kills it.</summary>
    public static void ShutdownGracefully(Process process, ShutdownFlags flags, TimeSpan timeout, ILogger logger)
    {
      void Shutdown()
      {
        try
        {
          if (process.CloseMainWindow() && process.WaitForExit((int) timeout.TotalMilliseconds))
            return;
          if (process.HasExited)
            return;
          logger.Log(LoggingLevel.WARN, $"The process {process.Id} has not closed within {timeout}; it is killed.");
          process.Kill();
        }
        catch (Exception exception)
        {
          logger.Log(LoggingLevel.ERROR, exception.Message, exception);
        }
      }

      if ((flags & ShutdownFlags.Async) != 0)
        Task.Run(Shutdown);
      else
        Shutdown();
    }

    /// <summary>The process that started the given one, read from /proc; null where that is not known or the parent is gone.</summary>
    public static Process GetParent(this Process process)
    {
      var stat = "/proc/" + process.Id + "/stat";
      if (!File.Exists(stat))
        return null;
      // The fields after the command name, which is in parentheses: state, then the parent's id.
      var text = File.ReadAllText(stat);
      var fields = text.Substring(text.LastIndexOf(')') + 2).Split(' ');
      try
      {
        return Process.GetProcessById(int.Parse(fields[1]));
      }
      catch (System.ArgumentException)
      {
        return null;
      }
    }
  }
}
