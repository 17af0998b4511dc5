using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Core
{
  /// <summary>
  /// Where the settings of a snapshot's presentation are kept: beside the snapshot, named after it.
  /// </summary>
  public static class SnapshotSettingsFilePathBuilder
  {
    private const string SettingsFileExtension = ".settings";

    public static FileSystemPath GetSettingsFilePath(FileSystemPath snapshotFilePath)
    {
      return FileSystemPath.Parse(snapshotFilePath.FullPath + SettingsFileExtension);
    }
  }
}
