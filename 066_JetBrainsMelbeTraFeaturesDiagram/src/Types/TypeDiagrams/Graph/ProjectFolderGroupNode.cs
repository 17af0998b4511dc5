/*
 * A group node that stands for one project folder or project in a diagram graph. It has no edges
 * of its own and keeps the elements grouped under it in a set. Its display name depends on the
 * group node placed directly above it in the graph and is worked out once, on first read. Equality
 * and hash code follow only the wrapped folder, so two nodes built for the same folder compare
 * equal, whatever graph or level they have.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.ProjectModel;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class ProjectFolderGroupNode : IDiagramGroupNode
  {
    private readonly IProjectFolder myProjectFolder;
    private readonly IDiagramGraph myGraph;
    private int myLevel;
    private string myCachedName;

    /// <summary>
    /// Holds the elements grouped under this node; the grouping code adds to it and graph removal
    /// takes elements back out, and a hash set keeps duplicates out.
    /// </summary>
    private readonly JetHashSet<IDiagramGraphElement> myNestedElements = new JetHashSet<IDiagramGraphElement>();

    public ProjectFolderGroupNode(IProjectFolder projectFolder, IDiagramGraph graph)
    {
      myProjectFolder = projectFolder;
      myGraph = graph;
    }

    public string Name
    {
      // The name is computed on first read and then kept, so a parent group assigned after that
      // first read does not change the displayed name.
      get { return myCachedName ?? (myCachedName = GetName()); }
    }

    private string GetName()
    {
      var immediateParent = myGraph.GetImmediateParent(this) as ProjectFolderGroupNode;
      // Top-level groups and whole projects always show their plain name.
      if (immediateParent == null || myProjectFolder is IProject)
        return myProjectFolder.Name;

      // This is true when folders were skipped between this folder and the parent group, for
      // example folder Src\A\B under a group for Src: B's parent is A, not Src, so the name is
      // "...\B"; under a group for A it is just "B".
      bool sameNamespace = myProjectFolder.ParentFolder != immediateParent.ProjectFolder;
      if (sameNamespace)
        return string.Format(@"...\{0}", myProjectFolder.Name);
      return myProjectFolder.Name;
    }

    private IProjectFolder GetNextChildAfterRoot(ProjectFolderGroupNode immediateParent)
    {
      var folder = myProjectFolder;
      while (folder != null)
      {
        if (folder.ParentFolder == immediateParent.ProjectFolder)
          return folder;

        folder = folder.ParentFolder;
      }
      return null;
    }

    public bool IsValid
    {
      get { return ProjectFolder.IsValid(); }
      set { throw new NotImplementedException("setting IsValid for ProjectFolderGroupNode"); }
    }

    public ICollection<IDiagramGraphEdge> Outcoming
    {
      get { return EmptyList<IDiagramGraphEdge>.InstanceList; }
    }

    public ICollection<IDiagramGraphEdge> Incoming
    {
      get { return EmptyList<IDiagramGraphEdge>.InstanceList; }
    }

    public void Dump(TextWriter writer)
    {
      throw new NotImplementedException();
    }

    public ICollection<IDiagramGraphElement> NestedElements
    {
      get { return myNestedElements; }
    }

    public int Level
    {
      get { return myLevel; }
      set { myLevel = value; }
    }

    public IProjectFolder ProjectFolder
    {
      get { return myProjectFolder; }
    }

    protected bool Equals(ProjectFolderGroupNode other)
    {
      // Only the wrapped folder counts, so Level and the graph play no part in equality.
      return Equals(myProjectFolder, other.myProjectFolder);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != this.GetType()) return false;
      return Equals((ProjectFolderGroupNode) obj);
    }

    public override int GetHashCode()
    {
      return myProjectFolder != null ? myProjectFolder.GetHashCode() : 0;
    }
  }
}
