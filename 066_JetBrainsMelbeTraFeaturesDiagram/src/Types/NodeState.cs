namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  /// <summary>
  /// Type diagram node state  
  /// </summary>
  public enum NodeState
  {
    /// <summary>
    /// Regular node state
    /// </summary>
    Regular,

    /// <summary>
    /// Highlighted node state 
    /// </summary>
    Highlighted,

    /// <summary>
    /// Faded node state 
    /// </summary>
    Faded
  }
}
