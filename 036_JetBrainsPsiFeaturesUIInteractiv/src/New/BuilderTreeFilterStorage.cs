/*
 * Exposes five application-wide BuildResultsFilterSettings entries as live boolean properties,
 * bound for the given lifetime; BuilderTreeFilter subscribes to all five.
 */
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionComponent]
  public class BuilderTreeFilterStorage
  {
    public BuilderTreeFilterStorage(Lifetimes.Lifetime lifetime, ISettingsStore settingsStore)
    {
      // Binding at the ApplicationWide context means these filter choices are the same for every
      // solution.
      var contextBoundSettingsStoreLive = settingsStore.BindToContextLive(lifetime,
        ContextRange.ApplicationWide);
      ShowProjectsWithWarningsProperty =
        contextBoundSettingsStoreLive.GetValueProperty(lifetime,
          (BuildResultsFilterSettings key) => key.ShowProjectsWithWarnings);
      ShowSuccededProjectsProperty =
        contextBoundSettingsStoreLive.GetValueProperty(lifetime,
          (BuildResultsFilterSettings key) => key.ShowSuccededProjects);
      ShowSkippedProjectsProperty =
        contextBoundSettingsStoreLive.GetValueProperty(lifetime,
          (BuildResultsFilterSettings key) => key.ShowSkippedProjects);
      ShowExludedFromBuildProjectsProperty=contextBoundSettingsStoreLive.GetValueProperty(lifetime,
        (BuildResultsFilterSettings key) => key.ShowExludedFromBuildProjects);
      // This property reads the settings key named ShowDirtyProjectsProperty, unlike the other
      // four keys.
      ShowDirtyProjectsProperty=contextBoundSettingsStoreLive.GetValueProperty(lifetime,
        (BuildResultsFilterSettings key) => key.ShowDirtyProjectsProperty);
    }

    /// <summary>
    /// Live properties tied to the settings store; a change raises their Change event, which the
    /// filter uses to refresh.
    /// </summary>
    public IProperty<bool> ShowProjectsWithWarningsProperty { get; }
    public IProperty<bool> ShowSuccededProjectsProperty { get; }
    public IProperty<bool> ShowSkippedProjectsProperty { get; }
    public IProperty<bool> ShowExludedFromBuildProjectsProperty { get; }
    public IProperty<bool> ShowDirtyProjectsProperty { get; }
  }
}
