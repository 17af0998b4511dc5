namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  /// <summary> The node of a project. </summary>
  public interface IArchitectureProjectNode : IProjectModelNode
  {
  }
}
