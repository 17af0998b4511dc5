namespace zaldaNia.Support
{
    using zaldaNia.Support.Annotations;

    /// <summary>
    /// Represents a state of a <see cref="StateMachine"/>.
    /// </summary>
    /// <seealso cref="StateEntered"/>
    public sealed class State
    {
        /// <summary>
        /// Gets or sets a value indicating whether this state is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this state is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// New states start enabled.
        /// </summary>
        private bool enabled = true;

        internal StateMachine Machine;
        internal State NextState;
        internal State PreviousState;
        internal Transition FirstOutgoing;
        internal Transition LastOutgoing;
        internal Transition FirstIncoming;
        internal Transition LastIncoming;

        /// <summary>
        /// Gets or sets a user-defined Tag object allowing the storage of additional custom data.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Occurs when this state is entered.
        /// </summary>
        public event StateChangedHandler StateEntered;

        /// <summary>
        /// Occurs when this state is left.
        /// </summary>
        public event StateChangedCallback StateExited;

        /// <summary>
        /// Returns name of the state and it's <see cref="Tag" /> .
        /// </summary>
        /// <returns>
        /// string
        /// </returns>
        public override string ToString()
        {
            // With a null Tag, string concatenation treats it as empty, so the result is just
            // "State ".
            return "State " + this.Tag;
        }

        internal State(StateMachine machine, StateChangedHandler stateEntered)
        {
            this.Machine = machine;
            // A null handler is skipped, leaving the event with no subscribers.
            if (stateEntered != null)
            {
                StateEntered += stateEntered;
            }
        }

        internal void RaiseStateEntered(State other)
        {
            if (StateEntered != null)
            {
                // Handlers receive this state first and the other state second.
                StateEntered(this, other);
            }
        }

        internal void RaiseStateExited(State other)
        {
            if (StateExited != null)
            {
                // The argument order is reversed compared with StateEntered: the other state is
                // passed first and this state second. Handlers for the two events must not assume
                // the same parameter order.
                StateExited(other, this);
            }
        }
    }
}
