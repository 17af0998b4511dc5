using System;
using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// A unit that consists of several other units.
  /// </summary>
  /// <remarks>
  /// This unit collects the units it consists of in a list, which is a stack with random access.
  /// </remarks>
  public class CompoundUnit : IUndoUnit
  {
    private string undoName;
    private string redoName;
    /// <summary>
    /// Set only while contained units are being undone or redone, so a unit added as a side effect
    /// of that is disposed rather than recorded.
    /// </summary>
    private bool isPerformingUndoRedo = false;
    /// <summary>
    /// True while the contents count as applied, false after Undo. It decides whether Undo or Redo
    /// is allowed and blocks AddUnit and RemoveUnit after an undo.
    /// </summary>
    private bool preserveState = true;
    private bool disposed;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public CompoundUnit() : this(null, null)
    {
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public CompoundUnit(string undoName, string redoName)
    {
      this.undoName = undoName;
      this.redoName = redoName;
    }

    /// <summary>
    /// Kept in the order units were applied. Undo walks it from last to first and Redo from first
    /// to last. It is set to null on Dispose, which is why members check the disposed flag first.
    /// </summary>
    private LinkedList<IUndoUnit> list = new LinkedList<IUndoUnit>();

    /// <summary>
    /// Gets the number of units contained in this unit.
    /// </summary>
    public int Count
    {
      get { return disposed ? 0 : list.Count; }
    }

    /// <summary>
    /// Gets/sets the redo name.
    /// </summary>
    public string RedoName
    {
      get
      {
        // A null name means the name was never set, so AddUnit may still take it from the first
        // unit added. Callers always see an empty string instead of null.
        return redoName ?? string.Empty;
      }
      set
      {
        if (redoName != value)
        {
          redoName = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets the undo name.
    /// </summary>
    public string UndoName
    {
      get
      {
        return undoName ?? string.Empty;
      }
      set
      {
        if (undoName != value)
        {
          undoName = value;
        }
      }
    }

    bool IUndoUnit.TryMerge(IUndoUnit unit)
    {
      return false;
    }

    bool IUndoUnit.TryAbsorb(IUndoUnit unit)
    {
      return false;
    }

    /// <summary>
    /// Adds a unit which has previously been applied and which can be undone and redone.
    /// </summary>
    /// <remarks>
    /// If <paramref name="unit"/> cannot be undone or this unit is currently performing an undo or redo, the unit is disposed instead.
    /// </remarks>
    public virtual void AddUnit(IUndoUnit unit)
    {
      if (disposed)
      {
        throw new NotSupportedException("Cannot add to a disposed unit.");
      }
      if (!preserveState && !isPerformingUndoRedo)
      {
        throw new Exception("Cannot add a unit to an undone compound unit.");
      }
      // Only a name that is still null is inherited from the unit. An empty string set on purpose
      // is kept.
      if (undoName == null)
      {
        undoName = unit.UndoName;
      }
      if (redoName == null)
      {
        redoName = unit.RedoName;
      }
      // A unit that arrives while this compound is replaying its children is a by-product of the
      // replay and is disposed instead of stored.
      if (isPerformingUndoRedo)
      {
        unit.Dispose();
        return;
      }
      if (unit.CanUndo())
      {
        Add(unit);
      }
      else {
        unit.Dispose();
      }
    }

    private void Add(IUndoUnit newUnit)
    {
      // With an empty list there is nothing to merge with, so the unit is appended without
      // consulting any other unit.
      if (list.Last == null)
      {
        list.AddLast(newUnit);
        return;
      }

      var lastValue = list.Last.Value;
      // The merge attempts run in a fixed order. First the last entry may take in the new unit,
      // then the new unit may replace the last entry. At most one entry is touched, and a merged
      // unit is disposed exactly once.
      if (lastValue.TryMerge(newUnit))
      {
        // newUnit has been merged into the last entry and is not needed anymore
        newUnit.Dispose();
      }
      else if (newUnit.TryAbsorb(lastValue))
      {
        // replace the last entry by newUnit and dispose the old entry
        lastValue.Dispose();
        list.Last.Value = newUnit;
      }
      else
      {
        // really add newUnit
        list.AddLast(newUnit);
      }
    }

    /// <summary>
    /// Clears the lists of this unit, i.e., disposes and removes all contained units.
    /// </summary>
    public virtual void Clear()
    {
      // A disposed unit has a null list, so Clear does nothing instead of failing.
      if (disposed)
      {
        return;
      }
      foreach (IUndoUnit unit in list)
      {
        unit.Dispose();
      }
      list.Clear();
    }

    /// <summary>
    /// Undoes all units contained in this unit.
    /// </summary>
    public virtual void Undo()
    {
      if (disposed)
      {
        throw new NotSupportedException("Cannot undo a disposed unit.");
      }
      if (isPerformingUndoRedo)
      {
        throw new NotSupportedException("Cannot undo while undo is in progress.");
      }
      else if (CanUndo())
      {
        var node = list.Last;
        // The flag is restored rather than just reset. If a child throws, the finally block still
        // clears it and still marks the compound as undone, even though some children were not
        // reverted.
        var oldFinished = isPerformingUndoRedo;
        isPerformingUndoRedo = true;
        try
        {
          while (node != null)
          {
            node.Value.Undo();
            node = node.Previous;
          }
        }
        finally
        {
          isPerformingUndoRedo = oldFinished;
          // From this point only Redo is allowed. Adding or removing units throws until Redo sets
          // the flag back.
          preserveState = false;
        }
      }
      else
      {
        throw new Exception("Cannot undo!");
      }
    }

    /// <summary>
    /// Redoes all units contained in this unit, where this unit must have been undone before.
    /// </summary>
    public virtual void Redo()
    {
      if (disposed)
      {
        throw new NotSupportedException("Cannot redo a disposed unit.");
      }
      if (isPerformingUndoRedo)
      {
        throw new NotSupportedException("Cannot redo while undo is in progress.");
      }
      else if (CanRedo())
      {
        var node = list.First;
        var oldFinished = isPerformingUndoRedo;
        isPerformingUndoRedo = true;
        try
        {
          while (node != null)
          {
            node.Value.Redo();
            node = node.Next;
          }
        }
        finally
        {
          isPerformingUndoRedo = oldFinished;
          // A partly failed redo is still marked as applied, so the next allowed step is Undo.
          preserveState = true;
        }
      }
      else
      {
        throw new Exception("Cannot Redo!");
      }
    }

    /// <summary>
    /// Removes a particular unit from this unit's list.
    /// </summary>
    /// <param name="unit">The unit to remove.</param>
    /// <returns><see langword="true"/> if <paramref name="unit"/> has been found in the list and thus is removed,
    /// <see langword="false"/> if the unit does not exist in the list </returns>
    public virtual bool RemoveUnit(IUndoUnit unit)
    {
      // This returns false rather than throwing, because the list is null once the unit is
      // disposed.
      if (disposed)
      {
        return false;
      }
      if (isPerformingUndoRedo)
      {
        throw new Exception("Cannot remove a unit while performing undos and redos.");
      }
      if (preserveState)
      {
        // The search runs from the newest entry, since recently added units are the likeliest to
        // be removed. The removed unit is not disposed here, so the caller keeps ownership of it.
        var node = list.Last;
        while (node != null)
        {
          if (node.Value == unit)
          {
            list.Remove(node);
            return true;
          }
          node = node.Previous;
        }
        return false;
      }
      throw new Exception("Cannot remove a unit after the compound unit has been undone.");
    }

    /// <summary>
    /// Returns <see langword="true"/> if this unit can be undone.
    /// </summary>
    public virtual bool CanUndo()
    {
      return (preserveState && !isPerformingUndoRedo && !disposed);
    }

    /// <summary>
    /// Returns <see langword="true"/> if this unit can be redone.
    /// </summary>
    public virtual bool CanRedo()
    {
      return (!preserveState && !isPerformingUndoRedo && !disposed);
    }

    /// <summary>
    /// Disposes all contained units and this unit.
    /// </summary>
    public void Dispose()
    {
      // A second Dispose does nothing. Each child is disposed once, and the list is dropped
      // afterwards.
      if (!disposed)
      {
        foreach (IUndoUnit unit in list)
        {
          unit.Dispose();
        }
        list.Clear();
        list = null;
        disposed = true;
      }
    }

    /// <summary>
    /// Indicates whether this instance has been <see cref="Dispose()">disposed</see>.
    /// </summary>
    public bool Disposed { get { return disposed; } }

    /// <summary>
    /// Returns this unit's name, the undo name and the redo name.
    /// </summary>
    public override string ToString()
    {
      return GetType().Name + "{ UndoName: " + undoName + ", RedoName: " + redoName + " }";
    }
  }
}
