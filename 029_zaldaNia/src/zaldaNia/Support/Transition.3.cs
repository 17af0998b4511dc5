/*
 * An edge of the state machine. The constructor records the source and target and appends the
 * transition to the tail of the source's outgoing list and of the target's incoming list. Accepts
 * uses an optional predicate to decide whether an event matches. OnTransitionDone notifies
 * TransitionDone subscribers and passes the transition itself. Enabled and Tag can be set freely
 * by callers.
 */
namespace zaldaNia.Support {
  using zaldaNia.Canvas.Input;

  public sealed class Transition {
    private InputAction transitionDone;
    /// <summary>
    /// Same lock-free compare-and-swap subscription loop as the State events, so concurrent
    /// subscribers are not lost.
    /// </summary>
    public event InputAction TransitionDone {
      add {
        InputAction n = this.transitionDone;
        InputAction o;
        do {
          o = n;
          InputAction q = (InputAction) System.Delegate.Combine(o, value);
          n = System.Threading.Interlocked.CompareExchange(ref this.transitionDone, q, o);
        } while (object.ReferenceEquals(n, o) == false);
      }
      remove {
        InputAction n = this.transitionDone;
        InputAction o;
        do {
          o = n;
          InputAction q = (InputAction) System.Delegate.Remove(o, value);
          n = System.Threading.Interlocked.CompareExchange(ref this.transitionDone, q, o);
        } while (object.ReferenceEquals(n, o) == false);
      }
    }
    private object tag;
    public object Tag {
      get {
        return this.tag;
      }
      set {
        this.tag = value;
      }
    }

    internal StateMachine Owner;
    internal Transition NextInTarget;
    internal Transition NextInSource;
    internal Transition PreviousInTarget;
    internal Transition PreviousInSource;
    internal Transition LeftTransition;
    internal Transition RightTransition;
    internal State SourceState;
    internal State TargetState;
    private bool enabled = true;
    internal EventPredicate Recognizer;
    internal Transition(StateMachine owner, State source, State target, EventPredicate recognizer, InputAction doneHandler) {
      this.Owner = owner;
      this.Recognizer = recognizer;
      if (doneHandler != null) {
        this.TransitionDone += doneHandler;
      }

      this.SourceState = source;
      // If the source has no outgoing transitions, this one becomes both head and tail. Otherwise
      // it is linked after the old tail and becomes the new tail. For example, creating A, then B,
      // then C from one source gives the outgoing order A, B, C.
      if (source.FirstOutgoing == null) {
        source.FirstOutgoing = source.LastOutgoing = this;
      } else {
        source.LastOutgoing.NextInSource = this;
        this.PreviousInSource = source.LastOutgoing;
        source.LastOutgoing = this;
      }

      this.TargetState = target;
      // Same append for the target's incoming list. A self-loop, where source equals target, ends
      // up in both lists of the same state.
      if (target.FirstIncoming == null) {
        target.FirstIncoming = target.LastIncoming = this;
      } else {
        target.LastIncoming.NextInTarget = this;
        this.PreviousInTarget = target.LastIncoming;
        target.LastIncoming = this;
      }
    }

    public bool Accepts(object eventSource, System.EventArgs eventArgs) {
      // A null recognizer accepts every event. Otherwise the predicate's result decides. Enabled
      // is not consulted here.
      return this.Recognizer == null || this.Recognizer(eventSource, eventArgs);
    }

    public EventPredicate EventRecognizer {
      get {
        return this.Recognizer;
      }
      set {
        this.Recognizer = value;
      }
    }

    public bool Enabled {
      get {
        return this.enabled;
      }
      set {
        this.enabled = value;
      }
    }

    public State Source {
      get {
        return this.SourceState;
      }
    }

    public State Target {
      get {
        return this.TargetState;
      }
    }

    internal void OnTransitionDone() {
      if (this.transitionDone != null) {
        // Subscribers receive the transition itself as the only argument. Nothing happens when no
        // handler is subscribed.
        this.transitionDone(this);
      }
    }
  }
}
