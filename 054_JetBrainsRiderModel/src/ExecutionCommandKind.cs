// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Debugger execution commands. Members are ordinal, so reordering changes the command a peer
  /// receives.
  /// </summary>
  public enum ExecutionCommandKind
  {
      Resume,
      Pause,
      StepOver,
      StepInto,
      StepOut,
      Destroy,
      Detach
  }
}
