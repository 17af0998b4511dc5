/*
 * A group node that stands for one namespace in a diagram graph. It has no edges of its own and
 * collects its nested elements in a set. Its display name depends on the group node directly above
 * it in the graph and is computed once, on first read. Equality and hash code follow only the
 * wrapped namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  public class NamespaceGroupNode : IDiagramGroupNode
  {
    private readonly INamespace myNamespace;
    private readonly IDiagramGraph myGraph;
    private int myLevel;
    private string myCachedName;

    /// <summary>
    /// The elements grouped under this namespace; NamespaceGrouping adds to it and graph removal
    /// takes elements back out.
    /// </summary>
    private readonly JetHashSet<IDiagramGraphElement> myNestedElements = new JetHashSet<IDiagramGraphElement>();

    public NamespaceGroupNode(INamespace ns, IDiagramGraph graph)
    {
      myNamespace = ns;
      myGraph = graph;
    }

    public string Name
    {
      // The name is cached on first read, so a parent group assigned later does not change it.
      get { return myCachedName ?? (myCachedName = GetName()); }
    }

    private string GetName()
    {
      var immediateParent = myGraph.GetImmediateParent(this) as NamespaceGroupNode;
      // A group with no namespace group above it shows only the short name.
      if (immediateParent == null)
        return myNamespace.ShortName;

      // The short name is prefixed with "...\" only when the parent group wraps the directly
      // enclosing namespace; otherwise the full qualified name is shown.
      bool parentIsEnclosingNamespace = myNamespace != null &&
        DeclaredElementEqualityComparer.ElementComparer.Equals(myNamespace.GetContainingNamespace(), immediateParent.Namespace);
      if (parentIsEnclosingNamespace)
        return string.Format(@"...\{0}", myNamespace.ShortName);
      // For example, namespace A.B.C under a group for A.B is shown as "...\C", but under a group
      // for A its containing namespace A.B differs from A, so it shows "A.B.C".
      return myNamespace.QualifiedName;
    }

    public bool IsValid
    {
      get { return Namespace.IsValid(); }
      set { throw new NotImplementedException("setting IsValid for NamespaceGroupNode"); }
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

    public INamespace Namespace
    {
      get { return myNamespace; }
    }

    protected bool Equals(NamespaceGroupNode other)
    {
      // Uses object equality on the namespace, not the DeclaredElementEqualityComparer that
      // GetName uses.
      return Equals(myNamespace, other.myNamespace);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != this.GetType()) return false;
      return Equals((NamespaceGroupNode)obj);
    }

    public override int GetHashCode()
    {
      return myNamespace != null ? myNamespace.GetHashCode() : 0;
    }
  }
}
