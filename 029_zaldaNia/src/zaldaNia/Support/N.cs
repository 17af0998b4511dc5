/*
 * Callback that receives a state machine and one of its transitions.
 */
namespace zaldaNia.Support
{
    public delegate void StateTransitionHandler(StateMachine machine, StateTransition transition);
}
