// Stand-in for the profiler's outcomes of detecting how to run a solution's startup project in Visual Studio.
namespace JetBrains.Profiler.VsIntegration
{
  public enum ConfigurationBuilderResultType
  {
    /// <summary>A configuration to run was detected.</summary>
    ConfigurationRun,

    /// <summary>Nothing was detected: the user gives the configuration.</summary>
    DefaultRun,

    /// <summary>The detection failed, for the reason given.</summary>
    ErrorRun
  }
}
