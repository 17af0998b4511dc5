// Stand-in for the coverage tool's facade of the profiling configurator: the user edits a new or an existing
// configuration, and the one accepted comes back (null when none is).
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface IConfiguratorFacade
  {
    ICoverageConfiguration EditNewConfiguration(CoverageFilterSet coverageFilters, AttributeFilterSet attributeFilters);

    ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration, ConfigurationContext context = ConfigurationContext.Common);

    /// <summary>Whether the user asks to edit the configuration before it runs.</summary>
    bool IsAdditionalConfigurationRequested();
  }
}
