namespace zxGs
{
    /// <summary>
    /// Manages a queue of undoable units. Units that are added within the
    /// <see cref="MergeInterval"/> are grouped into one unit, and nested edits
    /// can be started with <see cref="b0qb"/>.
    /// </summary>
    /// <remarks>
    /// This class is also an <see cref="System.ComponentModel.INotifyPropertyChanged"/>,
    /// which exposes the change of the
    /// <see cref="UndoName"/>,
    /// <see cref="RedoName"/>,
    /// <see cref="PerformingUndo"/> and
    /// <see cref="PerformingRedo"/> properties as well as the changes of
    /// <see cref="CanUndo"/> and <see cref="CanRedo"/>.
    /// Undone and redone edits are also exposed via
    /// events.
    /// </remarks>
    public class B3e4 : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The queue of undoable units in order. Nodes before position have been performed and can
        /// be undone; position and the nodes after it have been undone and can be redone.
        /// </summary>
        private readonly System.Collections.Generic.LinkedList<J3oe> units =
            new System.Collections.Generic.LinkedList<J3oe>();

        /// <summary>
        /// Null means every unit has been performed, so the next undo takes units.Last. When
        /// position equals units.First, nothing is left to undo.
        /// </summary>
        private System.Collections.Generic.LinkedListNode<J3oe> position;
        /// <summary>
        /// Starts unbounded. A size of zero makes k0qB dispose every incoming unit.
        /// </summary>
        private int size = int.MaxValue;

        private bool mergeUnits;
        private bool performing;
        private bool undoing;

        private J3oe currentUnit;
        /// <summary>
        /// Starts one day in the past, so the first added unit is always further than any interval
        /// below a day from the last add and opens a new merged unit.
        /// </summary>
        private System.DateTime lastAddTime = JVBj.b().Subtract(System.TimeSpan.FromDays(1));
        private System.TimeSpan mergeInterval = System.TimeSpan.FromMilliseconds(100);

        private NestedEdit activeNestedEdit;
        private readonly string defaultUndoName;
        private readonly string defaultRedoName;

        private static readonly object emptyToken = new object();

        ///<summary>
        /// Creates a new engine with an empty queue.
        ///</summary>
        public B3e4()
        {
            defaultUndoName = Y35W.d("Undo");
            defaultRedoName = Y35W.d("Redo");
        }

        /// <summary> 
        /// Is the sequential merge active or not.
        /// </summary>
        public bool SequentialMerge
        {
            get { return mergeUnits; }
            set { mergeUnits = value; }
        }

        /// <summary>
        /// Specifies the time interval in which units are merged.
        /// </summary>
        public System.TimeSpan MergeInterval
        {
            get { return mergeInterval; }
            set { mergeInterval = value; }
        }

        /// <summary>
        /// Adds a unit to this queue engine.
        /// </summary>
        /// <param name="unit">the unit to add</param>
        public virtual void k0qB(ExXi unit)
        {
            // While an undo or redo runs, the edits it produces must not be recorded again, and
            // with size zero nothing is kept. Such units are disposed because the engine takes
            // ownership of every unit passed in.
            if (size == 0 || performing)
            {
                unit.Dispose();
            }
            else
                if (activeNestedEdit != null)
                {
                    // Open nested edits collect units until they are committed. Only the outermost
                    // commit reaches AddUnit.
                    activeNestedEdit.Add(unit);
                }
                else
                {
                    AddUnit(unit);
                }
        }

