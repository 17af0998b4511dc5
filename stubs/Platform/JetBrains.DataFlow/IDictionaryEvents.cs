// Stand-in for the platform's dictionary whose changes can be followed.
using System.Collections.Generic;

namespace JetBrains.DataFlow
{
  public interface IDictionaryEvents<TKey, TValue> : IDictionary<TKey, TValue>
  {
  }
}
