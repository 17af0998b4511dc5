namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph
{
  /// <summary>   The ArcitectureViewGraph interface. </summary>
  public interface IArcitectureViewGraph : IProjectModelGraph
  {
    /// <summary>Gets the persistent owner.   </summary>
    IArchitecturePersistentGraph PersistentOwner { get; }

    /// <summary>Gets a value indicating whether show advanced.  </summary>
    bool ShowAdvanced { get; }

    /// <summary>Gets a value indicating whether show paths.  </summary>
    bool ShowPathes { get; }

    /// <summary>Gets or sets a value indicating whether the graph has any path.  </summary>   
    bool HasAnyPath { get; set; }
  }
}
