namespace zaldaNia.Support {

  /// <summary>
  /// A delegate for handlers of state changes.
  /// </summary>
  public delegate void StateChangedEventHandler(State newState, State lastState);
}
