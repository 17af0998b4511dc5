/*
 * Callback that receives a state machine and one of its states.
 */
namespace zaldaNia.Support
{
    public delegate void MachineStateHandler(StateMachine machine, State state);
}
