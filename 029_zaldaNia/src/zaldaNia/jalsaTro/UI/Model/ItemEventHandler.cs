namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Handles events of items in a hierarchy.
  /// </summary>
  public delegate void ItemEventHandler<T>(object source, HierarchyEventArgs<T> eventArgs) where T : class;
}
