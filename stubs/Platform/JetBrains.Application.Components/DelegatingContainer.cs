// Stand-in for the platform's chaining of component containers: a container takes what it does not hold from another.
namespace JetBrains.Application.Components
{
  public static class DelegatingContainer
  {
    public static void ChainTo(ComponentContainer container, IComponentContainer parent) => container.ChainTo(parent);

    public static void ChainTo(IComponentContainer container, IComponentContainer parent) => ((ComponentContainer) container).ChainTo(parent);
  }
}