        private void AddUnit(ExXi unit)
        {
            // These states are captured before the queue changes, so FireStateChanges can report
            // only the flags that actually flipped.
            bool oldCanRedo = CanRedo();
            bool oldCanUndo = CanUndo();

            var time = JVBj.b();
            if (unit is TimedUnit)
            {
                // A committed nested edit is dated by when it was started, not when it was
                // committed. A long group therefore does not merge into the unit added just before
                // it unless it started within the interval.
                time = ((TimedUnit)unit).CreationTime;
            }
            if (MergeInterval.TotalMilliseconds > 0)
            {
                System.TimeSpan span = time.Subtract(lastAddTime);
                // A gap above the interval closes the current merged unit. With the 100 ms
                // default, units added 50 ms apart share one J3oe, while a 150 ms gap starts a new
                // one.
                if (span.CompareTo(MergeInterval) > 0)
                {
                    // start a new unit
                    currentUnit = null;
                }
                if (currentUnit == null)
                {
                    // The merged unit takes its names from the first unit added to it. Later units
                    // only extend its contents.
                    // The unit is enqueued while still empty. Enqueue may merge it into the last
                    // queued unit, so later additions within the interval go into the unit that
                    // is last in the queue.
                    Enqueue(new J3oe(unit.N05h, unit.H05t));
                    currentUnit = units.Last.Value;
                }
                currentUnit.Add(unit);
            }
            else
            {
                r0qG("UndoName");
                // With merging off, an incoming J3oe is queued as it is, and any other unit is
                // wrapped so the queue holds only J3oe instances.
                if (unit is J3oe)
                {
                    Enqueue((J3oe) unit);
                }
                else
                {
                    var single = new J3oe(unit.N05h, unit.H05t);
                    single.Add(unit);
                    Enqueue(single);
                }
            }
            r0qG("RedoName");

            // The clock is read again here rather than reusing time, so a merge is measured from
            // when the last unit was added, not from its creation time.
            lastAddTime = JVBj.b();
            FireStateChanges(oldCanRedo, oldCanUndo);
        }

        /// <summary>
        /// Starts a new nested edit unit with the given names.
        /// </summary>
        /// <param name="undoName">the name of the undo action that is set when the nested unit is completed as the active unit on the queue.</param>
        /// <param name="redoName">the name of the redo action that is set when the nested unit is completed as the active unit on the queue.</param>
        /// <returns>a new unit that can be used to implicitly add edits to it.</returns>
        public virtual k3gA b0qb(string undoName, string redoName)
        {
            // Nested edits form a stack through the parent link. The new edit becomes active, and
            // the previous one is continued once it finishes.
            activeNestedEdit = new NestedEdit(this, activeNestedEdit, new TimedUnit(undoName, redoName));
            return activeNestedEdit;
        }

        /// <summary>
        /// Makes the innermost nested edit that is not finished yet the active one.
        /// </summary>
        private void UpdateActiveNestedEdit()
        {
            if (activeNestedEdit != null)
            {
                // Finished edits are skipped up the parent chain. If the whole chain is finished,
                // this becomes null.
                activeNestedEdit = activeNestedEdit.FindActive();
            }
        }

        /// <summary>
        /// Adds a unit to the undo environment and trims the size of the queue
        /// </summary>
        private void Enqueue(J3oe unit)
        {
            // Adding a new unit drops the redo branch. Every node from position onwards is
            // disposed and removed, so position ends null.
            while (position != null)
            {
                // discard the units that could have been redone
                var temp = position;
                position = position.Next;
                temp.Value.Dispose();
                units.Remove(temp);
            }
            // try to append the edit to the last item in the queue
            if (units.Last == null)
            {
                units.AddLast(unit);
            }
            else
            {
                if (mergeUnits)
                {
                    // try to merge the unit into the last edit in the queue
                    if (((ExXi) units.Last.Value).u05z(unit))
                    {
                        // merged, no need to add anything else
                        unit.Dispose();
                    }
                    else
                    {
                        // H04W returns true if the new unit supersedes the last one. The last unit
                        // is disposed and the new one takes its node.
                        if (((ExXi) unit).H04W(units.Last.Value))
                        {
                            // the new unit replaces the last one
                            units.Last.Value.Dispose();
                            units.Last.Value = unit;
                        }
                        else
                        {
                            units.AddLast(unit);
                        }
                    }
                }
                else
                {
                    units.AddLast(unit);
                }
            }
            // the maximum size is not exceeded, or trim the queue
            while (units.Count > size)
            {
                // Trimming the first node while position points at it would leave position
                // referring to a removed node, so the whole queue is cleared instead.
                if (position == units.First)
                {
                    OSoj();
                    break;
                }
                units.First.Value.Dispose();
                units.RemoveFirst();
            }
        }

        /// <summary>
        /// Retrieves a token that identifies the current position in the queue.
        /// </summary>
        /// <returns>the token of the unit that would be undone next</returns>
        public virtual object K0qR()
        {
            // The token is taken from the unit just before the redo position, which is the one
            // that would be undone next. An empty or fully undone queue returns one shared
            // emptyToken, so those states compare equal.
            System.Collections.Generic.LinkedListNode<J3oe> current = position == null ? units.Last : position.Previous;
            if (current != null)
            {
                return current.Value.L3oG();
            }
            return emptyToken;
        }

