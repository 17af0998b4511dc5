/*
 * Records coverage configurations and opened snapshots in the runner's history. One shell
 * component serves both the configuration history interface and the snapshot history interface.
 * Each event converts any coverage configuration with the raw converter. It then calls the history
 * manager's configuration or snapshot update, with flags naming which timestamps or fields to
 * refresh.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.StandaloneRunner.History;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerHistory : ICoverageConfigurationsHistory, IOpenedSnapshotsHistory
  {
    [NotNull] private readonly IHistoryManager myHistoryManager;
    [NotNull] private readonly IRawConfigurationConverter myConverter;

    public StandaloneRunnerHistory([NotNull] IHistoryManager historyManager,
                                   [NotNull] IRawConfigurationConverter converter)
    {
      myHistoryManager = historyManager ?? throw new ArgumentNullException("historyManager");
      myConverter = converter ?? throw new ArgumentNullException("converter");
    }

    public void HandleConfigurationAdded(ICoverageConfiguration configuration)
    {
      // For a new configuration, the same value is converted twice and passed as both the previous
      // and the new entry, with edit and launch times refreshed.
      myHistoryManager.UpdateConfiguartion(myConverter.Convert(configuration),
                                           myConverter.Convert(configuration),
                                           UpdateConfigurationFlags.UpdateEditTime |
                                           UpdateConfigurationFlags.UpdateLaunchTime);
    }

    public void HandleConfigurationChanged(ICoverageConfiguration configuration,
                                           ICoverageConfiguration newConfiguration)
    {
      // The previous and changed configurations are converted separately, so the manager receives
      // both the entry being replaced and its new content.
      myHistoryManager.UpdateConfiguartion(myConverter.Convert(configuration),
                                           myConverter.Convert(newConfiguration),
                                           UpdateConfigurationFlags.UpdateEditTime |
                                           UpdateConfigurationFlags.UpdateLaunchTime);
    }

    public void HandleConfigurationSnapshotOpened(ICoverageConfiguration configuration, string snapshot)
    {
      // Parse turns the snapshot string into a path; the flags refresh the last open time and also
      // store the converted configuration with the snapshot.
      myHistoryManager.UpdateSnapshot(null, JetBrains.Util.FileSystemPath.Parse(snapshot),
                                      UpdateSnapshotFlags.UpdateLastOpenTime | UpdateSnapshotFlags.UpdateConfiguration,
                                      myConverter.Convert(configuration));
    }

    public void HandleSnapshotOpened(string snapshot)
    {
      // Without a configuration, only the snapshot's last open time is refreshed and no
      // configuration is passed.
      myHistoryManager.UpdateSnapshot(null, JetBrains.Util.FileSystemPath.Parse(snapshot),
                                      UpdateSnapshotFlags.UpdateLastOpenTime, null);
    }
  }
}
