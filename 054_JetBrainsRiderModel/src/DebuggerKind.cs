// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Debugger kinds. Members are ordinal, so add new kinds only at the end.
  /// </summary>
  public enum DebuggerKind
  {
      Mono,
      CoreClr,
      DotNetClr,
      DotNetClrAttach,
      DotNetClrRunAndAttach
  }
}