        /// <summary>
        /// Gets/sets the maximum size of the queue. If this value is set below
        /// the queue's actual size the queue is truncated accordingly.
        /// 
        /// Setting this value to zero clears the queue.
        /// </summary>
        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                if (size == value)
                {
                    return;
                }

                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value");

                bool oldCanRedo = CanRedo();
                bool oldCanUndo = CanUndo();
                try
                {
                    // Zero empties the queue at once, so the trim loop below has nothing left to
                    // do.
                    if (value == 0)
                    {
                        // clear the queue completely
                        OSoj();
                    }
                    // trim the queue if necessary
                    while (units.Count > value)
                    {
                        // The oldest unit is still waiting to be redone, so dropping units from
                        // the front would cut position loose, and the queue is emptied instead.
                        if (position == units.First)
                        {
                            // queue is completely trimmed, just clear it
                            foreach (J3oe unit in units)
                            {
                                unit.Dispose();
                            }
                            units.Clear();
                            position = null;
                            break;
                        }
                        units.First.Value.Dispose();
                        units.RemoveFirst();
                    }
                    size = value;
                }
                finally
                {
                    // State changes are reported even if trimming throws, so bound UI stays in
                    // step with what was removed.
                    FireStateChanges(oldCanRedo, oldCanUndo);
                }
            }
        }

        /// <summary>
        /// Gets the current undo name.
        /// </summary>
        public string UndoName
        {
            get
            {
                if (CanUndo())
                {
                    // The unit to undo sits just before position, or is the last node when
                    // position is null. CanUndo ensures that node exists.
                    System.Collections.Generic.LinkedListNode<J3oe> node = position == null ? units.Last : position.Previous;
                    return node.Value.N05h;
                }
                return defaultUndoName;
            }
        }

        /// <summary>
        /// Gets the current redo name.
        /// </summary>
        public string RedoName
        {
            get
            {
                if (CanRedo())
                {
                    // The unit at position is the next to be redone. CanRedo ensures position is
                    // not null.
                    return position.Value.H05t;
                }
                return defaultRedoName;
            }
        }

        /// <summary>
        /// Clears the queue and sets the position to zero.
        /// </summary>
        public virtual void OSoj()
        {
            bool oldCanRedo = CanRedo();
            bool oldCanUndo = CanUndo();

            foreach (J3oe unit in units)
            {
                unit.Dispose();
            }

            units.Clear();

            position = null;
            // The merge target is dropped so a later add cannot append to a disposed unit.
            currentUnit = null;

            FireStateChanges(oldCanRedo, oldCanUndo);
        }

        private void FireStateChanges(bool oldCanRedo, bool oldCanUndo)
        {
            bool changed = false;
            if (oldCanRedo != CanRedo())
            {
                r0qG("CanRedo");
                changed = true;
            }
            if (oldCanUndo != CanUndo())
            {
                r0qG("CanUndo");
                changed = true;
            }

            // The names are raised every time, because the active node can change while both flags
            // stay the same.
            r0qG("UndoName");
            r0qG("RedoName");
            if (changed)
            {
                // WPF commands bound to undo and redo only requery CanExecute when a flag actually
                // flipped.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Undoes the last performed unit if <see cref="CanUndo"/> returns true.
        /// An active nested edit is canceled first.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if an undo or redo is in progress or <see cref="CanUndo"/> returns false.</exception>
        public virtual void Undo()
        {
            if (performing)
            {
                throw new System.InvalidOperationException("Cannot undo while undo is in progress.");
            }
            if (!CanUndo())
            {
                throw new System.InvalidOperationException("Cannot undo!");
            }
            // An open nested edit is rolled back first, so its partial changes are not left on top
            // of the unit being undone.
            if (activeNestedEdit != null)
            {
                activeNestedEdit.NS9s();
            }
            // After undo or redo, the next add starts a fresh unit instead of merging into one
            // that is now out of place.
            currentUnit = null;
            bool oldCanRedo = CanRedo();

            if (position == null)
                position = units.Last;
            else
                position = position.Previous;


            // The node is reached through CanUndo, so it is never null here. The check guards the
            // step anyway.
            if (position != null)
            {
                bool wasPerforming = performing;
                performing = true;
                undoing = true;
                r0qG("PerformingUndo");
                try
                {
                    position.Value.Undo();
                    OnEditUndone();
                }
                finally
                {
                    // Only performing is restored. undoing keeps its value, which is harmless
                    // because PerformingUndo and PerformingRedo also require performing.
                    performing = wasPerforming;
                }
                r0qG("PerformingUndo");
            }
            // CanUndo was true on entry, since the check above throws otherwise, so true is passed
            // as the old value.
            FireStateChanges(oldCanRedo, true);
        }

        /// <summary>
        /// Redoes the last undone unit if <see cref="CanRedo"/> returns true.
        /// An active nested edit is canceled first.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if an undo or redo is in progress or <see cref="CanRedo"/> returns false.</exception>
        public virtual void Redo()
        {
            if (performing)
            {
                throw new System.InvalidOperationException("Cannot redo while undo is in progress.");
            }
            if (!CanRedo())
            {
                throw new System.InvalidOperationException("Cannot redo!");
            }
            if (activeNestedEdit != null)
            {
                activeNestedEdit.NS9s();
            }
            currentUnit = null;
            bool oldCanUndo = CanUndo();

            bool wasPerforming = performing;
            performing = true;
            undoing = false;
            r0qG("PerformingRedo");
            try
            {
                position.Value.Redo();
                OnEditRedone();
                // Position advances only after Redo succeeds. If Redo throws, the same unit stays
                // the redo target.
                position = position.Next;
            }
            finally
            {
                performing = wasPerforming;
                r0qG("PerformingRedo");
            }

            FireStateChanges(true, oldCanUndo);
        }

        /// <summary>
        /// Gets a flag that indicates whether this instance is
        /// <see cref="Undo"/>ing.
        /// </summary>
        public bool PerformingUndo
        {
            get { return performing && undoing; }
        }

        /// <summary>
        /// Gets a flag that indicates whether this instance is
        /// <see cref="Redo"/>ing.
        /// </summary>
        public bool PerformingRedo
        {
            get { return performing && !undoing; }
        }

        /// <summary>
        /// Determines whether there is a unit that can be undone.
        /// </summary>
        /// <returns> true if and only if the queue is not empty and the position
        /// is not at its start. </returns>
        public virtual bool CanUndo()
        {
            // An empty queue has null as both position and First, so the Count test is needed to
            // return false.
            return units.Count > 0 && position != units.First;
        }

        /// <summary>
        /// Determines whether there is a unit that can be redone.
        /// </summary>
        /// <returns> true if and only if the queue is not empty and the position
        /// is not at its end. </returns>
        public virtual bool CanRedo()
        {
            return units.Count > 0 && position != null;
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected virtual void r0qG(string name)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        private void OnEditUndone()
        {
            if (editUndone != null)
            {
                editUndone(this, System.EventArgs.Empty);
            }
        }

        private void OnEditRedone()
        {
            if (editRedone != null)
            {
                editRedone(this, System.EventArgs.Empty);
            }
        }

        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Event that is fired when the value of a certain property has changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The handler is swapped in lock-free with a compare-exchange and retried until no
                // concurrent add or remove intervened. The same pattern is used by the other event
                // accessors.
                System.ComponentModel.PropertyChangedEventHandler handler = propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler c;
                do
                {
                    c = handler;
                    System.ComponentModel.PropertyChangedEventHandler newValue =
                        (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(c, value);
                    handler =
                        System.Threading.Interlocked.CompareExchange(ref propertyChanged, newValue, c);
                } while (handler != c);
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler handler = propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler c;
                do
                {
                    c = handler;
                    System.ComponentModel.PropertyChangedEventHandler newValue =
                        (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(c, value);
                    handler =
                        System.Threading.Interlocked.CompareExchange(ref propertyChanged, newValue, c);
                } while (handler != c);
            }
        }

        private System.EventHandler<System.EventArgs> editUndone;

        /// <summary>
        /// Event that is fired when an edit was undone.
        /// </summary>
        public event System.EventHandler<System.EventArgs> EditUndone
        {
            add
            {
                System.EventHandler<System.EventArgs> handler = editUndone;
                System.EventHandler<System.EventArgs> c;
                do
                {
                    c = handler;
                    System.EventHandler<System.EventArgs> newValue =
                        (System.EventHandler<System.EventArgs>)System.Delegate.Combine(c, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref editUndone, newValue, c);
                } while (handler != c);
            }
            remove
            {
                System.EventHandler<System.EventArgs> handler = editUndone;
                System.EventHandler<System.EventArgs> c;
                do
                {
                    c = handler;
                    System.EventHandler<System.EventArgs> newValue =
                        (System.EventHandler<System.EventArgs>)System.Delegate.Remove(c, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref editUndone, newValue, c);
                } while (handler != c);
            }
        }

        private System.EventHandler<System.EventArgs> editRedone;

        /// <summary>
        /// Event that is fired when an edit was redone.
        /// </summary>
        public event System.EventHandler<System.EventArgs> EditRedone
        {
            add
            {
                System.EventHandler<System.EventArgs> handler = editRedone;
                System.EventHandler<System.EventArgs> c;
                do
                {
                    c = handler;
                    System.EventHandler<System.EventArgs> newValue =
                        (System.EventHandler<System.EventArgs>)System.Delegate.Combine(c, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref editRedone, newValue, c);
                } while (handler != c);
            }
            remove
            {
                System.EventHandler<System.EventArgs> handler = editRedone;
                System.EventHandler<System.EventArgs> c;
                do
                {
                    c = handler;
                    System.EventHandler<System.EventArgs> newValue =
                        (System.EventHandler<System.EventArgs>)System.Delegate.Remove(c, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref editRedone, newValue, c);
                } while (handler != c);
            }
        }

        public override string ToString()
        {
            return GetType().Name + "{ UndoName: " + UndoName + ", RedoName: " + RedoName + " }";
        }

        // Unit that remembers the time of its creation
        private sealed class TimedUnit : J3oe
        {
            public TimedUnit(string undoName, string redoName)
                : base(undoName, redoName)
            {
                creationTime = JVBj.b();
            }

            private readonly System.DateTime creationTime;

            public System.DateTime CreationTime
            {
                get { return creationTime; }
            }
        }

        // Helper class to automatically handle nested edits with IDisposable support
        private class NestedEdit : k3gA, System.IDisposable
        {
            private readonly B3e4 engine;
            private readonly NestedEdit parent;
            private readonly J3oe unit;

            private bool finished;
            private bool canceled;

            public NestedEdit(B3e4 engine, NestedEdit parent, J3oe unit)
            {
                this.engine = engine;
                this.parent = parent;
                this.unit = unit;
            }

            public void NS9s()
            {
                if (finished)
                    throw new System.NotSupportedException("Edit cannot be canceled anymore.");

                canceled = true;

                // rollback all changes
                unit.OSoj();
                // The edit is marked finished before the engine searches for the next active edit,
                // so FindActive skips it.
                Finish();
                engine.UpdateActiveNestedEdit();
            }

            public void q0qE()
            {
                if (finished)
                    throw new System.NotSupportedException("Edit cannot be committed anymore.");

                // commit all changes
                Finish();
                engine.UpdateActiveNestedEdit();
                // no edits, no unit
                if (unit.Count == 0 && engine.activeNestedEdit == parent)
                {
                    return;
                }
                if (parent != null)
                {
                    // An inner commit merges into its parent. Only a root commit reaches the
                    // engine queue, and engine.k0qB routes it past any other edit that is still
                    // active.
                    parent.Add(unit);
                }
                else
                {
                    engine.k0qB(unit);
                }
            }

            internal void Add(ExXi edit)
            {
                if (finished)
                {
                    // Edits arriving after a cancel are disposed, so nothing reaches a rolled-back
                    // group. After a commit they still extend the committed unit.
                    if (canceled)
                    {
                        edit.Dispose();
                    }
                    else
                    {
                        unit.Add(edit);
                    }
                }
                else
                {
                    unit.Add(edit);
                }
            }

            internal NestedEdit FindActive()
            {
                return finished ? parent == null ? null : parent.FindActive() : this;
            }

            private void Finish()
            {
                finished = true;
            }

            /// <summary> 
            /// If the edit is still active (not committed or canceled), it is committed
            /// before disposal
            /// </summary>
            public void Dispose()
            {
                if (!finished)
                {   //only when dispose is called before commit or cancel
                    // Disposing an unfinished edit commits it rather than cancelling it. A using
                    // block therefore keeps its changes when it exits early.
                    q0qE();
                }
                Finish();
            }
        }
    }
}
