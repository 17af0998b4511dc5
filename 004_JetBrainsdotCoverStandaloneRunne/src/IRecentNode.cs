using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  /// <summary>
  ///   Represents path to snapshot and provides actions with it
  /// </summary>
  public interface IRecentNode
  {
    /// <summary>
    ///   Name of file without extension
    /// </summary>
    [NotNull]
    [UsedImplicitly]
    string Name { get; }

    /// <summary>
    ///   Size of the file
    /// </summary>
    long Size { get; }

    /// <summary>
    ///   Href for opening
    /// </summary>
    string Path { get; }

    /// <summary>
    ///   Indicates whether the file exists
    /// </summary>
    [UsedImplicitly]
    bool Exists { get; }

    /// <summary>
    /// Recent choice this file entry was built from.
    /// </summary>
    [NotNull, UsedImplicitly]
    IRecentChoice Choice { get; }
  }
}
