namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;

  /// <summary>  The ArchitectureGraphCustomizer interface. </summary>
  public interface IArchitectureGraphCustomizer
  {
    /// <summary>  Customizes the graph.  </summary>   
    /// <param name="persistentGraph">The persistent graph.</param>
    /// <param name="graphInputSettings">The graph input settings.</param>
    /// <param name="viewGraph">The graph.</param>
    void CustomizeGraph(IArchitecturePersistentGraph persistentGraph, GraphInputSettings graphInputSettings, ArchitectureViewModelGraph viewGraph);
  }
}
