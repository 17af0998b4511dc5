namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping
{
  using JetBrains.ProjectModel;

  /// <summary>  The SolutionHolderNode interface. </summary>
  public interface ISolutionHolderNode
  {
    /// <summary>Gets the solution binded with current node.  </summary>
    ISolution Solution { get; }
  }
}
