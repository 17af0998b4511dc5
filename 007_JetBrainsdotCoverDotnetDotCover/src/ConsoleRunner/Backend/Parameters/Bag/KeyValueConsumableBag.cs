using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag
{
  /// <summary>
  /// Values by key, ignoring case, that remember which keys were consumed. A key added again keeps
  /// the last value.
  /// </summary>
  public class KeyValueConsumableBag<T>
  {
    private readonly Dictionary<string, T> myValues = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> myConsumedKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public void Add(string key, T value) => myValues[key] = value;

    public bool TryConsume(string key, out T value)
    {
      if (!myValues.TryGetValue(key, out value))
        return false;
      myConsumedKeys.Add(key);
      return true;
    }

    public IEnumerable<string> UnconsumedKeys => myValues.Keys.Where(key => !myConsumedKeys.Contains(key));
  }
}
