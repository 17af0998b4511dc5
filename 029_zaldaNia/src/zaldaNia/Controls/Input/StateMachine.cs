/*
 * Keeps states in a doubly linked list and transitions in a singly linked list, while each
 * transition is also threaded into its source state's outgoing chain and its target state's
 * incoming chain. HandleEvent queues each event and, unless a drain is already running, handles
 * queued events in arrival order, firing at most one outgoing transition of the current state per
 * event. Firing runs the transition's Execute and TransitionDone listeners, then moves to the
 * target unless a listener already changed the state. Every state change calls Exit on the old
 * state, raises StateChanging, calls Enter on the new state, then raises StateChanged.
 */
using System;
using System.Collections.Generic;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// A simple state machine that is driven by queued events.
  /// </summary>
  internal class StateMachine
  {
    /// <summary>
    /// Head and tail of the state list linked through State.Next and State.Previous; stateCount
    /// sizes the snapshot array built by States.
    /// </summary>
    private State firstState;
    private State lastState;
    private int stateCount;
    /// <summary>
    /// Head and tail of the transition list linked only forward through NextTransition, so removing
    /// a transition that is not the head needs a walk from the head.
    /// </summary>
    private Transition firstTransition;
    private Transition lastTransition;
    private int transitionCount;
    private readonly State startState;
    private State currentState;
    /// <summary>
    /// True while HandleEvent is draining the queue, so nested calls from handlers only enqueue
    /// instead of starting a second drain.
    /// </summary>
    private bool processing;
    /// <summary>
    /// First-in, first-out: events are appended at the end and taken from index 0.
    /// </summary>
    private readonly List<QueuedEvent> queue = new List<QueuedEvent>();

    public event TransitionDoneHandler TransitionDone;
    public event StateChangedHandler StateChanged;
    public event StateChangingHandler StateChanging;
    public event TransitionEventHandler TransitionAdded;
    public event TransitionEventHandler TransitionRemoved;
    public event StateEventHandler StateAdded;
    public event StateEventHandler StateRemoved;

    public StateMachine() : this(null, null)
    {
    }

    public StateMachine(TransitionDoneHandler transitionDoneHandler, StateChangedHandler stateChangedHandler)
      : this(transitionDoneHandler, stateChangedHandler, null)
    {
    }

    public StateMachine(TransitionDoneHandler transitionDoneHandler, StateChangedHandler stateChangedHandler, State startState)
    {
      // Without a given start state a new one is created and added to the state list, so a fresh
      // machine starts with a state count of one.
      State state = startState ?? CreateState();
      currentState = state;
      this.startState = state;
      if (transitionDoneHandler != null)
      {
        TransitionDone += transitionDoneHandler;
      }
      if (stateChangedHandler != null)
      {
        StateChanged += stateChangedHandler;
      }
    }

    /// <summary>
    /// Gets or sets the current state.
    /// </summary>
    public State CurrentState
    {
      get { return currentState; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        // Assigning the state that is already current does nothing, so no Exit or Enter runs.
        if (currentState != value)
        {
          State oldState = currentState;
          currentState = value;
          OnCurrentStateChanged(currentState, oldState);
        }
      }
    }

    /// <summary>
    /// Finds the transition between the given states, or <see langword="null"/>.
    /// </summary>
    public Transition GetTransition(State source, State target)
    {
      // Linear search over a snapshot, returning the earliest created matching transition.
      foreach (Transition transition in Transitions)
      {
        if (transition.Source == source && transition.Target == target)
        {
          return transition;
        }
      }
      return null;
    }

    /// <summary>
    /// Sets the current state back to the start state.
    /// </summary>
    public void Reset()
    {
      // Goes through the setter, so Exit and Enter run only when the current state differs from
      // the start state.
      CurrentState = StartState;
    }

    public void RemoveState(State state)
    {
      if (state.Owner != this)
      {
        throw new ArgumentException("Not owner!");
      }
      if (state == startState)
      {
        throw new ArgumentException("Cannot remove start state");
      }
      // Each loop reads the removed transition's own next link after RemoveTransition, which works
      // because RemoveTransition relinks only its neighbours and list heads, not the removed
      // transition's own links.
      for (Transition incoming = state.FirstIncoming; incoming != null; incoming = incoming.NextIncoming)
      {
        RemoveTransition(incoming);
      }
      for (Transition outgoing = state.FirstOutgoing; outgoing != null; outgoing = outgoing.NextOutgoing)
      {
        RemoveTransition(outgoing);
      }
      // Unlinks the state from the doubly linked list; its own Previous and Next links are left as
      // they were.
      if (state == firstState)
      {
        firstState = state.Next;
      }
      if (state == lastState)
      {
        lastState = state.Previous;
      }
      if (state.Previous != null)
      {
        state.Previous.Next = state.Next;
      }
      if (state.Next != null)
      {
        state.Next.Previous = state.Previous;
      }
      state.Owner = null;
      stateCount--;
      StateRemoved?.Invoke(this, state);
      // StateRemoved has already fired by this point, and Reset then calls Exit on the removed
      // state and moves to the start state.
      if (state == currentState)
      {
        Reset();
      }
    }

    public void RemoveTransition(Transition transition)
    {
      if (transition.Machine != this)
      {
        throw new ArgumentException("Not owner!");
      }
      // The head and tail of the source's outgoing chain and the target's incoming chain are moved
      // first, then neighbours are linked past the transition.
      if (transition.SourceState.FirstOutgoing == transition)
      {
        transition.SourceState.FirstOutgoing = transition.NextOutgoing;
      }
      if (transition.SourceState.LastOutgoing == transition)
      {
        transition.SourceState.LastOutgoing = transition.PreviousOutgoing;
      }
      if (transition.TargetState.FirstIncoming == transition)
      {
        transition.TargetState.FirstIncoming = transition.NextIncoming;
      }
      if (transition.TargetState.LastIncoming == transition)
      {
        transition.TargetState.LastIncoming = transition.PreviousIncoming;
      }
      if (transition.PreviousIncoming != null)
      {
        transition.PreviousIncoming.NextIncoming = transition.NextIncoming;
      }
      if (transition.PreviousOutgoing != null)
      {
        transition.PreviousOutgoing.NextOutgoing = transition.NextOutgoing;
      }
      if (transition.NextIncoming != null)
      {
        transition.NextIncoming.PreviousIncoming = transition.PreviousIncoming;
      }
      if (transition.NextOutgoing != null)
      {
        transition.NextOutgoing.PreviousOutgoing = transition.PreviousOutgoing;
      }
      // A removed head simply advances the head. Otherwise the predecessor is searched: with A, B,
      // C, removing C finds B, sets B's next to null and makes B the tail.
      if (firstTransition == transition)
      {
        firstTransition = transition.NextTransition;
        if (lastTransition == transition)
        {
          lastTransition = null;
        }
      }
      else
      {
        Transition predecessor = firstTransition;
        while (predecessor != null && predecessor.NextTransition != transition)
        {
          predecessor = predecessor.NextTransition;
        }
        if (predecessor != null)
        {
          predecessor.NextTransition = transition.NextTransition;
          if (lastTransition == transition)
          {
            lastTransition = predecessor;
          }
        }
      }
      transition.Machine = null;
      transitionCount--;
      TransitionRemoved?.Invoke(this, transition);
    }

    /// <summary>
    /// Gets a snapshot of all states.
    /// </summary>
    public IEnumerable<State> States
    {
      get
      {
        // Returns a fresh array, so callers may create or remove states while iterating it.
        State[] states = new State[stateCount];
        int index = 0;
        for (State state = firstState; state != null; state = state.Next)
        {
          states[index++] = state;
        }
        return states;
      }
    }

    /// <summary>
    /// Gets a snapshot of all transitions.
    /// </summary>
    public IEnumerable<Transition> Transitions
    {
      get
      {
        Transition[] transitions = new Transition[transitionCount];
        int index = 0;
        for (Transition transition = firstTransition; transition != null; transition = transition.NextTransition)
        {
          transitions[index++] = transition;
        }
        return transitions;
      }
    }

    /// <summary>
    /// Gets the start state.
    /// </summary>
    public State StartState
    {
      get { return startState; }
    }

    public State CreateState()
    {
      return CreateState(null);
    }

    public State CreateState(StateChangedHandler handler)
    {
      State state = new State(this, handler);
      // New states are appended at the tail, so States lists them in creation order.
      if (firstState != null)
      {
        lastState.Next = state;
        state.Previous = lastState;
        lastState = state;
      }
      else
      {
        firstState = lastState = state;
      }
      stateCount++;
      StateAdded?.Invoke(this, state);
      return state;
    }

    public Transition CreateTransition(State source, State target)
    {
      return CreateTransition(source, target, null, null);
    }

    public Transition CreateTransition(State source, State target, EventRecognizer recognizer)
    {
      return CreateTransition(source, target, recognizer, null);
    }

    public Transition CreateTransition(State source, State target, EventRecognizer recognizer, TransitionDoneHandler handler)
    {
      // Both endpoints must belong to this machine; a state from another machine or a removed
      // state fails here.
      if (source.Owner != this)
      {
        throw new ArgumentOutOfRangeException("source", "Not in this machine!");
      }
      if (target.Owner != this)
      {
        throw new ArgumentOutOfRangeException("target", "Not in this machine!");
      }
      Transition transition = new Transition(this, source, target, recognizer, handler);
      // Appended at the tail, so Transitions and GetTransition see creation order.
      if (firstTransition != null)
      {
        lastTransition.NextTransition = transition;
        lastTransition = transition;
      }
      else
      {
        firstTransition = lastTransition = transition;
      }
      transitionCount++;
      TransitionAdded?.Invoke(this, transition);
      return transition;
    }

    /// <summary>
    /// Queues the event and processes the queue unless it is already being processed.
    /// </summary>
    public void HandleEvent(object sender, EventArgs args)
    {
      // The event is always enqueued first, even during a drain, which keeps events in arrival
      // order.
      queue.Add(new QueuedEvent(sender, args));
      if (!processing)
      {
        try
        {
          processing = true;
          while (queue.Count > 0)
          {
            QueuedEvent queuedEvent = queue[0];
            queue.RemoveAt(0);
            EventArgs eventArgs = queuedEvent.Args;
            object eventSender = queuedEvent.Sender;
            if (currentState == null)
            {
              continue;
            }
            // Outgoing transitions are tried in chain order; the first enabled one whose target is
            // enabled and that is triggered by the event fires. If none matches, the event is
            // discarded.
            for (Transition transition = currentState.FirstOutgoing; transition != null; transition = transition.NextOutgoing)
            {
              if (transition.Enabled && transition.Target.Enabled && transition.IsTriggeredBy(eventSender, eventArgs))
              {
                DoTransition(transition);
                // After one transition the loop moves on to the next queued event, so events queued
                // meanwhile are processed here as well.
                break;
              }
            }
          }
        }
        finally
        {
          // Runs even when a handler throws; any events still queued stay there and are handled by
          // the next HandleEvent call.
          processing = false;
        }
      }
    }

    public void DoTransition(Transition transition)
    {
      // If a listener changes the state, that state wins: with current A and transition A to B, a
      // listener moving to C leaves the machine at C because A no longer equals the current state.
      State oldState = CurrentState;
      OnTransitionDone(transition);
      if (oldState == CurrentState)
      {
        CurrentState = transition.Target;
      }
    }

    /// <summary>
    /// Exit runs before StateChanging and Enter before StateChanged, so listeners see the old state
    /// already left and the new state already entered.
    /// </summary>
    protected virtual void OnCurrentStateChanged(State newState, State oldState)
    {
      if (oldState != null)
      {
        oldState.Exit(newState);
      }
      StateChanging?.Invoke(newState, oldState);
      if (newState != null)
      {
        newState.Enter(oldState);
      }
      StateChanged?.Invoke(newState, oldState);
    }

    protected virtual void OnTransitionDone(Transition transition)
    {
      if (transition != null)
      {
        // The transition's own Execute runs before TransitionDone listeners are notified.
        transition.Execute();
        TransitionDone?.Invoke(transition);
      }
    }

    /// <summary>
    /// Pairs a sender with its arguments so both are replayed together when the queue is drained.
    /// </summary>
    private struct QueuedEvent
    {
      internal readonly object Sender;
      internal readonly EventArgs Args;

      internal QueuedEvent(object sender, EventArgs args)
      {
        Sender = sender;
        Args = args;
      }
    }
  }
}
