// Stand-in for the platform's helpers of the component container.
using System;
using System.Linq;

namespace JetBrains.Application.Components
{
  public static class ComponentContainerEx
  {
    /// <summary>The one object or component of the type that the container holds; throws when there is none.</summary>
    /// <summary>Puts a ready-made object in, to be taken by the parameters of its types.</summary>
    public static void Register(this IComponentContainer container, object instance) => container.Register(instance);

    public static T GetComponent<T>(this IComponentContainer container) =>
      container.GetComponents<T>().FirstOrDefault() ?? throw new InvalidOperationException("No component of " + typeof(T).FullName);
  }
}
