// Stand-in for the platform's helpers of the component container.
using System;
using System.Linq;

namespace JetBrains.Application.Components
{
  public static class ComponentContainerEx
  {
    /// <summary>The one object or component of the type that the container holds; throws when there is none.</summary>
    public static T GetComponent<T>(this IComponentContainer container) =>
      container.GetComponents<T>().FirstOrDefault() ?? throw new InvalidOperationException("No component of " + typeof(T).FullName);
  }
}
