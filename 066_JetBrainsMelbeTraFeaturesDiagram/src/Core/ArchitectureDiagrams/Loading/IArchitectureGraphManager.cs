namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  using JetBrains.Annotations;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;

  /// <summary>  The ArchitectureGraphManager interface. </summary>
  public interface IArchitectureGraphManager
  {
    /// <summary>Builds the specified graph from solution. </summary>
    /// <param name="solution">The solution.</param>
    /// <returns>
    ///   The <see cref="IArchitecturePersistentGraph" /> built from solution.   
    /// </returns>
    [CanBeNull]
    IArchitecturePersistentGraph BuildFromSolution(ISolution solution);

    /// <summary>Gets the view model.    </summary>
    /// <param name="persistentGraph">The persistent graph.</param>
    /// <param name="userInputSettings">The user input settings.</param>      
    /// <returns>The <see cref="IArcitectureViewGraph"/> for the current view.</returns>
    IArcitectureViewGraph GetViewModel(IArchitecturePersistentGraph persistentGraph, GraphInputSettings userInputSettings);
  }
}
