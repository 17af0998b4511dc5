// Stand-in for the platform's manager of the solution's run configurations: the active one.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Features.RunConfig
{
  public interface IRunConfigManager
  {
    IProperty<IRunConfig> ActiveConfig { get; }
  }
}
