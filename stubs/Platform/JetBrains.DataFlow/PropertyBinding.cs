// Stand-in for the platform's helpers of bound properties: the property that is bound to nothing and keeps its
// default value.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyBinding
  {
    public static IProperty<T> Null<T>() => new Property<T>(Lifetime.Eternal, "PropertyBinding.Null");
  }
}
