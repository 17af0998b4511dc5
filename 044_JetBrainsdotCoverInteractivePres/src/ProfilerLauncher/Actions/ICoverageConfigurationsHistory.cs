/*
 * Receives notice of coverage configuration events: one added, one replaced by a new
 * configuration, and a snapshot opened from one, passed as a string.
 */
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions
{
  public interface ICoverageConfigurationsHistory
  {
    void HandleConfigurationAdded(ICoverageConfiguration configuration);
    void HandleConfigurationChanged(ICoverageConfiguration configuration, ICoverageConfiguration newConfiguration);
    void HandleConfigurationSnapshotOpened(ICoverageConfiguration configuration, string snapshot);
  }
}
