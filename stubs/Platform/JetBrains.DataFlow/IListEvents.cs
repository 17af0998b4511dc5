// Stand-in for the platform's list whose changes can be followed.
using System.Collections.Generic;

namespace JetBrains.DataFlow
{
  public interface IListEvents<T> : ICollectionEvents<T>, IList<T>
  {
  }
}
