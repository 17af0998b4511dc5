// Stand-in for the profiler's detection of how to run a solution's startup project in Visual Studio.
using System.Threading.Tasks;
using JetBrains.Profiler.Configuration;
using JetBrains.ProjectModel;

namespace JetBrains.Profiler.VsIntegration
{
  public interface IConfigurationBuilderManager
  {
    /// <summary>Detects how to run the project (the solution's startup project when null), starting from the template
    /// when one is given.</summary>
    Task<IConfigurationBuilderResult> DetectConfiguration(IProject project, ISolution solution, ProfileConfiguration template);
  }
}
