using System;

namespace zaldaNia.Support {

  /// <summary>
  /// A transaction that collects undo units.
  /// </summary>
  public interface IUndoTransaction : IDisposable {
    /// <summary>
    /// Abandon drops the collected units, and End commits them.
    /// </summary>
    void Abandon();
    void End();
  }
}
