namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using JetBrains.Annotations;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
  using JetBrains.UI.Diagramming.API;

  /// <summary>The Architecture element builder interface.</summary>
  public interface IArchitectureElementBuilder
  {
    /// <summary>The create project node.</summary>
    /// <param name="project">The project.</param>
    /// <returns>
    ///   The <see cref="IArchitectureProjectNode" />.
    /// </returns>
    IArchitectureProjectNode CreateProjectNode([NotNull]IProject project);

    /// <summary>The create assembly node.</summary>
    /// <param name="assembly">The assembly.</param>
    /// <returns>
    ///   The <see cref="IArchitectureAssemblyNode" />.
    /// </returns>
    IArchitectureAssemblyNode CreateAssemblyNode([NotNull]IAssembly assembly);

    /// <summary>The create project ref node.</summary>
    /// <param name="graph">The graph.</param>
    /// <param name="reference">The reference.</param>
    /// <returns>
    ///   The <see cref="IArchitectureModuleToModuleReference" />.
    /// </returns>
    IArchitectureModuleToModuleReference CreateProjectRefrerenceNode([NotNull]IProjectModelGraph graph, [NotNull]IProjectToProjectReference reference);

    /// <summary>Creates the project output reference node.   </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="reference">The reference.</param>
    /// <param name="projectWithOutput">The project with output.</param>
    /// <returns>The <see cref="IArchitectureModuleToModuleReference"/>.</returns>
    IArchitectureModuleToModuleReference CreateProjectOutputRefrerenceNode([NotNull] IProjectModelGraph graph, [NotNull]IProjectToAssemblyReference reference, [NotNull]IProject projectWithOutput);

    /// <summary>The create solution folder node.</summary>
    /// <param name="project">The project.</param>
    /// <returns>
    ///   The <see cref="IDiagramGraphNode" />.
    /// </returns>
    IDiagramGraphNode CreateSolutionFolderNode(IProject project);
  }
}
