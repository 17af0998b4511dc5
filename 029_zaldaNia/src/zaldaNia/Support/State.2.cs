/*
 * A node in a state machine graph. Each State belongs to an owning StateMachine, carries fields
 * for links to neighbouring states, and heads two doubly linked lists of transitions, outgoing and
 * incoming, which the Transition constructor appends to. It exposes StateEntered and StateExited
 * events that the owner fires through RaiseStateEntered and RaiseStateExited. Callers can also set
 * an Enabled flag and a Tag.
 */
using System;
namespace zaldaNia.Support {
  public sealed class State {
    private object tag;
    public object Tag {
      get {
        return this.tag;
      }
      set {
        this.tag = value;
      }
    }

    private StateEnteredHandler stateEntered;
    /// <summary>
    /// Subscription uses a compare-and-swap loop. The combined delegate is stored only if the field
    /// still holds the snapshot that was read. Otherwise the loop retries with the newer value, so
    /// a concurrent add or remove is not overwritten.
    /// </summary>
    public event StateEnteredHandler StateEntered {
      add {
        StateEnteredHandler m = this.stateEntered;
        StateEnteredHandler n;
        do {
          n = m;
          StateEnteredHandler o = (StateEnteredHandler) System.Delegate.Combine(n, value);
          m = System.Threading.Interlocked.CompareExchange(ref this.stateEntered, o, n);
        } while (object.ReferenceEquals(m, n) == false);
      }
      remove {
        StateEnteredHandler m = this.stateEntered;
        StateEnteredHandler n;
        do {
          n = m;
          StateEnteredHandler o = (StateEnteredHandler) System.Delegate.Remove(n, value);
          m = System.Threading.Interlocked.CompareExchange(ref this.stateEntered, o, n);
        } while (object.ReferenceEquals(m, n) == false);
      }
    }
    private StateExitedHandler stateExited;
    /// <summary>
    /// Same compare-and-swap pattern as StateEntered. Removing a handler that is not subscribed
    /// leaves the invocation list unchanged.
    /// </summary>
    public event StateExitedHandler StateExited {
      add {
        StateExitedHandler m = this.stateExited;
        StateExitedHandler n;
        do {
          n = m;
          StateExitedHandler o = (StateExitedHandler) System.Delegate.Combine(n, value);
          m = System.Threading.Interlocked.CompareExchange(ref this.stateExited, o, n);
        } while (object.ReferenceEquals(m, n) == false);
      }
      remove {
        StateExitedHandler m = this.stateExited;
        StateExitedHandler n;
        do {
          n = m;
          StateExitedHandler o = (StateExitedHandler) System.Delegate.Remove(n, value);
          m = System.Threading.Interlocked.CompareExchange(ref this.stateExited, o, n);
        } while (object.ReferenceEquals(m, n) == false);
      }
    }

    public override string ToString() {
      // A null tag yields just "State " with a trailing space, because string concatenation treats
      // null as empty.
      return "State " + this.tag;
    }

    internal StateMachine Owner;
    internal State NextState;
    internal State PreviousState;
    /// <summary>
    /// Each First/Last pair is the head and tail of a transition list. Keeping the tail lets the
    /// Transition constructor append without walking the list.
    /// </summary>
    internal Transition FirstOutgoing;
    internal Transition LastOutgoing;
    internal Transition FirstIncoming;
    internal Transition LastIncoming;
    private bool enabled = true;
    /// <summary>
    /// The entered handler is optional; when it is null, the state starts with no StateEntered
    /// subscribers.
    /// </summary>
    internal State(StateMachine owner, StateEnteredHandler enteredHandler) {
      this.Owner = owner;
      if (enteredHandler != null) {
        this.StateEntered += enteredHandler;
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

    /// <summary>
    /// Handlers receive this state first and the other state second. Nothing happens when no
    /// handler is subscribed.
    /// </summary>
    internal void RaiseStateEntered(State other) {
      if (this.stateEntered != null) {
        this.stateEntered(this, other);
      }
    }

    internal void RaiseStateExited(State other) {
      if (this.stateExited != null) {
        // The argument order is the reverse of RaiseStateEntered: the other state comes first and
        // this state second.
        this.stateExited(other, this);
      }
    }
  }
}
