using System;

namespace zaldaNia.Support {

  /// <summary>
  /// A unit of work that can be undone and redone.
  /// </summary>
  public interface IUndoUnit : IDisposable {
    /// <summary>
    /// Undo and Redo reverse and repeat the unit; CanUndo and CanRedo tell whether that is possible
    /// now.
    /// </summary>
    void Undo();
    void Redo();
    bool CanUndo();
    bool CanRedo();
    string UndoName { get; }
    string RedoName { get; }
    /// <summary>
    /// AddUnit and MergeWith try to absorb another unit and return whether they did.
    /// </summary>
    bool AddUnit(IUndoUnit unit);
    bool MergeWith(IUndoUnit unit);
  }
}
