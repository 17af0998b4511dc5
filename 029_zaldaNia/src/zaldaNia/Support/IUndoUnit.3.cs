using System;

namespace zaldaNia.Support {
  /// <summary>
  /// Definition of behavior of an undo unit. 
  /// </summary>
  /// <remarks>
  /// Minimally, the method <see cref="Undo"></see> must be implemented to form a valid undo unit.
  /// </remarks>
  public interface IUndoUnit : IDisposable {
    /// <summary>
    /// Triggers undoing the changes of this instance.
    /// </summary>
    /// <seealso cref="CanUndo"/>
    void Undo();

    /// <summary>
    /// This occurs after the instance has been executed by Undo.
    /// </summary>
    void Redo();

    /// <summary>
    /// Returns if the instance can be undone.
    /// </summary>
    /// <returns></returns>
    bool CanUndo();

    /// <summary>
    /// Returns if the instance can be redone.
    /// </summary>
    /// <returns></returns>
    bool CanRedo();

    /// <summary>
    /// Returns the identifying text for this undo instance.
    /// </summary>
    /// <remarks>
    /// This method aims at providing a text which can be used to identify the undo instance and descibe the action which has been applied
    /// for example by a menu item.
    /// </remarks>
    string UndoName { get; }

    /// <summary>
    /// Returns the identifying text for this undo instance.
    /// </summary>
    /// <remarks>
    /// This method aims at providing a text which can be used to identify the undo instance and descibe the action which has been applied
    /// for example by a menu item.
    /// </remarks>
    string RedoName { get; }

    ///<summary>
    /// Tries to merge the given unit into this instance.
    /// </summary>
    /// <param name="unit">The unit to merge.</param>
    /// <returns>Whether the unit has been merged.</returns>
    bool CanMergeWith(IUndoUnit unit);

    /// <summary>
    /// Tries to merge this instance into the given unit.
    /// </summary>
    /// <param name="unit">The unit to merge with.</param>
    /// <returns>Whether this instance has been merged.</returns>
    bool IsMergeableWith(IUndoUnit unit);
  }
}
