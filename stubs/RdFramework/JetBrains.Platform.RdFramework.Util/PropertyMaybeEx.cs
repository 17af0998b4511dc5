// Stand-in for the protocol framework's optional value of a property: its value, or none while it has none.
using JetBrains.Collections.Viewable;

namespace JetBrains.Platform.RdFramework.Util
{
  public static class PropertyMaybeEx
  {
    extension<T>(IRdProperty<T> property)
    {
      public Maybe<T> Maybe => property is Impl.RdProperty<T> rd ? rd.Maybe : new Maybe<T>(property.Value);
    }

    extension<T>(IViewableProperty<T> property)
    {
      public Maybe<T> Maybe => property.HasValue ? new Maybe<T>(property.Value) : default;
    }
  }
}
