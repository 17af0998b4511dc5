// Stand-in for the product's states of the solution-wide analysis' indicator: a main state in the low bits (Mask)
// and flags above it that combine with any main state.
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
    Interrupted = 0x400
  }
}
