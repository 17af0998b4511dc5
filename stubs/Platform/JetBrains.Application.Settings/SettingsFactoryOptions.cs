// Stand-in for the platform's options of opening a settings file.
using System;

namespace JetBrains.Application.Settings
{
  [Flags]
  public enum SettingsFactoryOptions
  {
    /// <summary>Each change of a live file is written to disk at once.</summary>
    ForceLiveFileFlush = 1
  }
}
