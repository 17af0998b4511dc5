// Stand-in for WPF's view of a collection (PresentationFramework; test-only WPF under Mono): the items it shows, and
// their count.
using System.Collections.Generic;

namespace System.Windows.Data
{
  public class CollectionView
  {
    internal readonly List<object> ItemsShown = new List<object>();

    public virtual int Count => ItemsShown.Count;
  }
}
