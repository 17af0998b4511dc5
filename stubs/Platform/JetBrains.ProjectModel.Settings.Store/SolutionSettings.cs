// Stand-in for the platform's settings of a solution: the stand-in's store keeps every layer in one, so the solution's
// personal layer writes to the shell's store. The host puts it in the solution's container.
using JetBrains.Application.Settings;

namespace JetBrains.ProjectModel.Settings.Store
{
  public class SolutionSettings
  {
    private readonly ISettingsStore myStore;

    public SolutionSettings(ISettingsStore store)
    {
      myStore = store;
    }

    public IContextBoundSettingsStore BindForWritingToSolutionPersonal() => myStore.BindToContextTransient(ContextRange.ApplicationWide);
  }
}
