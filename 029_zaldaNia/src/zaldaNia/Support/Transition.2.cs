/*
 * Each transition links itself into two doubly linked chains when it is built: one off its source
 * state and one off its target state. The owning machine also links it into its own transition
 * list and unlinks it from all three on removal. StateMachine.Run asks each enabled outgoing
 * transition of the current state to recognize an event. TakeTransition raises TransitionDone
 * before the current state moves to the target.
 */
using System;
using zaldaNia.Canvas.Input;

namespace zaldaNia.Support {
  /// <summary>
  /// A transition from a source <see cref="State"/> to a target <see cref="State"/> of a <see cref="StateMachine"/>.
  /// </summary>
  public sealed class Transition {
    /// <summary>
    /// StateMachine.Remove clears this to null and throws unless this equals the calling machine.
    /// </summary>
    internal StateMachine Owner;
    internal Transition NextIncoming;
    internal Transition NextOutgoing;
    internal Transition PreviousIncoming;
    internal Transition PreviousOutgoing;
    internal Transition NextTransition;
    internal Transition PreviousTransition;
    internal State SourceState;
    internal State TargetState;
    internal EventPredicate Recognizer;
    private object tag;
    private bool enabled = true;

    public event TransitionHandler TransitionDone;

    public object Tag {
      get { return tag; }
      set { tag = value; }
    }

    internal Transition(StateMachine owner, State source, State target, EventPredicate recognizer, TransitionHandler transitionDone) {
      Owner = owner;
      Recognizer = recognizer;
      if (transitionDone != null) {
        TransitionDone += transitionDone;
      }
      SourceState = source;
      // This appends to the source's chain: it sets both d and e when d is empty, otherwise it
      // links after e.
      if (source.d == null) {
        source.d = source.e = this;
      } else {
        source.e.NextOutgoing = this;
        PreviousOutgoing = source.e;
        source.e = this;
      }
      TargetState = target;
      if (target.f == null) {
        target.f = target.g = this;
      } else {
        target.g.NextIncoming = this;
        PreviousIncoming = target.g;
        target.g = this;
      }
    }

    /// <summary>
    /// Determines whether the given event triggers this transition.
    /// </summary>
    public bool Recognize(object eventSource, EventArgs eventArgs) {
      // A null recognizer accepts every event.
      return Recognizer == null || Recognizer(eventSource, eventArgs);
    }

    internal void RaiseTransitionDone() {
      if (TransitionDone != null) {
        TransitionDone(this);
      }
    }

    public EventPredicate EventRecognizer {
      get { return Recognizer; }
      set { Recognizer = value; }
    }

    /// <summary>
    /// When false, StateMachine.Run skips this transition, although it stays linked.
    /// </summary>
    public bool Enabled {
      get { return enabled; }
      set { enabled = value; }
    }

    public State Source {
      get { return SourceState; }
    }

    public State Target {
      get { return TargetState; }
    }
  }
}
