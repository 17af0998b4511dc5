// Stand-in for the coverage tool's typed context: values kept by their type, one value a type.
using System;
using System.Collections.Generic;

namespace JetBrains.dotCover.Shared.TypedContext
{
  public class TypedContext
  {
    private readonly Dictionary<Type, object> myValues = new Dictionary<Type, object>();

    public void AddValue(object value)
    {
      myValues.Add(value.GetType(), value);
    }

    public T TryGetValue<T>() where T : class
    {
      foreach (var value in myValues.Values)
        if (value is T found)
          return found;
      return null;
    }
  }
}
