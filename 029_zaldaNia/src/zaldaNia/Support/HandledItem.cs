namespace zaldaNia.Support
{
  /// <summary>
  /// Event arguments that are associated with a given item and
  /// support a flag indicating whether the event was handled.
  /// </summary>
  /// <typeparam name="T">Type of the item</typeparam>
  public class HandledItem<T> : zaldaNia.Canvas.Model.ItemEventArgs<T>
  {
      public HandledItem(T item) : base(item)
      {
      }
      public bool Handled
      {
          get { return handled; }
          set { handled = value; }
      }
      private bool handled;
  }
}
