namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph
{
  using JetBrains.Annotations;
  using JetBrains.ProjectModel;
  using JetBrains.UI.Diagramming.API;

  /// <summary>  The ProjectModelGraph interface. </summary>
  public interface IProjectModelGraph : IDiagramGraph
  {
    /// <summary>The try get graph element.</summary>
    /// <param name="element">The element.</param>
    /// <returns>
    ///   The <see cref="IProjectModelGraphElement" />.
    /// </returns>
    [CanBeNull]
    IProjectModelGraphElement TryGetGraphElement(IProjectElement element);

    /// <summary>  Tries to get graph element.   </summary>
    /// <param name="persistentId">The persistent id.</param>      
    /// <returns>The graph element.</returns>
    [CanBeNull]
    IProjectModelGraphElement TryGetGraphElement(string persistentId);
  }
}
