namespace JetBrains.dotCover.Interactive.Core.Settings.Model.Interface
{
  /// <summary>
  /// The settings of one snapshot's presentation, kept in a file beside the snapshot (see SnapshotSettingsFilePathBuilder).
  /// </summary>
  public interface ISnapshotSettingsProvider : ISettingsProvider
  {
    /// <summary>Writes the settings to their file now rather than when the snapshot closes.</summary>
    void SaveToDiskNow();
  }
}
