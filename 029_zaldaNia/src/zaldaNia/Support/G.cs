/*
 * Callback invoked with a single state transition.
 */
namespace zaldaNia.Support
{
    public delegate void TransitionCallback(StateTransition t);
}
