/*
 * Has the same signature as StateChangedHandler: the new state first, then the previous one.
 */
namespace zaldaNia.Support
{
    public delegate void StateChangeListener(State newState, State lastState);
}
