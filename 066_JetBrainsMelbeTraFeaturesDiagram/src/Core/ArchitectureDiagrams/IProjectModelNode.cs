namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using JetBrains.UI.Diagramming.API;

  /// <summary> A node of the architecture graph that stands for an element of the project model. </summary>
  public interface IProjectModelNode : IProjectModelGraphElement, IDiagramGraphNode
  {
  }
}
