namespace zaldaNia.Support {

  /// <summary>
  /// A delegate for handlers of state events.
  /// </summary>
  public delegate void StateEventHandler(State newState, State lastState);
}
