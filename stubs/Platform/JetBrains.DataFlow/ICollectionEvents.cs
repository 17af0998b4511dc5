// Stand-in for the platform's collection whose changes can be followed.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace JetBrains.DataFlow
{
  public interface ICollectionEvents<T> : IReadonlyCollectionEvents<T>, ICollection<T>, INotifyCollectionChanged
  {
    /// <summary>Fires each item added or removed.</summary>
    AddRemoveSignal<T> AddRemove { get; }
  }
}
