/*
 * Creates the architecture graph's node and edge objects from project model items. The reference
 * factories look up nodes already added to the graph, so project nodes must be in the graph before
 * the edges between them are built. A missing source means no edge, while a missing target gives
 * an edge that starts out invalid.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils
{
  [SolutionComponent]
  internal class ArchitectureElementBuilder : IArchitectureElementBuilder
  {
    public IArchitectureProjectNode CreateProjectNode(IProject project)
    {
      return new ArchitectureProjectNode(project);
    }

    public IArchitectureAssemblyNode CreateAssemblyNode(IAssembly assembly)
    {
      return new ArchitectureAssemblyNode(assembly);
    }

    public IArchitectureModuleToModuleReference CreateProjectRefrerenceNode([NotNull] IProjectModelGraph graph,
      IProjectToProjectReference reference)
    {
      IArchitectureModuleToModuleReference result;
      // Returns null when the owning module has no node in the graph, or when the reference
      // doesn't resolve to a project.
      var sourceGraphNode = graph.TryGetGraphElement(reference.OwnerModule) as IDiagramGraphNode;
      if (sourceGraphNode == null)
        return null;

      var project = reference.ResolveResult();
      if (project == null)
        return null;

      var targetGraphNode = graph.TryGetGraphElement(project) as IDiagramGraphNode;

      result = new ProjectToModuleReferenceEdge(reference, reference.GetPersistentID(), reference.Name,
        sourceGraphNode, targetGraphNode);
      return result;
    }

    public IArchitectureModuleToModuleReference CreateProjectOutputRefrerenceNode(IProjectModelGraph graph,
      IProjectToAssemblyReference reference, IProject projectWithOutput)
    {
      // The target project comes from the caller instead of being resolved from the reference, and
      // the edge is typed Referenced.
      var sourceGraphNode = graph.TryGetGraphElement(reference.OwnerModule) as IDiagramGraphNode;
      if (sourceGraphNode == null)
        return null;

      var targetGraphNode = graph.TryGetGraphElement(projectWithOutput) as IDiagramGraphNode;
      return new ProjectToModuleReferenceEdge(reference, reference.GetPersistentID(), reference.Name,
          sourceGraphNode, targetGraphNode) { Type = DependencyType.Referenced };
    }

    /// <summary>
    /// Builds a group node from the project itself, treating it as the folder.
    /// </summary>
    public IDiagramGraphNode CreateSolutionFolderNode(IProject project)
    {
      return new SolutionFolderGroupNode(project);
    }
  }
}
