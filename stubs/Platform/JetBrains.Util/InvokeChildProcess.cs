// Stand-in for the platform's child process runner: runs a program with a command line, writes what it prints to the
// log at the given level, and returns its exit code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Util.Logging;

namespace JetBrains.Util
{
  public static class InvokeChildProcess
  {
    private static readonly ILogger ourLogger = Logger.GetLogger(typeof(InvokeChildProcess));

    public static int InvokeChildProcessIntoLogger(this FileSystemPath executable, CommandLineBuilderJet commandLine, LoggingLevel level,
      TimeSpan? timeout = null, IDictionary<string, string> environmentVariables = null)
    {
      var startInfo = new ProcessStartInfo(executable.FullPath, commandLine.ToString())
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        CreateNoWindow = true
      };
      if (environmentVariables != null)
        foreach (var pair in environmentVariables)
          startInfo.EnvironmentVariables[pair.Key] = pair.Value;
      using (var process = new Process {StartInfo = startInfo})
      {
        DataReceivedEventHandler log = (sender, args) =>
        {
          if (args.Data != null)
            ourLogger.Log(level, args.Data);
        };
        process.OutputDataReceived += log;
        process.ErrorDataReceived += log;
        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        if (timeout == null || timeout.Value >= TimeSpan.FromMilliseconds(int.MaxValue))
          process.WaitForExit();
        else if (!process.WaitForExit((int) timeout.Value.TotalMilliseconds))
        {
          process.Kill();
          throw new TimeoutException($"{executable.QuoteIfNeeded()} did not exit within {timeout.Value}.");
        }
        else
          process.WaitForExit();
        return process.ExitCode;
      }
    }
  }
}
