
/*
 * Declares four callback types: two receive a new state and the previous one, one receives a state
 * machine and a state, and one receives a state machine and a transition.
 */
namespace zaldaNia.Support
{
  public delegate void StateChangedHandler(State newState, State lastState);
}

namespace zaldaNia.Support
{
  public delegate void StateChangingHandler(State newState, State lastState);
}

namespace zaldaNia.Support
{
  public delegate void StateEntryHandler(StateMachine machine, State state);
}

namespace zaldaNia.Support
{
  public delegate void TransitionEventHandler(StateMachine machine, Transition transition);
}
