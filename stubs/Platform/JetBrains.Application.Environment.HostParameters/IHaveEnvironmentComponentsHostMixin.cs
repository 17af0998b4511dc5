// Stand-in for the platform's mixin of a host that puts components of its own into the environment's container.
using JetBrains.Application.Components;

namespace JetBrains.Application.Environment.HostParameters
{
  public interface IHaveEnvironmentComponentsHostMixin
  {
    void Fill(ComponentContainer container, EnvironmentPartCatalogSet catalogSet);
  }
}
