// Stand-in for the protocol framework's view of its property as the platform's property: it has the protocol's value
// (the type's default while there is none) and follows its changes; a value set on it goes to the protocol's.
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Util
{
  public static class ViewablePropertyAsIPropertyEx
  {
    public static IProperty<T> AsIProperty<T>(this IViewableProperty<T> property, string name)
    {
      var result = new Property<T>(name, property.HasValue ? property.Value : default);
      property.Change.Advise(Lifetime.Eternal, value => result.Value = value);
      result.Change.Advise(Lifetime.Eternal, value =>
      {
        if (!property.HasValue || !Equals(property.Value, value))
          property.Value = value;
      });
      return result;
    }
  }
}
