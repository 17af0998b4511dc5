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

    /// <summary>False, with the default, when the context holds nothing of the type.</summary>
    public bool TryGetValue<T>(out T value)
    {
      foreach (var held in myValues.Values)
        if (held is T found)
        {
          value = found;
          return true;
        }
      value = default;
      return false;
    }

    /// <summary>The value of the type; throws when the context holds none.</summary>
    public T GetValue<T>() =>
      TryGetValue(out T value) ? value : throw new KeyNotFoundException($"The context holds no {typeof(T).Name}");
  }
}
