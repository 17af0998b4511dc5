/*
 * Data-context keys under which the coverage-tree presenter publishes its filter services. The
 * menu actions look up the manual-nodes configurator with ManualNodesFilterConfigurator.
 */
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface
{
  public static class FilterableCoverageTreeDataConstants
  {
    /// <summary>
    /// Each name matches the rule name used when the presenter registers it, so a key, its rule and
    /// its service line up by name.
    /// </summary>
    public static readonly DataConstant<IManualNodesFilterConfigurator> ManualNodesFilterConfigurator =
      new DataConstant<IManualNodesFilterConfigurator>("ManualNodesFilterConfigurator");

    public static readonly DataConstant<IDocumentsFilterConfigurator> DocumentsFilterConfigurator =
      new DataConstant<IDocumentsFilterConfigurator>("DocumentsFilterConfigurator");

    public static readonly DataConstant<IAutoPropertiesFilterConfigurator> AutoPropertiesFilterConfigurator =
      new DataConstant<IAutoPropertiesFilterConfigurator>("AutoPropertiesFilterConfigurator");

    /// <summary>
    /// Unlike the others, the field name differs from its key string "CoverageFiltersAdder".
    /// </summary>
    public static readonly DataConstant<ICoverageFiltersAdder> FiltersAdder =
      new DataConstant<ICoverageFiltersAdder>("CoverageFiltersAdder");
  }
}
