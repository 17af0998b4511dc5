/*
 * Runs coverage with a given configuration, which has no default here.
 */
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions
{
  public interface ICoverRoutine
  {
    void RunConfiguration(ICoverageConfiguration configuration);
  }
}
