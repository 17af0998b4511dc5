using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Input;

namespace zaldaNia.Support {
  /// <summary>
  /// A deterministic finite state machine which is based upon event driven transitions.
  /// If a transition is fired it simply sets the current state to the transitions target state.
  /// Additionally the defined transition handlers will be called.
  /// </summary>
  /// <seealso cref="State"/>
  /// <seealso cref="Transition"/>
  public class StateMachine {
    /// <summary>
    /// The states form a doubly linked list from first to last, and count has to match its length
    /// because States sizes its array from it.
    /// </summary>
    private State first, last;
    private int count;
    private Transition startTransition, lastTransition;
    private int transitionCount;
    private TransitionHandler transitionDoneHandler;
    private StateChangedHandler stateEnteredHandler;
    private StateChangingHandler stateExitedHandler;
    private TransitionEventHandler transitionCreatedHandler, transitionRemovedHandler;
    private StateEntryHandler stateCreatedHandler, stateRemovedHandler;
    private readonly State startState;
    private State cs;
    private bool running;

    public event TransitionHandler TransitionDone {
      add { transitionDoneHandler += value; }
      remove { transitionDoneHandler -= value; }
    }

    public event StateChangedHandler StateEntered {
      add { stateEnteredHandler += value; }
      remove { stateEnteredHandler -= value; }
    }
    
    public event StateChangingHandler StateExited {
      add { stateExitedHandler += value; }
      remove { stateExitedHandler -= value; }
    }

    public event TransitionEventHandler TransitionCreated {
      add { transitionCreatedHandler += value; }
      remove { transitionCreatedHandler -= value; }
    }

    public event TransitionEventHandler TransitionRemoved {
      add { transitionRemovedHandler += value; }
      remove { transitionRemovedHandler -= value; }
    }

    public event StateEntryHandler StateCreated {
      add { stateCreatedHandler += value; }
      remove { stateCreatedHandler -= value; }
    }

    public event StateEntryHandler StateRemoved {
      add { stateRemovedHandler += value; }
      remove { stateRemovedHandler -= value; }
    }

    public StateMachine() : this(null, null) { }

    public StateMachine(TransitionHandler td, StateChangedHandler se) : this(td, se, null) { }

    /// <summary>
    /// With no start state given, a fresh state is added and used as both the start state and the
    /// current state. No change event is raised for this initial state.
    /// </summary>
    public StateMachine(TransitionHandler td, StateChangedHandler se, State startState) {
      State ss = startState;
      if (startState == null) {
        ss = CreateState();
      }
      var oss = ss;
      this.cs = ss;
      this.startState = oss;
      if (td != null) {
        TransitionDone += td;
      }
      if (se != null) {
        StateEntered += se;
      }
    }

    /// <summary>
    /// Gets/Sets the current state. Setting this property does not fire a transition.
    /// </summary>
    public State CurrentState {
      get { return cs; }
      // Assigning the state that is already current raises no exit or enter callbacks.
      set {
        if (value == null) {
          throw new ArgumentNullException();
        }
        if (cs == value) {
          return;
        }
        State old = cs; cs = value;
        OnCurrentStateChanged(cs, old);
      }
    }

    public Transition FindTransition(State srcState, State targetState) {
      foreach (var transition in Transitions) {
        if (transition.Source == srcState) {
          if (transition.Target == targetState)
            return transition;
        }
      }
      return null;
    }
    
    public void Reset() {
      CurrentState = StartState;
    }
    
    /// <summary>
    /// Removes the given state.
    /// </summary>
    /// <exception cref="ArgumentException">If the start state should be removed or if the state is not a member of this machine.</exception>
    public void Remove(State state) {
      // The ownership check comes first, so a state that was already removed (owner null) throws
      // instead of being unlinked a second time.
      if (state.Machine != this) {
        throw new ArgumentException("Not owner!");
      }
      if (state == startState) {
        throw new ArgumentException("Cannot remove start state");
      }

      // unlink
      Transition next;
      // The next link is read before removing, because Remove(Transition) relinks the list that is
      // being walked. A self-loop is removed through the incoming list, so it is gone before the
      // outgoing pass starts.
      for (Transition t = state.FirstIncoming; t != null; t = next) {
        next = t.NextIncoming;
        Remove(t);
      }
      for (Transition t = state.FirstOutgoing; t != null; t = next) {
        next = t.NextOutgoing;
        Remove(t);
      }

      // unlink from machine
      if (state == first) {
        first = state.NextState;
      }
      if (state == last) {
        last = state.PreviousState;
      }
      if (state.PreviousState != null) {
        state.PreviousState.NextState = state.NextState;
      }
      if (state.NextState != null) {
        state.NextState.PreviousState = state.PreviousState;
      }
      // A null owner marks the state as detached, so later Remove or AddTransition calls on it
      // throw.
      state.Machine = null;

      count--;
      if (stateRemovedHandler != null) {
        stateRemovedHandler(this, state);
      }

      // Resetting happens after removal, so the removed state still gets its exit callback and the
      // start state gets its enter callback.
      if (state == cs) {
        Reset();
      }
    }

