/*
 * Groups a diagram element under a node for the project folder that contains it. Nothing is
 * grouped unless the graph is a project-model graph and the element is bound, belongs to the
 * project model and carries its solution.
 */
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping
{
  public class ContainingSolutionFolderGrouping : IGraphGrouping
  {
    public IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph)
    {
      var projectModelGraph = graph as IProjectModelGraph;
      if (projectModelGraph == null)
      {
        return null;
      }
      var projectModelGraphElement = node as IProjectModelGraphElement;
      if (projectModelGraphElement == null)
      {
        return null;
      }
      var solutionHolderNode = node as ISolutionHolderNode;
      if (solutionHolderNode == null)
      {
        return null;
      }
      var solution = solutionHolderNode.Solution;
      // Unbound elements have no project-model counterpart to resolve, so they stay ungrouped.
      if (!projectModelGraphElement.IsBinded)
      {
        return null;
      }
      // A bound element is expected to resolve to a project folder, and the assertion fails if it
      // does not.
      var projectElement = projectModelGraphElement.GetProjectModelElement(solution) as IProjectFolder;
      Assertion.AssertNotNull(projectElement, "projectElement");
      var projectFolder = projectElement.ParentFolder;
      if (projectFolder == null)
      {
        return null;
      }

      // An existing graph element for the parent folder is reused as the group. Otherwise a
      // SolutionFolderGroupNode is created and stored in the graph's CustomElements under the
      // folder. Either way the child is added to the group's nested elements.
      var parentFolderElement = projectModelGraph.TryGetGraphElement(projectFolder) as IDiagramGroupNode;
      if (parentFolderElement == null)
      {
        parentFolderElement = new SolutionFolderGroupNode(projectFolder);
        graph.CustomElements.Add(projectFolder, parentFolderElement);
      }
      parentFolderElement.NestedElements.Add(projectModelGraphElement);
      return parentFolderElement;
    }
  }
}
