using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {
  /// <summary>
  /// provides methods to take care of do - undo and redo of operation.
  /// </summary>
  public interface IUndoManager {
    /// <summary>
    /// Starts a compound edit for the given items.
    /// </summary>
    /// <param name="undoName">The name to use for the undo part.</param>
    /// <param name="redoName">The name to use for the redo part.</param>
    /// <param name="items">The items that are changed.</param>
    /// <returns>An <see cref="ITransaction"/> encapsuling the edit.</returns>
    /// <remarks>
    /// The returned scope must be ended or disposed when the changes are complete.
    /// </remarks>
    [NotNull]
    ITransaction BeginTransaction<T>(string undoName, string redoName, System.Collections.Generic.IEnumerable<T> items);

    /// <summary>
    /// Adds a <see cref="IUndoUnit"/> to the unit of work which is currently being worked on property.
    /// </summary>
    /// <param name="unit">The undo unit that should be added to the unit of work</param>
    void AddUnit(IUndoUnit unit);

    /// <summary>
    /// Starts a compound edit.
    /// </summary>
    /// <param name="undoName">The name to use for the undo part</param>
    /// <param name="redoName">The name to use for the redo part</param>
    /// <returns>The scope of the edit.</returns>
    [NotNull]
    ITransaction BeginTransaction(string undoName, string redoName);
  }
}
