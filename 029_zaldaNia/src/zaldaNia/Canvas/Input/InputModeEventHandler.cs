namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// A delegate for handlers of input mode events.
  /// </summary>
  public delegate void InputModeEventHandler(object sender, InputModeEventArgs args);
}
