/*
 * Turns project-model elements into diagram graph elements and adds them to the graph.
 * CreateGraphElement is the entry point: it sends module references to CreateEdgeFromProjectModel,
 * after finding the referenced project through the solution's output assemblies, and sends
 * physical or missing projects to CreateNodeFromProjectModel. Anything else gives null. Each
 * creator picks a builder method by the element's kind and adds what it builds to the graph.
 * GetGraphElement only reports whether a project-model graph already holds a given element.
 */
namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using JetBrains.Annotations;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Build;
  using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
  using JetBrains.UI.Diagramming.API;
  using JetBrains.Util;

  public static class ArchitectureGraphExtentions
  {
    
    /// <summary>
    /// Creates new edge from data in project model
    /// </summary>
    public static IDiagramGraphEdge CreateEdgeFromProjectModel(this IProjectModelGraph graph, [NotNull] IProjectModelElement element, IArchitectureElementBuilder builder, IProject targetProject = null)
    {
      IArchitectureModuleToModuleReference edge = null;
      var projRef =	element as IProjectToProjectReference;
      if (projRef != null)
      {
        edge = builder.CreateProjectRefrerenceNode(graph, projRef);
      }

      var projAssemblyRef = element as IProjectToAssemblyReference;
      if (projAssemblyRef != null)
      {
        // An assembly reference's edge is drawn to the project that builds that assembly, so the
        // caller must resolve that project first; CreateGraphElement returns null before reaching
        // here when it finds none.
        Assertion.AssertNotNull(targetProject, "targetProject");
        edge = builder.CreateProjectOutputRefrerenceNode(graph, projAssemblyRef, targetProject);
      }

      graph.AddElement(edge);
      return edge;
    }


    public static IDiagramGraphNode CreateNodeFromProjectModel(this IDiagramGraph graph, [NotNull] IProjectModelElement element, IArchitectureElementBuilder builder)
    {
      IDiagramGraphNode node = null;
      var project = element as IProject;
      if (project != null)
      {
        // CreateGraphElement only passes physical or missing projects, so it never reaches the
        // solution-folder branch.
        if (project.ProjectProperties.ProjectKind == ProjectKind.SOLUTION_FOLDER)
        {
          node = builder.CreateSolutionFolderNode(project);
        }
        else
        {
          node = builder.CreateProjectNode(project);
        }
      }
      else if (element is IAssembly)
      {
        node = builder.CreateAssemblyNode(element as IAssembly);
      }

      // Elements that are neither projects nor assemblies give null and leave the graph unchanged.
      if (node != null)
      { 
        graph.AddElement(node);
      }
      return node;
    }

    [CanBeNull]
    public static IDiagramGraphElement CreateGraphElement(this IProjectModelGraph graph, IProjectModelElement element, IArchitectureElementBuilder builder)
    {
      // A reference's target project is found as the solution's walk finds it; a reference to an
      // assembly that no project of the solution builds gives no edge.
      var projectRef = element as IProjectToModuleReference;
      if (projectRef != null)
      {
        var targetProject = ProjectModelGraphUtils.GetTargetProject(projectRef, projectRef.GetSolution().GetComponent<OutputAssemblies>());
        if (targetProject == null && projectRef is IProjectToAssemblyReference)
          return null;
        return CreateEdgeFromProjectModel(graph, element, builder, targetProject);
      }	

      var projectElement = element as IProject;
      if (projectElement != null)
      {
        // Solution folders and every other project kind get no node and fall through to null.
        if (projectElement.ProjectProperties.ProjectKind == ProjectKind.PHYSICAL_PROJECT ||
            projectElement.ProjectProperties.ProjectKind == ProjectKind.MISSING_PROJECT)
        {
          return CreateNodeFromProjectModel(graph, element, builder);
        }
      }
     
      return null;
    }

    /// <summary>
    /// Tries to find by graph diagram element by view model diagram element.
    /// </summary>
    public static bool GetGraphElement(this IDiagramGraph graph,
      [NotNull] IProjectElement element)
    {
      // Only a project-model graph has the element lookup, so any other graph reports false.
      var persGraph = graph as IProjectModelGraph;
      if (persGraph == null)
      {
        return false;
      }
      // The found element is dropped; the method tells only whether it exists.
      var projModelElement = persGraph.TryGetGraphElement(element);
      if (projModelElement == null)
      {
        return false;
      }

      return true;
    }
  }
}
