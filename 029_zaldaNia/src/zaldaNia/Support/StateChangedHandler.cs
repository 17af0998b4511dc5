namespace zaldaNia.Support
{
  ///<summary>
  /// A delegate to handle StateChanged events.
  ///</summary>
  public delegate void StateChangedHandler(State newState, State lastState);

  ///<summary>
  /// A delegate for state change events.
  ///</summary>
  public delegate void StateChangedEventHandler(State newState, State lastState);

  ///<summary>
  /// A delegate to handle a state transition.
  ///</summary>
  public delegate void TransitionHandler(StateTransition t);

  ///<summary>
  /// A delegate to handle a state transition of a state machine.
  ///</summary>
  public delegate void MachineTransitionHandler(StateMachine machine, StateTransition transition);

  ///<summary>
  /// A delegate to handle a state of a state machine.
  ///</summary>
  public delegate void MachineStateHandler(StateMachine machine, State state);

  ///<summary>
  /// Reads, writes and compares the state of a subject.
  ///</summary>
  public interface IStateAccessor
  {
    ///<summary>
    /// Reads the state of the subject.
    ///</summary>
    object ReadState(object subject);

    ///<summary>
    /// Writes the state to the subject.
    ///</summary>
    void WriteState(object subject, object state);

    ///<summary>
    /// Returns whether the two states are equal.
    ///</summary>
    bool StatesEqual(object state1, object state2);
  }
}
