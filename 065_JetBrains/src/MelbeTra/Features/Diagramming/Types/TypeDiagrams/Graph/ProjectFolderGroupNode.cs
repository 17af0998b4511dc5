/*
 * Represents a project folder, or a whole project, as a grouping node in a diagram graph; it holds
 * nested elements and a nesting level but no edges. The display name depends on where the graph
 * places this node. When its immediate parent group is another folder node, and that node wraps a
 * folder other than this folder's direct parent folder, the name is prefixed with an ellipsis to
 * show the skipped levels. Equality and hash code follow the wrapped folder only.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Util;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class ProjectFolderGroupNode : IDiagramGroupNode
  {
    private readonly IProjectFolder myProjectFolder;
    private readonly IDiagramGraph myGraph;
    private int myLevel;
    /// <summary>
    /// Filled on the first read of Name and never reset, so the name reflects the parent this node
    /// had in the graph at that moment.
    /// </summary>
    private string myCachedName;
    private readonly JetHashSet<IDiagramGraphElement> myNestedElements = new JetHashSet<IDiagramGraphElement>();

    public ProjectFolderGroupNode(IProjectFolder projectFolder, IDiagramGraph graph)
    {
      myProjectFolder = projectFolder;
      myGraph = graph;
    }

    public string Name
    {
      get
      {
        return myCachedName ?? (myCachedName = GetName());
      }
    }

    private string GetName()
    {
      var immediateParent = myGraph.GetImmediateParent(this) as ProjectFolderGroupNode;
      // A project node, or a node with no folder group above it, always shows its plain name.
      if (immediateParent == null || myProjectFolder is IProject)
        return myProjectFolder.Name;

      // Example: a node for folder Src\Util\Io whose parent group wraps Src gets "...\Io", because
      // the parent folder of Io is Util. Under a group wrapping Util, the same node gets plain
      // "Io".
      var isNotChild = myProjectFolder.ParentFolder != immediateParent.ProjectFolder;
      if (isNotChild)
        return string.Format("...\\{0}", myProjectFolder.Name);

      return myProjectFolder.Name;
    }

    private IProjectFolder GetNextChildAfterRoot(ProjectFolderGroupNode immediateParent)
    {
      var current = myProjectFolder;
      while (current != null)
      {
        if (current.ParentFolder == immediateParent.ProjectFolder)
          return current;
        current = current.ParentFolder;
      }
      return null;
    }

    public bool IsValid
    {
      get
      {
        return myProjectFolder.IsValid();
      }
      set
      {
        throw new System.NotImplementedException("setting IsValid for ProjectFolderGroupNode");
      }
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
      throw new System.NotImplementedException();
    }

    public ICollection<IDiagramGraphElement> NestedElements
    {
      get { return myNestedElements; }
    }

    public int Level
    {
      get { return myLevel; }
      set
      {
        myLevel = value;
      }
    }

    public IProjectFolder ProjectFolder
    {
      get { return myProjectFolder; }
    }

    protected bool Equals(ProjectFolderGroupNode other)
    {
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
