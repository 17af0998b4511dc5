namespace zaldaNia.Support
{
  /// <summary>
  /// Represents an undo/redo unit offering support for restoring the previously 
  /// stored state as well as "undoing the restore".
  /// </summary>
  public interface IUndoUnit : System.IDisposable
  {
    ///<summary>
    /// Restores the state stored in this unit.
    ///</summary>
    void Undo();

    ///<summary>
    /// Reverts the previously restored state inside this unit.
    ///</summary>
    void Redo();

    ///<summary>
    /// Indicates whether this unit can be undone.
    ///</summary>
    ///<returns>true if this unit can be undone; otherwise, false.</returns>
    bool CanUndo();

    ///<summary>
    /// Indicates whether this unit can be redone.
    ///</summary>
    ///<returns>true if the state changes represented by this unit can be redone; otherwise, false.</returns>
    bool CanRedo();

    ///<summary>
    /// Gets the name of the <b>Undo</b> action.
    ///</summary>
    string UndoName { get; }

    ///<summary>
    /// Gets the name of the <b>Redo</b> action.
    ///</summary>
    string RedoName { get; }

    ///<summary>
    /// Adds the given unit to this one.
    ///</summary>
    ///<param name="unit">The unit to add.</param>
    ///<returns><c>true</c> if this unit accepted the given one; otherwise, <c>false</c>.</returns>
    bool AddUnit( IUndoUnit unit );

    ///<summary>
    /// Returns whether this unit can be replaced with the given one.
    ///</summary>
    ///<param name="unit">The unit that would replace this one.</param>
    bool CanReplaceWith( IUndoUnit unit );
  }
}
