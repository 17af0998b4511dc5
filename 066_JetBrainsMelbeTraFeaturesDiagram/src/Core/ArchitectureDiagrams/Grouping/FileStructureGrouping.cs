/*
 * Groups diagram elements by the file-system directory that contains them, below the solution's
 * directory. Each directory group is created once per graph and cached in CustomElements under its
 * path. Folder groups are themselves located by their own path, so repeated calls can nest
 * directories up toward the solution folder.
 */
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping
{
  public class FileStructureGrouping : IGraphGrouping
  {
    public IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph)
    {
      var solutionHolderNode = node as ISolutionHolderNode;
      if (solutionHolderNode == null)
      {
        return null;
      }
      var solution = solutionHolderNode.Solution;

      var nodeLocation = GetNodeLocation(node, solution);
      if (nodeLocation.IsNullOrEmpty())
      {
        return null;
      }
      var nodeDirectory = nodeLocation.Directory;
      if (nodeDirectory.IsNullOrEmpty())
      {
        return null;
      }
      var folderLocation = solution.SolutionFilePath.Directory;
      
      // For example, with a solution file in C:\S, a project at C:\S\A\P.csproj is grouped under
      // C:\S\A. The C:\S\A group node's own directory is C:\S, which equals the solution folder,
      // so nesting stops there. Locations outside C:\S are never grouped.
      if (!folderLocation.IsPrefixOf(nodeDirectory) || folderLocation.Equals(nodeDirectory))
      {
        return null;
      }

      var nodeFolder = graph.CustomElements.TryGetValue(nodeDirectory) as IDiagramGroupNode;
      if (nodeFolder == null)
      {
        nodeFolder = new FileSystemFolderGroupNode(nodeDirectory, solution);
        graph.CustomElements.Add(nodeDirectory,nodeFolder);
      }
      nodeFolder.NestedElements.Add(node);

      return nodeFolder;
    }

    /// <summary>
    /// Uses the project item's location for project-model elements and the stored path for folder
    /// group nodes; any other element has no location and yields null.
    /// </summary>
    private FileSystemPath GetNodeLocation(IDiagramGraphElement node, ISolution solution)
    {
      var projectModelGraphElement = node as IProjectModelGraphElement;
      if (projectModelGraphElement != null)
      {
        var projectItem = projectModelGraphElement.GetProjectModelElement(solution) as IProjectItem;
        if (projectItem != null)
        {
          return projectItem.Location;
        }
      }

      var fileSystemFolderGroupNode = node as FileSystemFolderGroupNode;
      if (fileSystemFolderGroupNode != null)
      {
        return fileSystemFolderGroupNode.FileSystemPath;
      }

      return null;
    }
  }
}
