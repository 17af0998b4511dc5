namespace zaldaNia.Support {

  /// <summary>
  /// An action that is run on a transition.
  /// </summary>
  public delegate void TransitionAction(IStateTransition t);
}
