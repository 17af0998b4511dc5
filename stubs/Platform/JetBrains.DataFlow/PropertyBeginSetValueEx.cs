// Stand-in for the platform's setting of a property's value later, on a dispatcher, while a lifetime lasts.
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.DataFlow
{
  public static class PropertyBeginSetValueEx
  {
    public static void BeginSetValue<T>(this IProperty<T> property, Lifetime lifetime, JetDispatcher dispatcher, T value) =>
      dispatcher.BeginInvoke(lifetime, "BeginSetValue", () => property.Value = value);
  }
}
