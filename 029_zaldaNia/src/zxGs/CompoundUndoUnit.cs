/*
 * Groups several ExXi units into one that undoes them from last to first and redoes them from
 * first to last. The done flag tracks whether the group is currently applied. Adding and removing
 * are allowed only while done is true, Undo sets it to false, and Redo sets it back to true. The
 * inUndoRedo flag blocks nested undo or redo, and units added while it is set are disposed. A new
 * unit may merge with the last unit held. An unset undo or redo name is taken from an added unit.
 * Dispose frees every held unit and leaves the group inert.
 */
namespace zxGs {
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class CompoundUndoUnit : ExXi, IDisposable {
        /// <summary>
        /// Starts true, so a fresh group counts as applied and can be added to and undone.
        /// </summary>
        private bool done = true;
        private readonly object syncRoot = new object();
        private LinkedList<ExXi> units;
        private string undoName;
        private string redoName;
        /// <summary>
        /// Set only while the Undo or Redo loop runs, so calls that child units make during the
        /// loop can be recognised.
        /// </summary>
        private bool inUndoRedo;
        private bool disposed;

        public CompoundUndoUnit()
                : this(null, null) {
        }

        public CompoundUndoUnit([CanBeNull]string undoName, [CanBeNull]string redoName) {
            this.units = new LinkedList<ExXi>();
            this.undoName = undoName;
            this.redoName = redoName;
        }

        /// <summary>
        /// Reports 0 after Dispose, because units is null by then.
        /// </summary>
        public int Count {
            get {
                return this.disposed ? 0 : this.units.Count;
            }
        }

        /// <summary>
        /// The getter maps a null name to an empty string. The stored null is what lets Add fill
        /// the name from a unit.
        /// </summary>
        public string H05t {
            get {
                return this.redoName ?? string.Empty;
            }
            set {
                if (this.redoName != value) {
                    this.redoName = value;
                }
            }
        }

        public string N05h {
            get {
                return this.undoName ?? string.Empty;
            }
            set {
                if (this.undoName != value) {
                    this.undoName = value;
                }
            }
        }

        internal object SyncRoot {
            get {
                return this.syncRoot;
            }
        }

        /// <summary>
        /// Returning false from both merge hooks means this group never absorbs a following unit
        /// and never replaces a preceding one when it sits inside another group.
        /// </summary>
        bool ExXi.u05z(ExXi a) {
            return false;
        }

        bool ExXi.H04W(ExXi a) {
            return false;
        }

        /// <summary>
        /// During Undo or Redo the unit is disposed instead of stored, which keeps the group's
        /// contents fixed while it replays.
        /// </summary>
        public virtual void Add([Fxfb] ExXi unit) {
            if (this.disposed) {
                throw new NotSupportedException("Cannot add to a disposed unit.");
            }

            // An undone group rejects additions unless the call comes from inside its own Undo or
            // Redo loop.
            if (!this.done && !this.inUndoRedo) {
                throw new Exception("Cannot add a unit to an undone compound unit.");
            }

            if (this.undoName == null) {
                this.N05h = unit.N05h;
            }

            if (this.redoName == null) {
                this.H05t = unit.H05t;
            }

            if (this.inUndoRedo) {
                unit.Dispose();
            } else {
                this.AddOrMerge(unit);
            }
        }

        /// <summary>
        /// Only the last held unit is considered. If it absorbs the new unit, the new one is
        /// disposed. If the new unit takes over the last one, the old one is disposed and replaced
        /// in place. Otherwise the new unit is appended. For example, two MementoUndoUnit objects
        /// for the same subject collapse into one entry.
        /// </summary>
        private void AddOrMerge(ExXi unit) {
            if (this.units.Last != null) {
                if (this.units.Last.Value.u05z(unit)) {
                    unit.Dispose();
                } else if (unit.H04W(this.units.Last.Value)) {
                    this.units.Last.Value.Dispose();
                    this.units.Last.Value = unit;
                } else {
                    this.units.AddLast(unit);
                }
            } else {
                this.units.AddLast(unit);
            }
        }

        /// <summary>
        /// Disposes and drops every unit but leaves done and the names as they are, so the group
        /// can still be added to.
        /// </summary>
        public virtual void Clear() {
            if (this.disposed) {
                return;
            }

            foreach (var unit in this.units) {
                unit.Dispose();
            }

            this.units.Clear();
        }

        public virtual void Undo() {
            if (this.disposed) {
                throw new NotSupportedException("Cannot undo a disposed unit.");
            }

            if (this.inUndoRedo) {
                throw new NotSupportedException("Cannot undo while undo is in progress.");
            }

            if (!(this.CanUndo())) {
                throw new Exception("Cannot undo!");
            }

            LinkedListNode<ExXi> last = this.units.Last;
            // The finally block restores the flag even if a child's Undo throws, and done becomes
            // false in that case as well.
            bool isInUndoRedo = this.inUndoRedo;
            this.inUndoRedo = true;

            try {
                // Walks from the last unit back to the first, so later changes are reverted before
                // the ones they were built on.
                for (; last != null; last = last.Previous) {
                    last.Value.Undo();
                }
            } finally {
                this.inUndoRedo = isInUndoRedo;
                this.done = false;
            }
        }

        public virtual void Redo() {
            if (this.disposed) {
                throw new NotSupportedException("Cannot redo a disposed unit.");
            }

            if (this.inUndoRedo) {
                throw new NotSupportedException("Cannot redo while undo is in progress.");
            }

            if (!(this.CanRedo())) {
                throw new Exception("Cannot Redo!");
            }

            LinkedListNode<ExXi> first = this.units.First;
            bool isInUndoRedo = this.inUndoRedo;
            this.inUndoRedo = true;

            try {
                // Forward order replays the changes in the order they were recorded.
                for (; first != null; first = first.Next) {
                    first.Value.Redo();
                }
            } finally {
                this.inUndoRedo = isInUndoRedo;
                this.done = true;
            }
        }

        /// <summary>
        /// Searches from the end and removes the first unit with the same reference, without
        /// disposing it. Returns false when the unit is absent or the group is disposed, and throws
        /// during replay or after the group has been undone.
        /// </summary>
        public virtual bool Remove([Fxfb] ExXi unit) {
            if (this.disposed) {
                return false;
            }

            if (this.inUndoRedo) {
                throw new Exception("Cannot remove a unit while performing undos and redos.");
            }

            if (this.done) {
                for (var linkedListNode = this.units.Last; linkedListNode != null; linkedListNode = linkedListNode.Previous) {
                    if (object.ReferenceEquals(linkedListNode.Value, unit)) {
                        this.units.Remove(linkedListNode);
                        return true;
                    }
                }

                return false;
            }

            throw new Exception("Cannot remove a unit after the compound unit has been undone.");
        }

        /// <summary>
        /// CanUndo needs the applied state and CanRedo needs the opposite, so at most one of them
        /// is true at a time.
        /// </summary>
        public virtual bool CanUndo() {
            return this.done && !this.disposed && !this.inUndoRedo;
        }

        public virtual bool CanRedo() {
            return !this.done && !this.disposed && !this.inUndoRedo;
        }

        /// <summary>
        /// A second call returns at once. Afterwards units is null and Count is 0, Clear and Remove
        /// do nothing, and Add, Undo and Redo throw.
        /// </summary>
        public void Dispose() {
            if (this.disposed) {
                return;
            }

            foreach (var unit in this.units) {
                unit.Dispose();
            }

            this.units.Clear();
            this.units = null;
            this.disposed = true;
        }

        public bool IsDisposed {
            get {
                return this.disposed;
            }
        }

        public override string ToString() {
            return this.GetType().Name + "{ UndoName: " + this.undoName + ", RedoName: " + this.redoName + " }";
        }
    }
}
