/*
 * Callback that receives the new state first and then the previous state.
 */
namespace zaldaNia.Support
{
    public delegate void StateChangedHandler(State newState, State lastState);
}
