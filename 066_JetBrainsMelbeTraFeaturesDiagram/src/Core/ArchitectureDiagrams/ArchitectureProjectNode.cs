namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.DataContext;
  using JetBrains.UI.Diagramming.API;

  /// <summary>
  /// Project node that is either bound to a solution project through a pointer and persistent id,
  /// or a standalone group node keyed by an identifier.
  /// </summary>
  internal class ArchitectureProjectNode : ArchitectureGraphNodeBase, IArchitectureProjectNode
  {
    /// <summary>
    /// Creates new persistent node for project (visible too).
    /// </summary>
    /// <param name="project">The link to project.</param>
    public ArchitectureProjectNode(IProject project)
      : base(
      project.GetSolution(),
      project.CreatePointer(),
      project.GetPersistentID(),
      project.Name)
    {
    }

    /// <summary>
    /// Creates non-persistent group node (can contain nested nodes)
    /// </summary>
    public ArchitectureProjectNode(string identifier, string name)
      : base(identifier, name)
    {
    }   
  }
}
