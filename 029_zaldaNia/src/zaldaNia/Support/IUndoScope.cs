using System;

namespace zaldaNia.Support {
  /// <summary>
  /// A scope in which changes are recorded as one undo unit.
  /// </summary>
  public interface IUndoScope : IDisposable {
    /// <summary>
    /// Aborts the scope.
    /// </summary>
    void Abort();

    /// <summary>
    /// Ends the capturing of the scope.
    /// </summary>
    void End();
  }
}
