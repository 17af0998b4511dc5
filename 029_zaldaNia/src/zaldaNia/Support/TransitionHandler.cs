namespace zaldaNia.Support {

  /// <summary>
  /// A delegate for handlers of state machine transitions.
  /// </summary>
  public delegate void TransitionHandler(Transition t);
}
