namespace zaldaNia.Support
{
    #pragma warning disable 1591
    ///<summary>
    /// Base class for undo units that tracks whether the unit is currently done
    /// and delegates the actual work to <see cref="UndoCore"/> and <see cref="RedoCore"/>.
    /// </summary>
    #pragma warning restore 1591
    public abstract class UndoUnitBase : IUndoUnit
    {
        private readonly string undoName;
        private readonly string redoName;

        /// <summary>
        /// Performs the actual undo operation.
        /// </summary>
        protected abstract void UndoCore();

        /// <summary>
        /// Performs the actual redo operation.
        /// </summary>
        protected abstract void RedoCore();

        ///<summary>
        /// Creates a new instance that uses the same name for undo and redo.
        ///</summary>
        ///<param name="undoName">The undo and redo name for this instance.</param>
        protected UndoUnitBase(string undoName) : this(undoName, undoName) {
        }

        /// <summary>
        /// A unit starts in the done state, matching a change that has already been performed when
        /// the unit is created.
        /// </summary>
        private bool done = true;

        ///<summary>
        /// Creates a new instance using the given undo and redo names.
        ///</summary>
        ///<param name="undoName">The undo name for this instance.</param>
        ///<param name="redoName">The redo name for this instance.</param>
        protected UndoUnitBase(string undoName, string redoName) {
            this.undoName = undoName;
            this.redoName = redoName;
        }

        public void Undo() {
            // The flag makes repeated Undo calls no-ops, so UndoCore runs only once per done
            // state.
            if (done) {
                done = false;
                UndoCore();
            }
        }

        public void Redo() {
            // Redo runs RedoCore only after an undo, and the flag switches back before the call.
            if (!done) {
                done = true;
                RedoCore();
            }
        }

        public virtual bool CanUndo() {
            return done;
        }

        public virtual bool CanRedo() {
            return !done;
        }

        public string UndoName {
            get {
                return undoName;
            }
        }

        public virtual string RedoName {
            get {
                return redoName;
            }
        }

        /// <summary>
        /// By default a unit never merges with another one; subclasses may override this.
        /// </summary>
        public virtual bool TryMerge(IUndoUnit unit) {
            return false;
        }

        public virtual bool TryAbsorb(IUndoUnit unit) {
            return false;
        }

        public virtual void Dispose() {
        }

        public override string ToString() {
            return string.Concat(new object[]{GetType().Name, "[UndoName: ", undoName, "; RedoName: ", redoName, "; Done: ", done, "]"});
        }
    }
}
