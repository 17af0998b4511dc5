namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox
{
  /// <summary> The grid collapse direction. </summary>
  public enum GridCollapseDirection
  {
    /// <summary> No resize. </summary>
    None,

    /// <summary> Resize to right. </summary>
    Next,

    /// <summary> Resize to left. </summary>
    Previous
  }
}
