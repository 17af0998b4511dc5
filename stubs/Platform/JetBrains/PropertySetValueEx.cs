// Stand-in for the platform's setting of a live property's value, found from any namespace of the platform.
using JetBrains.DataFlow;

namespace JetBrains
{
  public static class PropertySetValueEx
  {
    public static void SetValue<T>(this IProperty<T> property, T value) => property.Value = value;
  }
}
