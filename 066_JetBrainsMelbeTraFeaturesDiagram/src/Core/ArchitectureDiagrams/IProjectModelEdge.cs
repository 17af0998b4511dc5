namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using JetBrains.ProjectModel;
  using JetBrains.UI.Diagramming.API;

  /// <summary> The ProjectModelEdge interface. </summary>
  public interface IProjectModelEdge : IProjectModelGraphElement, IDiagramGraphEdge
  {
    /// <summary>Gets or sets the type.   </summary>
    DependencyType Type { get; set; }
  }
}
