/*
 * Declares a callback that receives a new state and the previous one.
 */
using zaldaNia.Support;

namespace zaldaNia.Support
{
  public delegate void StateChangedCallback(State newState, State lastState);
}
