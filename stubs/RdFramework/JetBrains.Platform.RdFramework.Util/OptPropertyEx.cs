// Stand-in for the protocol framework's test of whether an optional property has a value.
using JetBrains.Collections.Viewable;

namespace JetBrains.Platform.RdFramework.Util
{
  public static class OptPropertyEx
  {
    public static bool HasValue<T>(this IOptProperty<T> property) => property.Maybe.HasValue;
  }
}
