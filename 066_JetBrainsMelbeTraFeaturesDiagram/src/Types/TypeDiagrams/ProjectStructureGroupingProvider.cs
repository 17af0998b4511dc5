/*
 * Groups diagram elements by project structure. A source type goes under a group for the project
 * folder of its first source file, with folders that hold no type skipped up to the project. A
 * compiled type goes under a group for its assembly. Folder group nodes are placed by their own
 * folder, so folder groups nest. As with the namespace grouping, the first call records which
 * folders hold types, and group nodes are stored in graph.CustomElements keyed by folder or
 * assembly so they are reused.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.ComponentModel;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  [ShellFeaturePart]
  public class ProjectStructureGroupingProvider : IGraphGroupingProvider
  {
    public bool IsApplicable(GroupingId id)
    {
      return id == ArchitectureGroupings.ProjectStructure;
    }

    public ICollection<IGraphGrouping> GetGroupings()
    {
      return new[] { new ProjectStructureGrouping() };
    }
  }

  public class ProjectStructureGrouping : IGraphGrouping
  {
    /// <summary>
    /// Filled on the first GetParentNode call and never rebuilt for the life of this instance.
    /// </summary>
    private JetHashSet<IProjectFolder> myProjectFoldersWithTypeElements;

    public IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph)
    {
      if (myProjectFoldersWithTypeElements == null)
        FillProjectFoldersWithTypeElements(graph);

      // For a type node this is the project file of its first source file; for a folder group node
      // it is the folder itself.
      var projectItem = GetNodeLocation(node) as IProjectItem;
      if (projectItem != null)
      {
        var parentFolder = GetNonIntermediateParent(projectItem);
        if (parentFolder == null)
          return null;

        var existingGroupNode = graph.CustomElements.TryGetValue(parentFolder) as IDiagramGroupNode;
        if (existingGroupNode == null)
        {
          existingGroupNode = new ProjectFolderGroupNode(parentFolder, graph);
          graph.CustomElements.Add(parentFolder, existingGroupNode);
          graph.AddElement(existingGroupNode);
        }
        else
        {
          if (!graph.GroupNodes.Contains(existingGroupNode))
            graph.AddElement(existingGroupNode);
        }
        existingGroupNode.NestedElements.Add(node);
        return existingGroupNode;
      }

      // Reached when no project item was found, which for compiled types happens because they have
      // no source file.
      var typeElementNode = node as ITypeElementNode;
      if (typeElementNode != null)
      {
        var compiledElement = typeElementNode.TypeElement as ICompiledElement;
        if (compiledElement != null)
        {
          // The compiled type is grouped by the assembly of its module; without one it stays
          // ungrouped.
          var assembly = typeElementNode.TypeElement.Module.ContainingProjectModule as IAssembly;
          if (assembly == null)
            return null;

          var existingGroupNode = graph.CustomElements.TryGetValue(assembly) as IDiagramGroupNode;
          if (existingGroupNode == null)
          {
            // Unlike folder groups, an assembly group is built without a reference to the graph.
            existingGroupNode = new AssemblyGroupNode(assembly);
            graph.CustomElements.Add(assembly, existingGroupNode);
            graph.AddElement(existingGroupNode);
          }
          else
          {
            if (!graph.GroupNodes.Contains(existingGroupNode))
              graph.AddElement(existingGroupNode);
          }
          existingGroupNode.NestedElements.Add(node);
          return existingGroupNode;
        }
      }

      return null;
    }

    private IProjectFolder GetNonIntermediateParent(IProjectItem projectItem)
    {
      // Example: a group for Proj\Src\Util\Deep, where only Proj\Src holds types. Deep's parent
      // Util is not in the set and is not a project, so the walk moves on to Src, which is in the
      // set and is returned.
      var folder = projectItem.ParentFolder;
      while (folder != null)
      {
        if (myProjectFoldersWithTypeElements.Contains(folder))
          return folder;

        if (folder is IProject)
          return folder;

        folder = folder.ParentFolder;
      }
      // If the chain ends without reaching a recorded folder or a project, the item's direct
      // parent folder is used.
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
          var projectFile = GetNodeLocation(typeElementNode) as IProjectItem;
          // Each type records the folder that directly contains the project file of its first
          // source file.
          if (projectFile != null)
            myProjectFoldersWithTypeElements.Add(projectFile.ParentFolder);
        }
      }
    }

    private IProjectModelElement GetNodeLocation([NotNull] IDiagramGraphElement node)
    {
      if (node is ITypeElementNode)
      {
        ITypeElementNode typeElementNode = (ITypeElementNode)node;
        var typeElement = typeElementNode.TypeElement;
        if (typeElement == null)
          return null;
        // Only the first source file counts, so a type declared across several files is grouped by
        // the first one returned.
        var sourceFile = typeElement.GetSourceFiles().FirstOrDefault();
        if (sourceFile != null)
          return sourceFile.ToProjectFile();
      }
      if (node is ProjectFolderGroupNode)
      {
        ProjectFolderGroupNode projectFolder = (ProjectFolderGroupNode)node;
        return projectFolder.ProjectFolder;
      }
      return null;
    }
  }
}
