// Stand-in for the product's states of the solution-wide analysis' indicator: a main state in the low bits (Mask)
// and flags above it that combine with any main state. The names below the flags are those of another version of the
// indicator's controls (the round progress), each mapped to the state of this version it stands for.
using System;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator
{
  [Flags]
  public enum IndicatorState
  {
    Disabled = 0,
    Ready = 1,
    Analyzing = 2,
    LoadingChanges = 3,
    Synchronizing = 4,
    CacheUnavailableDueToAnotherMelbeTraBeingDebugged = 5,
    CacheUnavailableForOtherReasons = 6,
    ScanningForFilesToAnalyze = 7,
    PausedDueToSystemActivity = 8,
    EditingMode = 9,
    Mask = 0xFF,
    HasErrors = 0x100,
    HasWarnings = 0x200,
    Interrupted = 0x400,

    Idle = Ready,
    LoadingProjects = LoadingChanges,
    AnalyzingChanges = ScanningForFilesToAnalyze,
    CachesLocked = CacheUnavailableDueToAnotherMelbeTraBeingDebugged,
    CacheIsBeingRebuilt = CacheUnavailableForOtherReasons,
    Suspended = PausedDueToSystemActivity,
    /// <summary>Loading paused while the user edits.</summary>
    Stopped = EditingMode,
    /// <summary>Not working yet: while it initializes.</summary>
    NotSupported = Synchronizing,
    Errors = HasErrors,
    Warnings = HasWarnings,
    WithErrors = HasErrors,
    WithWarnings = HasWarnings
  }
}
