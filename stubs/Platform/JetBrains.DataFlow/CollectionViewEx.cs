// Stand-in for the platform's following of a collection through its plain interface: a collection with events tells
// the items added and removed; another tells nothing.
using System.Collections.Generic;

namespace JetBrains.DataFlow
{
  public static class CollectionViewEx
  {
    extension<T>(ICollection<T> collection)
    {
      /// <summary>The items added and removed; a collection without events never fires it.</summary>
      public AddRemoveSignal<T> AddRemove => (collection as ICollectionEvents<T>)?.AddRemove ?? new AddRemoveSignal<T>();
    }
  }
}