    /// <summary>
    /// Removes the given transition.
    /// </summary>
    /// <exception cref="ArgumentException">If the transition is not a member of this machine.</exception>
    public void Remove(Transition transition) {
      // A transition that was already removed has a null owner and throws here.
      if (transition.Owner != this) {
        throw new ArgumentException("Not owner!");
      }

      // unlink incoming/outgoing
      if (transition.SourceState.FirstOutgoing == transition) {
        transition.SourceState.FirstOutgoing = transition.NextOutgoing;
      }
      if (transition.SourceState.LastOutgoing == transition) {
        transition.SourceState.LastOutgoing = transition.PreviousOutgoing;
      }
      if (transition.TargetState.FirstIncoming == transition) {
        transition.TargetState.FirstIncoming = transition.NextIncoming;
      }
      if (transition.TargetState.LastIncoming == transition) {
        transition.TargetState.LastIncoming = transition.PreviousIncoming;
      }
      if (transition.PreviousIncoming != null) {
        transition.PreviousIncoming.NextIncoming = transition.NextIncoming;
      }
      if (transition.PreviousOutgoing != null) {
        transition.PreviousOutgoing.NextOutgoing = transition.NextOutgoing;
      }
      if (transition.NextIncoming != null) {
        transition.NextIncoming.PreviousIncoming = transition.PreviousIncoming;
      }
      if (transition.NextOutgoing != null) {
        transition.NextOutgoing.PreviousOutgoing = transition.PreviousOutgoing;
      }

      // unlink from machine
      if (transition.PreviousTransition == null) {
        startTransition = transition.NextTransition;
      } else {
        transition.PreviousTransition.NextTransition = transition.NextTransition;
      }
      if (transition.NextTransition == null) {
        lastTransition = transition.PreviousTransition;
      } else {
        transition.NextTransition.PreviousTransition = transition.PreviousTransition;
      }

      // The transition's own Previous and Next links are left unchanged. Only its owner is
      // cleared.
      transition.Owner = null;
      
      transitionCount--;
      if (transitionRemovedHandler != null) {
        transitionRemovedHandler(this, transition);
      }
    }

    /// <summary>
    /// Gets all <see cref="State"/>s.
    /// </summary>
    public IEnumerable<State> States {
      get {
        // A snapshot copy lets callers add or remove states while they enumerate.
        State[] ret = new State[count];
        int i = 0;
        for (State s = first; s != null; s = s.NextState) {
          ret[i++] = s;
        }
        return ret;
      }
    }

    /// <summary>
    /// Gets all <see cref="Transition"/>s.
    /// </summary>
    public IEnumerable<Transition> Transitions {
      get {
        // A snapshot, so FindTransition and other callers are not disturbed when the list changes
        // during enumeration.
        Transition[] ret = new Transition[transitionCount];
        int i = 0;
        for (Transition t = startTransition; t != null; t = t.NextTransition) {
          ret[i++] = t;
        }
        return ret;
      }
    }

    /// <summary>
    /// Gets the start state.
    /// </summary>
    public State StartState {
      get { return startState; }
    }

    /// <summary>
    /// Creates a new state.
    /// </summary>
    public State CreateState() {
      return CreateState(null);
    }

    /// <summary>
    /// Creates a new <see cref="State"/>.
    /// </summary>
    /// <param name="stateEntered">Callback that is invoked when the state has been entered.</param>
    public State CreateState(StateChangedHandler stateEntered) {
      State ret = new State(this, stateEntered);
      if (first == null) {
        last = first = ret;
      } else {
        last.NextState = ret;
        ret.PreviousState = last;
        last = ret;
      }
      count++;
      if (stateCreatedHandler != null) {
        stateCreatedHandler(this, ret);
      }
      return ret;
    }
    
    /// <summary>
    /// Creates a transition from the given source state to the given target state.
    /// </summary>
    public Transition AddTransition(State source, State target) {
      return AddTransition(source, target, (EventFilterPredicate)null, null);
    }

    /// <summary>
    /// Creates a transition from the given source state to the given target state that will fired if the recognizer yields <code>true</code> on a given event.
    /// </summary>
    public Transition AddTransition(State source, State target, EventFilterPredicate er) {
      return AddTransition(source, target, er, null);
    }


