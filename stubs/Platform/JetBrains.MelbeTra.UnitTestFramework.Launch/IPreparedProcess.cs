// Stand-in for the unit test framework's process of a task runner, prepared by the host and started by the framework.
using System;

namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public interface IPreparedProcess : IDisposable
  {
    event ExitProcessHandler Exited;

    event LineReadedHandler OutputLineRead;

    event LineReadedHandler ErrorLineRead;

    int ProcessId { get; }

    int ExitCode { get; }

    bool IsRunning { get; }

    string ProcessName { get; }

    string ProcessArgs { get; }

    string Output { get; }

    string Error { get; }

    void Start();

    /// <summary>Whether the process ended within the time; no time waits until it does.</summary>
    bool WaitForExit(TimeSpan? timeout = null);

    void Kill();
  }
}
