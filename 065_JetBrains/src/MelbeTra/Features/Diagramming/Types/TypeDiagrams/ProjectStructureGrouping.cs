/*
 * Groups diagram nodes by where they live in the project model. Type nodes that have source go
 * under a folder group node, compiled type nodes go under an assembly group node, and folder group
 * nodes go under a parent folder's group, so the groups nest into a tree. On the first call the
 * code gathers the folders that directly hold a type shown in the graph, and it treats every other
 * folder as intermediate. Group nodes are kept in the graph's CustomElements, keyed by folder or
 * assembly, so each key maps to one group node.
 */
using System.Linq;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.Diagramming.GraphModel.GraphGrouping;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  public class ProjectStructureGrouping : IGraphGrouping
  {
    /// <summary>
    /// Holds the folders that directly contain the source file of some type node. It is filled
    /// once, on the first GetParentNode call, and kept for the life of the instance.
    /// </summary>
    private JetHashSet<IProjectFolder> myProjectFoldersWithTypeElements;

    public IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph)
    {
      if (myProjectFoldersWithTypeElements == null)
        FillProjectFoldersWithTypeElements(graph);

      var projectItem = GetNodeLocation(node) as IProjectItem;
      if (projectItem != null)
      {
        var projectFolder = GetNonIntermediateParent(projectItem);
        if (projectFolder == null)
          return null;

        // Reuses the group registered earlier for this folder. If that group is no longer among
        // the graph's group nodes, it is added back rather than recreated.
        var groupNode = graph.CustomElements.TryGetValue(projectFolder) as IDiagramGroupNode;
        if (groupNode == null)
        {
          groupNode = new ProjectFolderGroupNode(projectFolder, graph);
          graph.CustomElements.Add(projectFolder, groupNode);
          graph.AddElement(groupNode);
        }
        else if (!graph.GroupNodes.Contains(groupNode))
          graph.AddElement(groupNode);

        // The node is recorded as nested in the group as well as being returned as its parent.
        groupNode.NestedElements.Add(node);
        return groupNode;
      }

      var typeElementNode = node as ITypeElementNode;
      // Compiled types have no project file, so they are grouped by the assembly that contains
      // their module.
      if (typeElementNode != null && typeElementNode.TypeElement is ICompiledElement)
      {
        var assembly = typeElementNode.TypeElement.Module.ContainingProjectModule as IAssembly;
        if (assembly == null)
          return null;

        var groupNode = graph.CustomElements.TryGetValue(assembly) as IDiagramGroupNode;
        if (groupNode == null)
        {
          groupNode = new AssemblyGroupNode(assembly);
          graph.CustomElements.Add(assembly, groupNode);
          graph.AddElement(groupNode);
        }
        else if (!graph.GroupNodes.Contains(groupNode))
          graph.AddElement(groupNode);

        groupNode.NestedElements.Add(node);
        return groupNode;
      }

      return null;
    }

    /// <summary>
    /// Walks up from the item until it reaches a folder that holds a graph type, or the project
    /// itself. Example: a group for folder Project/A/B, where A holds no graph type, gets Project
    /// as its parent and skips A. If the walk finds neither, the immediate parent folder is
    /// returned.
    /// </summary>
    private IProjectFolder GetNonIntermediateParent(IProjectItem projectItem)
    {
      for (var parent = projectItem.ParentFolder; parent != null; parent = parent.ParentFolder)
      {
        if (myProjectFoldersWithTypeElements.Contains(parent))
          return parent;

        if (parent is IProject)
          return parent;
      }

      return projectItem.ParentFolder;
    }

    private void FillProjectFoldersWithTypeElements(IDiagramGraph graph)
    {
      myProjectFoldersWithTypeElements = new JetHashSet<IProjectFolder>();
      foreach (var node in graph.Nodes)
      {
        var typeElementNode = node as ITypeElementNode;
        if (typeElementNode != null)
        {
          var projectItem = GetNodeLocation(typeElementNode) as IProjectItem;
          if (projectItem != null)
            myProjectFoldersWithTypeElements.Add(projectItem.ParentFolder);
        }
      }
    }

    /// <summary>
    /// A type node maps to the project file of its first source file. A type with no source files
    /// falls through to the group check and yields null.
    /// </summary>
    private IProjectModelElement GetNodeLocation(IDiagramGraphElement node)
    {
      var typeNode = node as ITypeElementNode;
      if (typeNode != null)
      {
        var typeElement = typeNode.TypeElement;
        if (typeElement == null)
          return null;
        var file = typeElement.GetSourceFiles().FirstOrDefault();
        if (file != null)
          return file.ToProjectFile();
      }

      var groupNode = node as ProjectFolderGroupNode;
      if (groupNode != null)
        return groupNode.ProjectFolder;

      return null;
    }
  }
}
