// Stand-in for the platform's watchdog of the solution's loading, which reports a load that fails or hangs; a derived
// watchdog chooses whether it throws then.
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.ProjectModel.SolutionWatchdog
{
  public abstract class SolutionWatchdog
  {
    /// <summary>The lifetime, configurations, settings, solutions and logger are for reading only.</summary>
    protected SolutionWatchdog(Lifetime lifetime, ProductConfigurations productConfigurations, ISettingsStore settingsStore,
      SolutionsManager solutionsManager, ILogger logger)
    {
    }

    /// <summary>Whether a failed or hung load throws rather than only being logged.</summary>
    protected virtual bool ThrowExceptionMode => false;
  }
}
