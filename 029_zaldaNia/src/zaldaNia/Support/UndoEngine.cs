using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Threading;
using System.Windows.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;

namespace zaldaNia.Support
{
  /// <summary>
  /// An undo engine that supports batch, or compound operations.
  /// </summary>
  public class UndoEngine : IUndoUnit , INotifyPropertyChanged
  {
#pragma warning disable 1591

// Nested Types
    private sealed class TimestampedCompoundUnit : CompoundUnit
    {
// Fields
      private readonly DateTime timestamp;

// Constructors
      public TimestampedCompoundUnit(string undoName, string redoName) : base(undoName, redoName)
      {
        timestamp = DateTime.Now;
      }

// Methods
      public DateTime GetTimestamp()
      {
        return timestamp;
      }
    }

    /// <summary>
    /// Nested transaction returned by BeginCompoundEdit. It collects units into its own
    /// CompoundUnit until End or Cancel, then hands that unit to its parent edit or to the engine.
    /// </summary>
    private class OpenCompoundEdit : ITransaction
    {
// Fields
      private readonly UndoEngine engine;
      private readonly UndoEngine.OpenCompoundEdit parent;
      private readonly CompoundUnit unit;
      private bool closed;
      private bool canceled;

// Constructors
      public OpenCompoundEdit(UndoEngine engine, UndoEngine.OpenCompoundEdit parent, CompoundUnit unit)
      {
        this.engine = engine;
        this.parent = parent;
        this.unit = unit;
      }

// Methods
      [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
      public void Cancel()
      {
        if (this.closed)
          throw new NotSupportedException("Edit cannot be canceled anymore.");
        canceled = true;
        unit.Clear();
        Close();
        engine.UpdateCurrentEdit();
      }

      [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
      public void End()
      {
        if (this.closed)
          throw new NotSupportedException("Edit cannot be committed anymore.");
        Close();
        engine.UpdateCurrentEdit();
        // An empty unit is dropped, not added, only when the engine still lists this edit as
        // current after closing.
        if (unit.Count == 0 && engine.currentEdit == this)
          return;
        // A nested edit passes its unit to the enclosing edit, so only the outermost edit reaches
        // the history, as a single entry.
        if (parent != null)
          parent.Add(unit);
        else
          engine.AddUnit(unit);
      }

      internal void Add([NotNull] IUndoUnit newUnit)
      {
        // Units can still arrive after closing. A canceled edit disposes them because nothing will
        // own them; an ended edit still stores them in its unit.
        if (this.closed)
        {
          if (canceled)
            newUnit.Dispose();
          else
            unit.AddUnit(newUnit);
        }
        else
        {
          unit.AddUnit(newUnit);
        }
      }

      /// <summary>
      /// Walks up to the nearest ancestor that is still open. Null means every edit in the chain is
      /// closed, which ends compound mode in the engine.
      /// </summary>
      internal UndoEngine.OpenCompoundEdit GetOpenEdit()
      {
        if (!this.closed)
          return this;
        if (parent != null)
          return parent.GetOpenEdit();
        return null;
      }

      private void Close()
      {
        this.closed = true;
      }

      [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
      public void Dispose()
      {
        // Lets the edit be used in a using block: disposing an edit that is still open commits it
        // like End.
        if (!this.closed)
          End();
        Close();
      }
    }

    /// <summary>
    /// Identifies a spot in the history by the linked list node of the last applied unit. Two
    /// positions are equal only when they refer to the same node instance.
    /// </summary>
    private class UndoPosition
    {
// Fields
      private readonly LinkedListNode<IUndoUnit> node;

// Constructors
      internal UndoPosition(LinkedListNode<IUndoUnit> node)
      {
        this.node = node;
      }

// Methods
      public override int GetHashCode()
      {
        return node == null ? 0 : node.GetHashCode();
      }

      public override bool Equals(object obj)
      {
        if ((object) this == obj)
          return true;
        UndoEngine.UndoPosition other = obj as UndoEngine.UndoPosition;
        if (other == null)
          return false;
        if (object.Equals((object) node, (object) other.node))
          return true;
        return false;
      }
    }
#pragma warning restore 1591

// Fields
    private readonly LinkedList<IUndoUnit> units = new LinkedList<IUndoUnit>();
    /// <summary>
    /// The next unit to redo. Null means nothing can be redone; the first node means every unit has
    /// been undone.
    /// </summary>
    private LinkedListNode<IUndoUnit> currentNode;
    private bool performing;
    /// <summary>
    /// Open wrapper that time-batched units are joined into. It is reset by Undo, Redo and Clear,
    /// so later units start a new entry.
    /// </summary>
    private CompoundUnit autoCompoundUnit;
    private bool mergeUnits;
    private bool undoing;
    [CanBeNull]
    private UndoEngine.OpenCompoundEdit currentEdit;
    private readonly string defaultUndoText;
    private readonly string defaultRedoText;
    private PropertyChangedEventHandler propertyChanged;
    private string undoName = string.Empty;
    private string redoName = string.Empty;
    private int size = int.MaxValue;
    /// <summary>
    /// Starts a day in the past, so the first unit added never joins an earlier batch.
    /// </summary>
    private DateTime lastAddTime = DateTime.Now.Subtract(TimeSpan.FromDays(1.0));
    private TimeSpan autoAddTimeSpan = TimeSpan.FromMilliseconds(100.0);

// Constructors
    /// <summary>
    /// Constructs a new compound undo engine.
    /// </summary>
    public UndoEngine()
    {
      // cache locale specific strings
      defaultUndoText = Resources.GetString("Undo");
      defaultRedoText = Resources.GetString("Redo");
    }

// Properties
    /// <summary>
    /// Gets or sets a value indicating if the engine instance should try to merge atomic <see cref="T:zaldaNia.Support.IUndoUnit" />
    /// instances of similar type.
    /// </summary>
    public bool MergeUnits
    {
      get { return mergeUnits; }
      set { mergeUnits = value; }
    }

    /// <summary>
    /// Provides access to the name of the next undo operation of this instance.
    /// </summary>
    /// <seealso cref="P:zaldaNia.Support.UndoEngine.RedoName" />
    public string UndoName
    {
      get { return undoName; }
      set
      {
        if (undoName != value)
        {
          undoName = value;
          OnPropertyChanged("UndoName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the automatic time span.
    /// </summary>
    /// <remarks>When two atomic undo units are subsequently added within this time span, 
    /// they are wrapped within one compound edit instance.
    /// When this property is set to <see cref="F:System.TimeSpan.Zero"/> atomic units are not automatically merged.
    /// </remarks>
    public TimeSpan AutoAddTimeSpan
    {
      get { return autoAddTimeSpan; }
      set { autoAddTimeSpan = value; }
    }

    /// <summary>
    /// Provides access to the name of the next redo operation of this instance.
    /// </summary>
    /// <seealso cref="P:zaldaNia.Support.UndoEngine.UndoName" />
    public string RedoName
    {
      get { return redoName; }
      set
      {
        if (redoName != value)
        {
          redoName = value;
          OnPropertyChanged("RedoName");
        }
      }
    }

    /// <summary>
    /// This method always returns false.
    /// Returns <code>false</code> always.
    /// Compound edits are merged by <see cref="M:zaldaNia.Support.UndoEngine.AddUnit(zaldaNia.Support.IUndoUnit)" />.
    /// </summary>
    bool IUndoUnit.TryMerge(IUndoUnit unit)
    {
      return false;
    }

    /// <summary>
    /// This method always returns false.
    /// Returns <code>false</code> always.
    /// Compound edits are merged by <see cref="M:zaldaNia.Support.UndoEngine.AddUnit(zaldaNia.Support.IUndoUnit)" />.
    /// </summary>
    bool IUndoUnit.TryAbsorb(IUndoUnit unit)
    {
      return false;
    }

// Methods
    /// <summary>
    /// Adds a new unit to the undo stack.
    /// </summary>
    /// <remarks>The instance will be disposed of if it cannot be added to this engine.
    /// This occurs when the <see cref="P:zaldaNia.Support.UndoEngine.Size" /> is zero, while undo or redo is performed,
    /// or when the unit cannot be undone.</remarks>
    /// <param name="unit">An atomic undo unit that will be added to this engine.</param>
    public virtual void AddUnit([NotNull] IUndoUnit unit)
    {
      // Every rejected unit is disposed here, so the caller never keeps ownership of a unit it
      // passes in.
      if (Size == 0)
      {
        // this instance can't hold anything
        unit.Dispose();
      }
      else
      {
        // Changes made while a unit is undone or redone also report units. Dropping them keeps
        // replay from recording itself.
        if (performing)
        {
          // if we're currently performing undo/redo, don't add this unit but dispose it directly
          unit.Dispose();
        }
        else
        {
          if (unit.CanUndo())
          {
            if (currentEdit != null)
            {
              currentEdit.Add(unit);
            }
            else
            {
              AddUnitCore(unit);
            }
          }
          else
          {
            unit.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Actually adds the unit to the undo stack or joins it into another compound edit.
    /// </summary>
    private void AddUnitCore(IUndoUnit unit)
    {
      bool couldRedo = CanRedo();
      bool couldUndo = CanUndo();
      // A compound unit is dated by when its edit began, not when it ended. A long transaction is
      // therefore measured from its start against the previous add.
      DateTime autoAddTime = DateTime.Now;

      // compound edits of this engine carry their creation time
      if (unit is UndoEngine.TimestampedCompoundUnit)
        autoAddTime = ((UndoEngine.TimestampedCompoundUnit)unit).GetTimestamp();
      // should we wrap auto added edits
      if (autoAddTimeSpan.TotalMilliseconds > 0.0)
      {
        // Example with the default 100 ms: a unit 50 ms after the last one joins the same wrapper,
        // while a unit 150 ms later starts a new one.
        if (autoAddTime.Subtract(lastAddTime).CompareTo(autoAddTimeSpan) > 0)
        {
          // too much time has passed since the last unit, start a new wrapping edit
          autoCompoundUnit = null;
        }
        if (autoCompoundUnit == null)
        {
          // The wrapper takes the names of its first unit; units joined later do not rename it.
          autoCompoundUnit = new CompoundUnit(unit.UndoName, unit.RedoName);
          AppendUnit(autoCompoundUnit);
        }
        autoCompoundUnit.AddUnit(unit);
      }
      else
      {
        UndoName = unit.UndoName;
        AppendUnit(unit);
      }

      // A new unit always empties the redo path, because AppendUnit drops everything from
      // currentNode on.
      RedoName = string.Empty;
      lastAddTime = autoAddTime;

      UpdateState(couldRedo, couldUndo);
    }

    /// <summary>
    /// Starts a new compound edit.
    /// </summary>
    /// <remarks>
    /// This method starts a new compound edit.
    /// When another CompoundEdit is already active, the new edit is nested into it.
    /// </remarks>
    /// <param name="undoName">The name of the undo operation.</param>
    /// <param name="redoName">The name of the redo operation.</param>
    /// <returns>The transaction that has to be ended or canceled.</returns>
    [NotNull]
    public virtual ITransaction BeginCompoundEdit(string undoName, string redoName)
    {
      currentEdit = new UndoEngine.OpenCompoundEdit(this, currentEdit, new UndoEngine.TimestampedCompoundUnit(undoName, redoName));
      return currentEdit;
    }

    private void UpdateCurrentEdit()
    {
      if (currentEdit == null)
        return;
      currentEdit = currentEdit.GetOpenEdit();
    }

    /// <summary>
    /// Actually appends the unit to the undo stack.
    /// </summary>
    private void AppendUnit(IUndoUnit unit)
    {
      // Appending after an undo discards every unit that could still be redone and disposes each
      // one.
      if (currentNode != null)
      {
        // kill the redo queue
        LinkedListNode<IUndoUnit> next;
        for (; currentNode != null; currentNode = next)
        {
          next = currentNode.Next;
          currentNode.Value.Dispose();
          units.Remove(currentNode);
        }
      }
      // With merging on, the new unit can merge into the last entry and then be disposed.
      // Otherwise it can absorb the last entry and replace it, and that old entry is disposed.
      if (units.Count != 0 && mergeUnits)
      {
        // maybe merge units from the same source
        if (units.Last.Value.TryMerge(unit))
        {
          unit.Dispose();
        }
        else if (unit.TryAbsorb(units.Last.Value))
        {
          units.Last.Value.Dispose();
          units.Last.Value = unit;
        }
        else
        {
          units.AddLast(unit);
        }
      }
      else
      {
        units.AddLast(unit);
      }
      // Trims the oldest entries until the cap holds. If the oldest entry is the redo cursor, the
      // whole history is cleared instead of cutting into the redo path.
      while (units.Count > size)
      {
        if (units.First == currentNode)
        {
          Clear();
          break;
        }
        units.First.Value.Dispose();
        units.RemoveFirst();
      }
    }

    /// <summary>
    /// Returns an object that identifies the current position in the undo stack.
    /// </summary>
    /// <returns>An object that equals other positions taken at the same point of the stack.</returns>
    public virtual object SavePosition()
    {
      // Position of the last applied unit. The node is null when the list is empty or everything
      // is undone, so those states compare equal to each other.
      if (currentNode == null)
        return new UndoEngine.UndoPosition(units.Last);
      return new UndoEngine.UndoPosition(currentNode.Previous);
    }

    /// <summary>
    /// <para>
    /// Provides access to the capacity of this engine.
    /// </para>
    /// <para>
    /// The maximum number of atomic edits that can be managed by this engine. 
    /// The default value is <see cref="F:System.Int32.MaxValue"/>.
    /// </para>
    /// </summary>
    public int Size {
      get { return size; }
      set
      {
        // A value of zero is accepted and empties the engine.
        if (value < 0)
          throw new ArgumentOutOfRangeException("value");
        if (size != value)
        {
          // Captured before trimming, so UpdateState can raise change events only for flags that
          // actually flip.
          bool couldRedo = CanRedo();
          bool couldUndo = CanUndo();
          try
          {
            if (value == 0)
              Clear();
            else {
              // while we have more elements than allowed, remove them
              while (units.Count > value)
              {
                // do not remove elements of the redo list
                if (currentNode == units.First)
                {
                  foreach (IUndoUnit unit in units)
                    unit.Dispose();
                  units.Clear();
                  currentNode = null;
                  break;
                }
                units.First.Value.Dispose();
                units.RemoveFirst();
              }
            }
            // Stored only after trimming succeeds; the finally block still refreshes the state if
            // a Dispose call throws.
            size = value;
          }
          finally
          {
            UpdateState(couldRedo, couldUndo);
          }
        }
      }
    }

    /// <summary>
    /// Provides access to the generic name of the next undo operation of this instance.
    /// </summary>
    /// <value>
    /// The undo name of the next unit to undo, or a default text if nothing can be undone.
    /// </value>
    /// <seealso cref="P:zaldaNia.Support.UndoEngine.RedoText" />
    public string UndoText
    {
      get
      {
        if (!CanUndo())
          return defaultUndoText;
        LinkedListNode<IUndoUnit> linkedListNode;
        // The last applied unit sits just before the redo cursor, or at the list end when nothing
        // is undone.
        if (currentNode != null)
          linkedListNode = currentNode.Previous;
        else
          linkedListNode = units.Last;
        return linkedListNode.Value.UndoName;
      }
    }

    /// <summary>
    /// Provides access to the generic name of the next redo operation of this instance.
    /// </summary>
    /// <value>
    /// The redo name of the next unit to redo, or a default text if nothing can be redone.
    /// </value>
    /// <seealso cref="P:zaldaNia.Support.UndoEngine.UndoText" />
    public string RedoText
    {
      get
      {
        if (!CanRedo())
          return defaultRedoText;
        return currentNode.Value.RedoName;
      }
    }

    /// <summary>
    /// Removes all atomic units from this engine.
    /// </summary>
    public virtual void Clear()
    {
      bool couldRedo = CanRedo();
      bool couldUndo = CanUndo();
      foreach (IUndoUnit unit in units)
        unit.Dispose();
      units.Clear();
      currentNode = null;
      // The wrapper was disposed with the list, so it must not take further units.
      autoCompoundUnit = null;
      UpdateState(couldRedo, couldUndo);
    }

    private void UpdateState(bool couldRedo, bool couldUndo)
    {
      bool changed = false;
      if (couldRedo != CanRedo())
      {
        OnPropertyChanged("CanRedo");
        changed = true;
      }
      if (couldUndo != CanUndo())
      {
        OnPropertyChanged("CanUndo");
        changed = true;
      }
      // The names are refreshed on every state change even when neither flag flips, so bound
      // labels follow the top entry.
      UndoName = UndoText;
      RedoName = RedoText;
      // WPF re-queries command availability only when CanUndo or CanRedo actually changed.
      if (changed)
        CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Performs the next undo operation.
    /// </summary>
    /// <remarks>Raises an exception if the engine does not have stored atomic units.</remarks>
    public virtual void Undo()
    {
      if (performing)
        throw new NotSupportedException("Cannot undo while undo is in progress.");
      if (!CanUndo())
        throw new Exception("Cannot undo!");
      // might have been left open by buggy program
      if (currentEdit != null)
        currentEdit.Cancel();
      autoCompoundUnit = null;
      bool couldRedo = CanRedo();
      if (currentNode == null)
        currentNode = units.Last;
      else
        currentNode = currentNode.Previous;
      if (currentNode != null)
      {
        // The previous flag is restored rather than cleared, and units reported during the undo
        // are disposed by AddUnit.
        bool wasPerforming = performing;
        performing = true;
        undoing = true;
        OnPropertyChanged("PerformingUndo");
        try
        {
          // The cursor has already moved back, so if this throws, the unit still counts as undone.
          currentNode.Value.Undo();
        }
        finally
        {
          performing = wasPerforming;
        }
        OnPropertyChanged("PerformingUndo");
      }
      UpdateState(couldRedo, true);
    }

    /// <summary>
    /// Provides access to the current CompoundEdit nested CompoundEdits instances may exist.
    /// </summary>
    [CanBeNull]
    public ITransaction CurrentCompoundEdit {
      get { return currentEdit; }
    }

    /// <summary>
    /// Performs the next redo operation.
    /// </summary>
    public virtual void Redo()
    {
      if (performing)
        throw new NotSupportedException("Cannot redo while undo is in progress.");
      if (!CanRedo())
        throw new Exception("Cannot undo!");
      // might have been left open by buggy program
      if (currentEdit != null)
        currentEdit.Cancel();
      autoCompoundUnit = null;
      bool couldUndo = CanUndo();
      bool wasPerforming = performing;
      performing = true;
      undoing = false;
      OnPropertyChanged("PerformingRedo");
      try
      {
        // The cursor advances only after the redo succeeds, so a failing redo leaves the unit
        // redoable.
        currentNode.Value.Redo();
        currentNode = currentNode.Next;
      }
      finally
      {
        performing = wasPerforming;
        OnPropertyChanged("PerformingRedo");
      }
      UpdateState(true, couldUndo);
    }

    /// <summary>
    /// Provides access to the indicator if <see cref="M:zaldaNia.Support.UndoEngine.Undo" /> is currently performing undo.
    /// </summary>
    public bool PerformingUndo {
      get { return performing && undoing; }
    }

    /// <summary>
    /// Provides access to the indicator if <see cref="M:zaldaNia.Support.UndoEngine.Redo" /> is currently performing redo.
    /// </summary>
    public bool PerformingRedo {
      get { return performing && !undoing; }
    }

    /// <summary>
    /// Indicates if the engine can currently execute <see cref="M:zaldaNia.Support.UndoEngine.Undo" />.
    /// </summary>
    /// <remarks>
    /// This property will only be true when there is at least one atomic undo unit along 
    /// the current undo/redo selection path in the stack.
    /// It will be false if there is no atomic undo unit or if every unit was already undone.
    /// </remarks>
    [Pure]
    public virtual bool CanUndo()
    {
      // An empty list, or a cursor on the first node, means nothing is left to undo.
      return units.Count > 0 && !(currentNode == units.First);
    }

    /// <summary>
    /// Indicates if the engine can currently execute <see cref="M:zaldaNia.Support.UndoEngine.Redo" />.
    /// </summary>
    /// <remarks>
    /// This property will only be true when there is at least one atomic undo unit along 
    /// the current undo/redo selection path in the stack.
    /// It will be false it if the last atomic unit along the path is selected.
    /// </remarks>
    [Pure]
    public virtual bool CanRedo()
    {
      return units.Count > 0 && currentNode != null;
    }

    /// <summary>
    /// Calls <see cref="M:zaldaNia.Support.UndoEngine.Undo" /> completely.
    /// </summary>
    void IUndoUnit.Undo()
    {
      // Undoes the entire history when this engine is itself used as one unit.
      while (CanUndo())
        Undo();
    }

    /// <summary>
    /// Calls <see cref="M:zaldaNia.Support.UndoEngine.Redo" /> completely.
    /// </summary>
    void IUndoUnit.Redo()
    {
      while (CanRedo())
        Redo();
    }

    /// <summary>
    /// Simply delegates to <see cref="M:zaldaNia.Support.UndoEngine.CanRedo" />.
    /// </summary>
    bool IUndoUnit.CanRedo()
    {
      return CanRedo();
    }

    /// <summary>
    /// Simply delegates to <see cref="M:zaldaNia.Support.UndoEngine.CanUndo" />.
    /// </summary>
    bool IUndoUnit.CanUndo()
    {
      return CanUndo();
    }

    /// <summary>
    /// Raises <see cref="E:zaldaNia.Support.UndoEngine.PropertyChanged" />.
    /// </summary>
    /// <param name="name">The name of the property that changed.</param>
    protected virtual void OnPropertyChanged(string name)
    {
      if (propertyChanged == null)
        return;
      propertyChanged(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// Informs registered listeners about property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
      add {
        PropertyChangedEventHandler previous;
        // The delegate is combined and published with a compare-exchange that retries until no
        // concurrent change intervened, so no lock is taken.
        PropertyChangedEventHandler comparand = propertyChanged;
        do {
          previous = comparand;
          PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Combine(
              (Delegate) previous, (Delegate) value);
          comparand = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
        } while (comparand != previous);
      }
      remove {
        PropertyChangedEventHandler previous;
        PropertyChangedEventHandler comparand = propertyChanged;
        do {
          previous = comparand;
          PropertyChangedEventHandler remaining = (PropertyChangedEventHandler) Delegate.Remove(
            (Delegate) previous, (Delegate) value);
          comparand = Interlocked.CompareExchange(ref propertyChanged, remaining, previous);
        } while (comparand != previous);
      }
    }

    /// <summary>
    /// Disposes of all units held by this engine.
    /// </summary>
    public void Dispose()
    {
      // Disposes held units but leaves currentNode and open edits as they are.
      using (LinkedList<IUndoUnit>.Enumerator enumerator = units.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          IUndoUnit unit = enumerator.Current;
          unit.Dispose();
        }
      }
      units.Clear();

      if (autoCompoundUnit != null)
      {
        autoCompoundUnit.Dispose();
        autoCompoundUnit = null;
      }
    }

    /// <summary>
    /// Returns a string that represents the current UndoEngine.
    /// </summary>
    /// <returns>A string that represents the current UndoEngine.</returns>
    public override string ToString()
    {
      return GetType().Name + "{ UndoText: " + UndoText + ", RedoText: " + RedoText + " }";
    }
  }
}
