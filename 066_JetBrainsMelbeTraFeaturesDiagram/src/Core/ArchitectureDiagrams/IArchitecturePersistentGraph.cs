namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using JetBrains.Annotations;
  using JetBrains.Diagramming.DiagramsAPI.Graph;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;

  /// <summary>  The IArchitecturePersistentGraph interface. </summary>
  public interface IArchitecturePersistentGraph : IProjectModelGraph
  {
    /// <summary>Gets the diff to current solution.</summary>   
    [NotNull]
    GraphDiff DiffToCurrentSolution { get; }

    /// <summary> Binds the specified solution to current instance. </summary>
    /// <param name="solution">The solution.</param>
    void BindToCurrentSolution(ISolution solution);

    /// <summary>  Gets a value indicating whether this instance is bunded.  </summary>
    bool IsBinded { get; }
  }
}
