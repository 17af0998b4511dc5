/*
 * Runs the cover-an-application flow. It fetches the current coverage filters and attribute
 * filters, lets the user edit a configuration in a dialog through the configurator facade, and
 * runs whatever configuration the dialog returns. When a configuration is passed in, the
 * provider's filters overwrite its own before the edit dialog opens. Otherwise a new configuration
 * is built with those filters.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions
{
  [ShellComponent]
  public class CoverApplicationRoutine : ICoverApplicationRoutine
  {
    private readonly ICoverRoutine myCoverRoutine;
    private readonly IConfiguratorFacade myConfiguratorFacade;
    private readonly ICoverApplicationFiltersProvider myFiltersProvider;

    public CoverApplicationRoutine(
      [NotNull] ICoverRoutine coverRoutine,
      [NotNull] IConfiguratorFacade configuratorFacade, 
      [NotNull] ICoverApplicationFiltersProvider filtersProvider)
    {
      myCoverRoutine = coverRoutine ?? throw new ArgumentNullException(nameof(coverRoutine));
      myConfiguratorFacade = configuratorFacade ?? throw new ArgumentNullException(nameof(configuratorFacade));
      myFiltersProvider = filtersProvider ?? throw new ArgumentNullException(nameof(filtersProvider));
    }

    public void CoverApplication(ICoverageConfiguration configuration = null)
    {
      var coverageFilterSet = myFiltersProvider.GetCoverageFilters();
      var attributeFilters = myFiltersProvider.GetAttributeFilters();
      
      // Filters are written into the given configuration before editing, so the dialog shows the
      // provider's filters instead of the ones the configuration held.
      if (configuration != null)
      {
        configuration.SetFilters(coverageFilterSet);
        configuration.SetAttributeFilters(attributeFilters);
        configuration = myConfiguratorFacade.EditConfiguration(configuration, ConfigurationContext.Common);
      }
      else
      {
        configuration = myConfiguratorFacade.EditNewConfiguration(coverageFilterSet, attributeFilters);
      }
      
      // Both edit paths return null when the dialog closes without its accept command running, and
      // then nothing is run.
      if (configuration != null)
      {
        myCoverRoutine.RunConfiguration(configuration);
      }
    }
  }
}
