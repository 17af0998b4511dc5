// Stand-in for the coverage tool's facade of the configurator where the product has no configurator window: no new
// configuration is made, and an existing one is taken as it is.
using JetBrains.Application;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  [ShellComponent]
  public class FakeConfiguratorFacade : IConfiguratorFacade
  {
    public ICoverageConfiguration EditNewConfiguration(CoverageFilterSet coverageFilters, AttributeFilterSet attributeFilters) => null;

    public ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration, ConfigurationContext context) => configuration;

    public bool IsAdditionalConfigurationRequested() => false;
  }
}
