namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// A delegate for handlers of canvas events.
  /// </summary>
  public delegate void CanvasEventHandler(object sender, DrawingContextEventArgs te);
}
