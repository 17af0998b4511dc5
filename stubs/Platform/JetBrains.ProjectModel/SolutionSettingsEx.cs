// Stand-in for the platform's settings of an open solution: the settings store of the solution's container, bound to
// the solution (the stand-in's store has one layer for every context).
using JetBrains.Application.Settings;

namespace JetBrains.ProjectModel
{
  public static class SolutionSettingsEx
  {
    public static IContextBoundSettingsStore GetSettingsStore(this ISolution solution) =>
      solution.GetComponent<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide);

    /// <summary>The solution's settings store, bound when it is first read (as GetSettingsStore).</summary>
    public static IContextBoundSettingsStore GetLazySettingsStore(this ISolution solution) => solution.GetSettingsStore();
  }
}
