using System;
using System.Collections.Generic;
using zaldaNia.Support;
namespace zaldaNia.Support
{
  /// <summary>
  /// Represents the data needed to create an undoable from a mementable subject.
  /// </summary>
  /// <seealso cref="IStateAccessor"/>
  public struct MementoEntry
  {
    /// <summary>
    /// Opaque state object; only mementoSupport reads or compares it.
    /// </summary>
    public object subject;
    public object state;

    public IStateAccessor mementoSupport;

    public MementoEntry(IStateAccessor mementoSupport, object subject, object state)
    {
      this.subject = subject;
      this.state = state;
      this.mementoSupport = mementoSupport;
    }
  }

  /// <summary>
  /// Asynchronous undo recorder - it records the current state of the subject (if changed) when the
  /// <see cref="End"/> member is called.
  /// </summary>
  /// <version>2.0</version>
  public class MementoUndoableEdit : ITransaction
  {
    /// <summary>
    /// Enumerated when End runs, so a lazy sequence is evaluated at that moment, not at
    /// construction.
    /// </summary>
    private readonly IEnumerable<MementoEntry> mementos;
    private readonly CompoundUnit compoundUnit;
    private bool ended;
    private bool cancelled;
    /// <summary>
    /// Instantiates a new buffered undoable
    /// </summary>
    /// <param name="undoSupport">The undo support that supports the undoable creation during the memento creation</param>
    /// <param name="mementos">The mementos to use</param>
    /// <param name="undoName">The undo name to use</param>
    /// <param name="redoName">The redo name to use</param>
    public MementoUndoableEdit(IUndoManager undoSupport, IEnumerable<MementoEntry> mementos, String undoName, string redoName)
    {
      // other fields are initialized to null/false
      compoundUnit = new CompoundUnit(undoName, redoName);
      // The compound unit joins the undo manager at once while still empty; End fills it later.
      undoSupport.AddUnit(compoundUnit);
      this.mementos = mementos;
    }

    /// <summary>
    /// Actually stores the current state.
    /// </summary>
    /// <remarks>
    /// If the end method has not been called when the owning
    /// undoable is undone, the state of the subject will be
    /// stored at that time.
    /// </remarks>
    public virtual void End()
    {
      ended = true;
      // After Cancel, or once the unit is disposed, nothing more is recorded, but ended is still
      // set so Dispose does not call End again.
      if (cancelled || compoundUnit.Disposed)
      {
        return;
      }

      foreach (MementoEntry memento in mementos)
      {
        IStateAccessor mementoSupport = memento.mementoSupport;
        object currentState;
        currentState = mementoSupport.GetState(memento.subject);
        // small check: only do it if the memento has changed
        if (mementoSupport.AreStatesEqual(currentState, memento.state))
        {
          continue;
        }
        // Each unit holds the old and new state, so undo and redo can move between them; unchanged
        // subjects add no unit.
        compoundUnit.AddUnit(new MementoUndoUnit(
            mementoSupport, memento.subject, memento.state, currentState, compoundUnit.UndoName, compoundUnit.RedoName));
      }
    }

    /// <summary>
    /// Does a cleanup.
    /// </summary>
    public void Dispose()
    {
      // If we are not backed up yet,
      // call End() to backup at once.
      if (!cancelled && !ended)
      {
        // Undo not backed up yet.
        End();
      }
    }

    /// <summary>
    /// Discards the recorded changes.
    /// </summary>
    public void Cancel()
    {
      // Clears and disposes the already registered unit, so it holds no changes to undo.
      cancelled = true;
      compoundUnit.Clear();
      compoundUnit.Dispose();
    }
  }
}
