// Stand-in for the platform's components of a data context: those of the component container that the context holds.
using System.Linq;
using JetBrains.Application.Components;

namespace JetBrains.Application.DataContext
{
  public static class DataContextComponentsEx
  {
    /// <summary>The key of the component container in a data context.</summary>
    public static readonly DataConstant<IComponentContainer> ComponentContainer = new DataConstant<IComponentContainer>("ComponentContainer");

    /// <summary>The component of the type in the context's container; null when the context has no container or it no such
    /// component.</summary>
    public static T TryGetComponent<T>(this IDataContext context) where T : class =>
      context.GetData(ComponentContainer)?.GetComponents<T>().FirstOrDefault();

    /// <summary>The component of the type in the context's container; throws when there is none.</summary>
    public static T GetComponent<T>(this IDataContext context) where T : class =>
      context.TryGetComponent<T>() ?? throw new System.InvalidOperationException("No component of " + typeof(T).FullName + " in the data context");
  }
}
