// Stand-in for the platform's collection whose changes can be followed.
using System.Collections.Generic;

namespace JetBrains.DataFlow
{
  public interface ICollectionEvents<T> : IReadonlyCollectionEvents<T>, ICollection<T>
  {
    /// <summary>Fires each item added or removed.</summary>
    AddRemoveSignal<T> AddRemove { get; }
  }
}
