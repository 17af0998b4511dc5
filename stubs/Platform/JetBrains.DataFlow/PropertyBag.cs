// Stand-in for the platform's bag of live values by id: one property an id, made with its default value when first
// asked for.
using System.Collections.Generic;

namespace JetBrains.DataFlow
{
  public class PropertyBag
  {
    private readonly Dictionary<object, object> myProperties = new Dictionary<object, object>();

    public IProperty<T> GetOrCreateProperty<T>(PropertyId<T> id, T defaultValue)
    {
      lock (myProperties)
      {
        if (!myProperties.TryGetValue(id, out var property))
          myProperties[id] = property = new Property<T>(id.ToString(), defaultValue);
        return (IProperty<T>) property;
      }
    }

    /// <summary>The property of the id, made with the type's default value when first asked for.</summary>
    public IProperty<T> GetOrCreateProperty<T>(PropertyId<T> id) => GetOrCreateProperty(id, default(T));
  }
}
