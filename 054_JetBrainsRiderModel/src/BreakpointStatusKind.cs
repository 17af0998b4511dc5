// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Breakpoint states. Members are ordinal, so new states go at the end.
  /// </summary>
  public enum BreakpointStatusKind
  {
      Disconnected,
      NotBound,
      Bound,
      Invalid,
      BindError
  }
}
