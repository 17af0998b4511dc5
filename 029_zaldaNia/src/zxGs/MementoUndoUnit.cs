/*
 * Records a change on a subject as a pair of states and restores one of them through a DxD7
 * object: Undo passes the old state to y043, and Redo passes the new one. The shorter constructor
 * gets the new state by calling support.L04x on the subject when the unit is built. Consecutive
 * units for the same subject merge, keeping the earliest old state and the latest new state.
 */
namespace zxGs {
    internal class MementoUndoUnit : HxTD {
        private readonly DxD7 support;
        private readonly object subject;
        private object oldState;
        private object newState;

        public MementoUndoUnit(DxD7 support, object subject, object oldState, string undoName, string redoName)
                : base(undoName, redoName) {
            this.support = support;
            this.subject = subject;
            this.oldState = oldState;
            this.newState = support.L04x(subject);
        }

        /// <summary>
        /// Drops both state references once the base cleanup has run.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            this.newState = null;
            this.oldState = null;
        }

        public MementoUndoUnit(DxD7 support, object subject, object oldState, object newState, string undoName, string redoName)
                : base(undoName, redoName) {
            this.support = support;
            this.subject = subject;
            this.oldState = oldState;
            this.newState = newState;
        }

        public override void Undo() {
            this.support.y043(this.subject, this.oldState);
        }

        public override void Redo() {
            this.support.y043(this.subject, this.newState);
        }

        /// <summary>
        /// Absorbs a later unit for the same subject, compared by reference, by taking its new
        /// state. For example, A→B followed by B→C becomes A→C.
        /// </summary>
        public override bool u05z(ExXi a) {
            MementoUndoUnit other = a as MementoUndoUnit;
            if (other != null && other.subject == this.subject) {
                this.newState = other.newState;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes over an earlier unit for the same subject by adopting its old state, which gives
        /// the same A→C result from the other side.
        /// </summary>
        public override bool H04W(ExXi a) {
            MementoUndoUnit other = a as MementoUndoUnit;
            if (other != null && other.subject == this.subject) {
                this.oldState = other.oldState;
                return true;
            }
            return false;
        }

        public override string ToString() {
            return this.GetType().Name + "{ Support: " + this.support?.ToString() + ", Subject: " + this.subject?.ToString() + ", OldState: " + this.oldState?.ToString() + ", NewState: " + this.newState?.ToString() + "}";
        }
    }
}
