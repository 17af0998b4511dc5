/*
 * Starts coverage of an application; the configuration argument is optional and defaults to null.
 */
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions
{
  public interface ICoverApplicationRoutine
  {
    void CoverApplication(ICoverageConfiguration configuration = null);
  }
}
