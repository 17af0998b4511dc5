/*
 * Opens undo transactions, optionally tied to a sequence of items, and also accepts single undo
 * units directly.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {

  /// <summary>
  /// Manages undo units and transactions.
  /// </summary>
  public interface IUndoManager {
    [NotNull]
    IUndoTransaction BeginTransaction<T>(string undoName, string redoName, IEnumerable<T> items);

    void AddUnit(IUndoUnit unit);

    /// <summary>
    /// Both overloads promise a non-null transaction.
    /// </summary>
    [NotNull]
    IUndoTransaction BeginTransaction(string undoName, string redoName);
  }
}
