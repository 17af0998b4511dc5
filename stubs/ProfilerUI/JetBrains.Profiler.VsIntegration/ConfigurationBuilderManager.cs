// Stand-in for Visual Studio's side of the detection of how to run a solution's startup project (the host, not
// rebuilt): Visual Studio's startup project and its debug settings are not known here, so nothing is detected and the
// user gives the configuration (a default run).
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Profiler.Configuration;
using JetBrains.ProjectModel;

namespace JetBrains.Profiler.VsIntegration
{
  [ShellComponent]
  public sealed class ConfigurationBuilderManager : IConfigurationBuilderManager
  {
    public Task<IConfigurationBuilderResult> DetectConfiguration(IProject project, ISolution solution, ProfileConfiguration template) =>
      Task.FromResult<IConfigurationBuilderResult>(new DefaultRunResult());

    private sealed class DefaultRunResult : IConfigurationBuilderResult
    {
      public ConfigurationBuilderResultType Type => ConfigurationBuilderResultType.DefaultRun;

      public ProfileConfiguration RunConfiguration => null;

      public string ErrorMessage => null;
    }
  }
}
