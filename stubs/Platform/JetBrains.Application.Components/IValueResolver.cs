// Stand-in for the platform's resolver of values that a component container takes from outside its catalog.

namespace JetBrains.Application.Components
{
  public interface IValueResolver
  {
    /// <summary>The descriptor of the value of the requested type; null for a type that the resolver leaves to
    /// others.</summary>
    IValueDescriptor Resolve(ResolveRequest request, ValueResolveFlags flags, IValueResolveContext context);
  }
}
