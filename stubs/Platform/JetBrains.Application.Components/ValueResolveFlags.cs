// Stand-in for the platform's flags of a request of a value from a component container.

namespace JetBrains.Application.Components
{
  public enum ValueResolveFlags
  {
  }
}
