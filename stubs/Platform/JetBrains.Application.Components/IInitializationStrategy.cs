// Stand-in for the platform's strategy by which a component container initializes its components.

namespace JetBrains.Application.Components
{
  public interface IInitializationStrategy
  {
  }
}