    /// <summary>
    /// Creates a transition from the given source state to the given target state that will fired if the recognizer yields <code>true</code> on a given event.
    /// </summary>
    public Transition AddTransition(State source, State target, IEventFilter er) {
      State s = source;
      State t = target;
      EventFilterPredicate e;
      // The filter's method is bound as the predicate. A null filter gives a transition that
      // matches every event.
      if (er != null)
        e = new EventFilterPredicate(er.Filter);
      else e = null;
      return AddTransition(s, t, e, null);
    }

    /// <summary>
    /// Creates a transition from the given source state to the given target state that will fired if the recognizer yields <code>true</code> on a given event.
    /// </summary>
    public Transition AddTransition(State source, State target, IEventFilter er, TransitionHandler te) {
      State s = source;
      State t = target;
      EventFilterPredicate e;
      if (er != null)
        e = new EventFilterPredicate(er.Filter);
      else e = null;
      return AddTransition(s, t, e, te);
    }

    /// <summary>
    /// Creates a transition from the given source state to the given target state that will fired if the recognizer yields <code>true</code> on a given event.
    /// </summary>
    public Transition AddTransition(State source, State target, EventFilterPredicate er, TransitionHandler te) {
      // Both states must belong to this machine. Otherwise the state and machine lists would mix
      // nodes from different machines.
      if (source.Machine != this) {
        throw new ArgumentOutOfRangeException("source", "Not in this machine!");
      }
      if (target.Machine != this) {
        throw new ArgumentOutOfRangeException("target", "Not in this machine!");
      }
      Transition ret = new Transition(this, source, target, er, te);
      if (startTransition == null) {
        lastTransition = startTransition = ret;
      } else {
        lastTransition.NextTransition = ret;
        ret.PreviousTransition = lastTransition;
        lastTransition = ret;
      }
      transitionCount++;
      if (transitionCreatedHandler != null) {
        transitionCreatedHandler(this, ret);
      }
      return ret;
    }

    private readonly List<QueuedEvent> actionsToRun  = new List<QueuedEvent>();

    /// <summary>
    /// Events are queued so that a Run call made from inside a callback is handled after the
    /// current event finishes instead of recursively. A nested call only enqueues its event and
    /// returns.
    /// </summary>
    public void Run(object eventSource, EventArgs eventArgs) {
      actionsToRun.Add(new QueuedEvent(eventSource, eventArgs));
      if (!running) {
        try {
          running = true;
          while (actionsToRun.Count > 0) {
            QueuedEvent action = actionsToRun[0];
            // Events are taken in FIFO order.
            actionsToRun.RemoveAt(0);
            EventArgs ea = action.Args;
            object sd = action.Sender;
            if (cs != null) {
              // Only the first enabled transition, in creation order, whose target is enabled and
              // whose recognizer accepts the event fires.
              for (Transition t = cs.FirstOutgoing; t != null; t = t.NextOutgoing) {
                if (t.Enabled) {
                  if (t.Target.Enabled && t.Recognize(sd, ea)) {
                    TakeTransition(t);
                    // The search stops as soon as a transition is taken, and events that
                    // callbacks queued during this event are processed next in the drain loop.
                    break;
                  }
                }
              }

            }
          }
        } finally {
          // The running flag is cleared even when a handler throws, so later calls to Run still
          // process events.
          running = false;
        }
      }
    }

    /// <summary>
    /// The handlers run before the state changes. If one of them sets CurrentState itself, that
    /// choice stands and the target is not entered.
    /// </summary>
    public void TakeTransition(Transition t) {
      State old = CurrentState;
      OnTransitionDone(t);
      if (old == CurrentState) {
        CurrentState = t.Target;
      }
    }

    /// <summary>
    /// Internally called when <see cref="CurrentState"/> has been set.
    /// </summary>
    /// <param name="s">The new current state.</param>
    /// <param name="oldState">The old state.</param>
    protected virtual void OnCurrentStateChanged(State s, State oldState) {
      // Callback order is: the old state's exit, the machine's StateExited, the new state's entry,
      // then the machine's StateEntered.
      if (oldState != null) {
        oldState.RaiseStateExited(s);
      }
      if (stateExitedHandler != null) {
        stateExitedHandler(s, oldState);
      }
      if (s != null) {
        s.RaiseStateEntered(oldState);
      }
      if (stateEnteredHandler != null) {
        stateEnteredHandler(s, oldState);
      }
    }

    /// <summary>
    /// Internally called if a transition has been fired.
    /// </summary>
    /// <param name="t">The transition to fire.</param>
    protected virtual void OnTransitionDone(Transition t) {
      // The transition's own handler runs before the machine-wide handler.
      if (t != null) {
        t.RaiseTransitionDone();
        if (transitionDoneHandler != null) {
          transitionDoneHandler(t);
        }
      }
    }

    private struct QueuedEvent {
      internal readonly object Sender;
      internal readonly EventArgs Args;
      internal QueuedEvent(object so, EventArgs ea) {
        Sender = so; 
        Args = ea;
      }
    }
  }
}
