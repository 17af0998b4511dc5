namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// A delegate for handlers of selection changes.
  /// </summary>
  public delegate void SelectionChangedHandler<T>(object source, ItemEventArgs<T> evt);
}
