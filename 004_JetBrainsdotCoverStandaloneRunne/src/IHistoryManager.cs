/*
 * Declares the contract for a history store. Configuration and snapshot changes go in through the
 * two Update methods, and flags choose which timestamps are touched. Generate and GenerateMenu
 * return node arrays through out parameters. Changed is a parameterless signal, and Storage and
 * ReadOnlyStorage are settable.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.dotCover.StandaloneRunner.History.Impl;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Factories;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public interface IHistoryManager
  {
    [NotNull]
    ISimpleSignal Changed { get; }

    bool ReadOnlyStorage { get; set; }

    [NotNull]
    FileSystemPath Storage { get; set; }

    void Clear();
    void UpdateConfiguartion([CanBeNull] ProfileConfiguration oldConfiguration, [CanBeNull] ProfileConfiguration newConfiguration,
      UpdateConfigurationFlags flags);
    void UpdateSnapshot([CanBeNull] FileSystemPath oldSnapshot, [CanBeNull] FileSystemPath newSnapshot, UpdateSnapshotFlags flags, [CanBeNull] ProfileConfiguration configuration);
    /// <summary>
    /// Both out arrays are annotated never null, so an empty history comes back as empty arrays.
    /// </summary>
    void Generate(int maxConfigurations, int maxSnapshots, [NotNull] out IHistoryNode[] histories, [NotNull] out IRecentNode[] recents);
    void GenerateMenu(FileSystemPath workFolder, ProfileMode[] profileModes, out IProfileMenuNode[] profiles);
  }
}
