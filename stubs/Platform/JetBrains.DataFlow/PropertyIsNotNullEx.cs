// Stand-in for the platform's flag of a property: whether its value is set, now and after each change while the lifetime
// lasts.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyIsNotNullEx
  {
    public static IProperty<bool> CreateIsNotNull<T>(this IProperty<T> property, Lifetime lifetime) where T : class
    {
      var isNotNull = new Property<bool>(lifetime, "IsNotNull", property.Value != null);
      property.Change.Advise(lifetime, (T value) => isNotNull.Value = value != null);
      return isNotNull;
    }
  }
}
