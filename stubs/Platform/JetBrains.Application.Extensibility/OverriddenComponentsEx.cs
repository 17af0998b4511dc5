// Stand-in for the platform's overriding of components: a component whose class another one of the list derives from
// is overridden by it, and leaves the list.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.Extensibility
{
  public static class OverriddenComponentsEx
  {
    public static IEnumerable<T> FilterOverriddenComponents<T>(this IList<T> components) =>
      components.Where(component => !components.Any(other => other.GetType() != component.GetType() && component.GetType().IsInstanceOfType(other)));
  }
}
