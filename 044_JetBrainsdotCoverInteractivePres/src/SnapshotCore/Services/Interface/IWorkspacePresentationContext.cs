namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface
{
  /// <summary>
  /// The components that the opener of a workspace hands to its presentation, shared into the
  /// presentation's containers.
  /// </summary>
  public interface IWorkspacePresentationContext
  {
    bool TryGetValue<T>(out T value);

    T GetValue<T>();
  }
}
