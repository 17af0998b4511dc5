// Stand-in for the incremental builder's settings manager: the incremental builder builds unless the settings choose the
// IDE's own builder; setting it writes the choice back.
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class MelbeTraBuildSettingsManager : IMelbeTraBuildSettingsManager
  {
    public MelbeTraBuildSettingsManager(Lifetime lifetime, ISettingsStore settingsStore)
    {
      var store = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
      var mode = store.GetValueProperty(lifetime, (SolBuilderDuoSettings s) => s.UseMsbuildSolutionBuilder);
      MelbeTraBuildIsUsed = new Property<bool>(lifetime, "MelbeTraBuildSettingsManager.MelbeTraBuildIsUsed",
        mode.Value != UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders);
      mode.Change.Advise(lifetime, value => MelbeTraBuildIsUsed.Value = value != UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders);
      MelbeTraBuildIsUsed.Change.Advise(lifetime, used =>
      {
        if (used != (mode.Value != UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders))
          store.SetValue((SolBuilderDuoSettings s) => s.UseMsbuildSolutionBuilder,
            used ? UseMsbuildSolutionBuilderFlag.No : UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders);
      });
    }

    public IProperty<bool> MelbeTraBuildIsUsed { get; }
  }
}
