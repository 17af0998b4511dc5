// Stand-in for the platform's context in which a component container resolves a value.

namespace JetBrains.Application.Components
{
  public interface IValueResolveContext
  {
  }
}
