// Stand-in for WPF's items of a control of a list (PresentationFramework; test-only WPF under Mono): the items in order.
namespace System.Windows.Controls
{
  public sealed class ItemCollection : Data.CollectionView
  {
    public int Add(object newItem)
    {
      ItemsShown.Add(newItem);
      return ItemsShown.Count - 1;
    }

    public void Clear() => ItemsShown.Clear();
  }
}
