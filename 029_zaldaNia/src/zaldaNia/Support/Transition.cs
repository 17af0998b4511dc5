namespace zaldaNia.Support
{
    using zaldaNia.Canvas.Input;
    using System;
    using System.Linq;



    /// <summary>
    /// Represents a transition from one <seealso cref="zaldaNia.Support.State"/> to another.
    /// </summary>
    public sealed class Transition
    {
        /// <summary>
        /// Gets or sets the event recognizer that decides whether this transition should be executed on a given event.
        /// </summary>
        /// <value>
        /// A delegate that decides whether this transition should be executed on a given event.
        /// </value>
        public EventFilterPredicate EventRecognizer
        {
            get { return Recognizer; }
            set { Recognizer = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this transition is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Only the owning machine calls this, so every transition is already linked into both its
        /// source's outgoing list and its target's incoming list.
        /// </summary>
        internal Transition(StateMachine machine, State source, State target, EventFilterPredicate recognizer, TransitionHandler transitionDone)
        {
            this.Owner = machine;
            Recognizer = recognizer;
            if (transitionDone != null)
            {
                TransitionDone += transitionDone;
            }
            this.SourceState = source;
            // An empty outgoing list makes this transition both head and tail. Otherwise it is
            // appended, so outgoing transitions keep creation order.
            if (source.FirstOutgoing == null)
            {
                source.FirstOutgoing = source.LastOutgoing = this;
            }
            else
            {
                // The old tail must point forward to this transition before the tail is replaced,
                // or the forward chain would lose it.
                source.LastOutgoing.NextOutgoing = this;
                PreviousOutgoing = source.LastOutgoing;
                source.LastOutgoing = this;
            }
            this.TargetState = target;
            // Same append as for the source. When a transition loops back to its own state, it
            // joins that state's outgoing and incoming lists through separate link fields.
            if (target.FirstIncoming == null)
            {
                target.FirstIncoming = target.LastIncoming = this;
            }
            else
            {
                target.LastIncoming.NextIncoming = this;
                this.PreviousIncoming = target.LastIncoming;
                target.LastIncoming = this;
            }
        }

        /// <summary>
        /// Indicates whether this transition can be executed on the specified event.
        /// </summary>
        /// <param name="eventSource"/>
        /// <param name="eventArgs"/>
        /// <returns>
        /// <code>true</code> if this transition must be executed or should run if possible.
        /// </returns>
        public bool Recognize(object eventSource, EventArgs eventArgs)
        {
            // A null recognizer accepts every event, so a transition created without one fires on
            // any input. This check ignores Enabled.
            return Recognizer == null || Recognizer(eventSource, eventArgs);
        }

        internal void RaiseTransitionDone()
        {
            // With no subscribers the event field is null, so the null check is needed before
            // invoking.
            if (TransitionDone != null)
            {
                TransitionDone(this);
            }
        }

        /// <summary>
        /// Occurs after the transition and the target state have been executed.
        /// </summary>
        public event TransitionHandler TransitionDone;

        /// <summary>
        /// Gets the source state of the state machine.
        /// </summary>
        public State Source
        {
            get { return this.SourceState; }
        }

        /// <summary>
        /// Gets the target state of the state machine.
        /// </summary>
        public State Target
        {
            get { return TargetState; }
        }

        /// <summary>
        /// New transitions start enabled.
        /// </summary>
        private bool enabled = true;

        internal Transition NextIncoming;
        internal Transition NextOutgoing;
        internal State SourceState;
        internal Transition PreviousIncoming;
        internal Transition PreviousOutgoing;
        internal State TargetState;
        internal Transition PreviousTransition;
        internal Transition NextTransition;
        internal StateMachine Owner;
        internal EventFilterPredicate Recognizer;

        /// <summary>
        /// Optional custom data.
        /// </summary>
        public object Tag { get; set; }
    }
}
