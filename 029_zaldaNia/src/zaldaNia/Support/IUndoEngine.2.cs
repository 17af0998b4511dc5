using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
  ///<summary>
  /// Collects undo units and groups them.
  ///</summary>
  public interface IUndoEngine
  {
    /// <summary>
    /// Begins a new undo group for the given items.
    /// </summary>
    /// <returns>The transaction for the given undo/redo names.</returns>
    [NotNull]
    IUndoTransaction BeginUndoGroup<T>(string undoName, string redoName, System.Collections.Generic.IEnumerable<T> items);

    /// <summary>
    /// Adds the given <see cref="IUndoUnit"/>.
    /// </summary>
    void AddUnit( IUndoUnit unit );

    /// <summary>
    /// Begins a new undo group.
    /// </summary>
    /// <returns>The transaction for the given undo/redo names.</returns>
    [NotNull]
    IUndoTransaction BeginUndoGroup( string undoName, string redoName );
  }
}
