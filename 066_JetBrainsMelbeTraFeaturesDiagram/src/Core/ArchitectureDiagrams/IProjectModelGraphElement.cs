namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using JetBrains.ProjectModel;
  using JetBrains.UI.Diagramming;
  using JetBrains.UI.Diagramming.API;

  /// <summary> The ProjectModelGraphElement interface.</summary> 
  public interface IProjectModelGraphElement : IDiagramGraphElement
  {
    /// <summary>Gets the solution identifier.  </summary>
    string SolutionIdentifier { get; }

    /// <summary>Gets a value indicating whether this instance is bunded.  </summary>
    bool IsBinded { get; }

    /// <summary> Gets or sets the kind. </summary> 
    ElementKind Kind { get; set; }

    /// <summary> The get project model element. </summary>
    /// <param name="solution"> The solution. </param>
    /// <returns> The <see cref="IProjectModelElement"/>. </returns>
    IProjectModelElement GetProjectModelElement(ISolution solution);

    /// <summary> The bind. </summary>
    /// <param name="projectModelElement"> The project model element. </param>
    void Bind(IProjectModelElement projectModelElement);
  }
}
