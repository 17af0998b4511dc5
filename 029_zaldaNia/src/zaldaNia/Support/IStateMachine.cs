namespace zaldaNia.Support {
  /// <summary>
  /// Callback for state change events.
  /// </summary>
  /// <param name="newState">The new state.</param>
  /// <param name="lastState">The old state.</param>
  public delegate void StateChangedHandler(State newState, State lastState);

  /// <summary>
  /// Callback for state transitions.
  /// </summary>
  /// <param name="newState">The new state.</param>
  /// <param name="lastState">The old state.</param>
  public delegate void StateTransitionHandler(State newState, State lastState);

  /// <summary>
  /// Callback for switching states.
  /// </summary>
  /// <param name="machine">The current state machine.</param>
  /// <param name="state">The current state of the machine.</param>
  public delegate void StateMachineHandler(StateMachine machine, State state);

  /// <summary>
  /// Callback for transitions.
  /// </summary>
  /// <param name="machine">The current state machine.</param>
  /// <param name="transition">The current state transition of the machine.</param>
  public delegate void MachineTransitionHandler(StateMachine machine, Transition transition);

  /// <summary>
  /// Callback for a transition.
  /// </summary>
  /// <param name="t">The transition.</param>
  public delegate void TransitionHandler(Transition t);
}
