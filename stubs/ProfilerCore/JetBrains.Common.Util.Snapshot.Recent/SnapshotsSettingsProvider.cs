// Stand-in for the settings of the snapshot store, created on demand: nothing sets them here, so no store folder is set
// and there were none before.
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Common.Util.Snapshot.Recent
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class SnapshotsSettingsProvider : ISnapshotsSettingsProvider
  {
    public IProperty<FileSystemPath> CurrentSnapshotsStore { get; } =
      new Property<FileSystemPath>(nameof(CurrentSnapshotsStore), FileSystemPath.Empty);

    public IProperty<IList<FileSystemPath>> OldStorePaths { get; } =
      new Property<IList<FileSystemPath>>(nameof(OldStorePaths), new FileSystemPath[0]);
  }
}
