namespace zaldaNia.Support {

  /// <summary>
  /// A callback for a state of a state machine.
  /// </summary>
  public delegate void MachineStateCallback(StateMachine machine, State state);
}
