/*
 * Interfaces and enums that describe a profiling request. IProfileOptions wraps one command
 * together with the logging settings. Every command derives from IBaseMode, which carries the
 * timeout, exit-code, snapshot-location, overwrite and update-check settings. Standalone and
 * attach commands extend IDefaultModeCommand, which adds a profile type, an API flag, optional
 * core options and a runtime. XML-mode commands add only a config path.
 */
using System;
using JetBrains.CommandLine.Interop.Profiler;
using JetBrains.Util;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces
{
  public interface IProfileOptions
  {
    IBaseMode Command { get; }
    FileSystemPath? LogFile { get; }
    bool DebugLogging { get; }
  }

  public interface IBaseMode
  {
    TimeSpan TakeSnapshotTimeout { get; }
    bool TransparentExitCodeOption { get; }
    string StoreSnapshotLocation { get; }

    bool Overwrite { get; }
    
    bool NoCheckForUpdates { get; }
  }

  public interface IDefaultModeCommand : IBaseMode
  {
    IProfileTypeOptions ProfileTypeOption { get; }
    bool UseApi { get; }
    IProfilerCoreOptions? CoreOptions { get; }
    
    ProfileRuntime Runtime { get; }
  }

  public interface IProfileTypeOptions
  {
    ProfileType Type { get; }
  }

  public enum ProfileRuntime
  {
    /// <summary>
    /// Any is the only runtime value marked with WindowsOptionFilter.
    /// </summary>
    [WindowsOptionFilter]
    Any,
    Mono,
    NetCore
  }

  public interface IStandaloneCommand : IDefaultModeCommand
  {
    FileSystemPath Application { get; }
    string Arguments { get; }
    FileSystemPath WorkingDirectory { get; }
    string ProfileProcessesMask { get; }
  }

  public interface IAttachCommand : IDefaultModeCommand
  {
    int Pid { get; }
  }

  public enum ProfileType
  {
    Sampling,
    Tracing,
    LineByLine,
    Timeline
  }

  public interface IXmlModeCommand : IBaseMode
  {
    FileSystemPath ConfigPath { get; }
  }

  /// <summary>
  /// PerformanceCounter and ThreadCycleTime carry WindowsOptionFilter; the explicit values fix each
  /// member's number.
  /// </summary>
  public enum PerformanceTimeMeasurement
  {
    [WindowsOptionFilter]
    PerformanceCounter = 0,
    
    CpuInstruction = 1,
    
    ThreadTime = 2,

    [WindowsOptionFilter]
    ThreadCycleTime = 3
  }
}
