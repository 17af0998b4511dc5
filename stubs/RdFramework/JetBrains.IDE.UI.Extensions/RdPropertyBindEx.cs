// Stand-in for the platform's two-way binding of a property to a protocol property while the lifetime lasts: the
// property takes the protocol property's value, and each later change of either is set on the other.
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.UI.Extensions
{
  public static class RdPropertyBindEx
  {
    public static void Bind<T>(this IProperty<T> property, Lifetime lifetime, JetBrains.Platform.RdFramework.Util.IRdProperty<T> other)
    {
      other.Advise(lifetime, value => property.Value = value);
      property.Change.Advise(lifetime, value => other.Value = value);
    }

    public static void Bind<T>(this IProperty<T> property, Lifetime lifetime, IViewableProperty<T> other)
    {
      other.Advise(lifetime, value => property.Value = value);
      property.Change.Advise(lifetime, value => other.Value = value);
    }
  }
}
