// Stand-in for the profiler's result of detecting how to run a solution's startup project in Visual Studio.
using JetBrains.Profiler.Configuration;

namespace JetBrains.Profiler.VsIntegration
{
  public interface IConfigurationBuilderResult
  {
    ConfigurationBuilderResultType Type { get; }

    /// <summary>The configuration detected, for a ConfigurationRun.</summary>
    ProfileConfiguration RunConfiguration { get; }

    /// <summary>Why the detection failed, for an ErrorRun.</summary>
    string ErrorMessage { get; }
  }
}
