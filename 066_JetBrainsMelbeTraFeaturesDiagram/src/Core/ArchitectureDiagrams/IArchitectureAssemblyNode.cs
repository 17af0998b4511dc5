namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  /// <summary> The node of an assembly. </summary>
  public interface IArchitectureAssemblyNode : IProjectModelNode
  {
  }
}
