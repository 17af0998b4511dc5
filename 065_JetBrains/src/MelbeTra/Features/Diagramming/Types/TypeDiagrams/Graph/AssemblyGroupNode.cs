/*
 * Represents an assembly as a grouping node in a diagram graph. It holds the assembly, a nesting
 * level and a set of nested graph elements, and it never has incoming or outgoing edges of its
 * own. Its name and validity come straight from the wrapped assembly. Two nodes count as equal
 * when they wrap equal assemblies, so a hash set or dictionary keyed by these nodes keeps one
 * entry per assembly.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class AssemblyGroupNode : IDiagramGroupNode
  {
    private readonly IAssembly myAssembly;
    private int myLevel;
    /// <summary>
    /// A hash set, so adding the same element twice leaves it listed once.
    /// </summary>
    private readonly JetHashSet<IDiagramGraphElement> myNestedElements = new JetHashSet<IDiagramGraphElement>();

    public AssemblyGroupNode(IAssembly assembly)
    {
      myAssembly = assembly;
    }

    public string Name
    {
      get { return myAssembly.Name; }
    }

    public bool IsValid
    {
      get
      {
        return myAssembly.IsValid();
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

    public IAssembly Assembly
    {
      get { return myAssembly; }
    }

    protected bool Equals(AssemblyGroupNode other)
    {
      return Equals(myAssembly, other.myAssembly);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // This compares exact runtime types, so an instance of a subclass never equals an
      // AssemblyGroupNode, even for the same assembly.
      if (obj.GetType() != this.GetType()) return false;
      return Equals((AssemblyGroupNode) obj);
    }

    public override int GetHashCode()
    {
      return myAssembly != null ? myAssembly.GetHashCode() : 0;
    }
  }
}
