/*
 * Declares the settings schema used to persist recent snapshots. RecentSnapshotSettingsKey is a
 * string-indexed key whose entries hold one snapshot's record.
 * RecentSnapshotIndexFilePathSettingsKey is a second string-indexed key whose only entry holds a
 * snapshot Id. Module lists are child keys of the snapshot key, indexed by GuidIndex:
 * RecentSnapshotModulesKey2 is the current form, while RecentSnapshotModulesKey and the Modules
 * field are marked obsolete. The first argument of each SettingsEntry is its default value.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Profiler.ProfilingSessions.Resources;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage
{
  [SettingsIndexedKey(typeof(Missing), typeof(Strings), nameof(Strings.RecentSnapshotInfoSettingDescription), typeof(string))]
  public class RecentSnapshotSettingsKey
  {
    [SettingsEntry(null, typeof(Strings), nameof(Strings.IdSettingDescription))]
    public string Id { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.IndexFilePathSettingDescription))]
    [CanBeNull]
    public FileSystemPath IndexFilePath { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.NameSettingDescription))]
    public string Name { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.IsFavoriteSettingDescription))]
    public bool IsFavorite { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.LastAccessDateUtcSettingDescription))]
    public DateTime LastAccessDateUtc { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.StartTimeUtcSettingDescription))]
    public DateTime StartTimeUtc { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.EndTimeUtcSettingDescription))]
    public DateTime EndTimeUtc { get; set; }

    /// <summary>
    /// A record that lacks this entry reads as RecentSnapshotState.None.
    /// </summary>
    [SettingsEntry(RecentSnapshotState.None, typeof(Strings), nameof(Strings.StateSettingDescription))]
    public RecentSnapshotState State { get; set; }

    /// <summary>
    /// Defaults to true, so a record without this entry is shown in the list.
    /// </summary>
    [SettingsEntry(true, typeof(Strings), nameof(Strings.ShowInListSettingDescription))]
    public bool ShowInList { get; set; }

    /// <summary>
    /// Defaults to false, so a snapshot is kept unless this entry is set explicitly.
    /// </summary>
    [SettingsEntry(false, typeof(Strings), nameof(Strings.ShouldBeRemovedSettingDescription))]
    public bool ShouldBeRemoved { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.ProcessNameSettingDescription))]
    public string ProcessName { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.CommandLineSettingDescription))]
    public string CommandLine { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.ConfigurationXmlSettingDescription))]
    public string ConfigurationXml { get; set; }

    /// <summary>
    /// Kept for older records; module data is now held under the indexed module keys.
    /// </summary>
    [SettingsEntry(null, typeof(Strings), nameof(Strings.ModulesSettingDescription))]
    [Obsolete("Use RecentSnapshotModulesKey indexed key")]
    public string Modules { get; set; }

    [SettingsEntry(null, typeof(Strings), nameof(Strings.UnpackedIndexFilePathSettingDescription))]
    [CanBeNull]
    public FileSystemPath UnpackedIndexFilePath { get; set; }
  }

  [SettingsIndexedKey(typeof(Missing), typeof(Strings), nameof(Strings.RecentSnapshotIndexFilePathIdMappingSettingDescription), typeof(string))]
  public class RecentSnapshotIndexFilePathSettingsKey
  {
    [SettingsEntry(null, typeof(Strings), nameof(Strings.IdSettingDescription))]
    public string RecentSnapshotId { get; set; }
  }

  /// <summary>
  /// Same parent and GuidIndex index as RecentSnapshotModulesKey2, but with a Module entry instead
  /// of Modules.
  /// </summary>
  [Obsolete("Use RecentSnapshotModulesKey2 instead.")]
  [SettingsIndexedKey(typeof(RecentSnapshotSettingsKey), typeof(Strings), nameof(Strings.RecentSnapshotModuleInfoSettingDescription), typeof(GuidIndex))]
  public class RecentSnapshotModulesKey
  {
    [SettingsEntry(null, typeof(Strings), nameof(Strings.ModuleSettingDescription))]
    public string Module { get; set; }
  }

  /// <summary>
  /// Child of RecentSnapshotSettingsKey, so each snapshot record can hold its own module entries
  /// keyed by GuidIndex.
  /// </summary>
  [SettingsIndexedKey(typeof(RecentSnapshotSettingsKey), typeof(Strings), nameof(Strings.RecentSnapshotModuleInfoSettingDescription), typeof(GuidIndex))]
  public class RecentSnapshotModulesKey2
  {
    [SettingsEntry(null, typeof(Strings), nameof(Strings.ModuleSettingDescription))]
    public string Modules { get; set; }
  }
}
