/*
 * Represents an assembly as a group node in a type diagram: it holds the elements nested inside it
 * and a settable level, while its incoming and outgoing edge lists are always empty. Name and
 * validity are read live from the wrapped assembly, and equality and hashing rest on that assembly
 * alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class AssemblyGroupNode : IDiagramGroupNode
  {
    private readonly IAssembly myAssembly;
    private int myLevel;

    /// <summary>
    /// A hash set, so adding the same nested element twice keeps a single entry.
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
      get { return myAssembly.IsValid(); }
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

    #region Implementation of IDiagramGroupNode
    
    public ICollection<IDiagramGraphElement> NestedElements
    {
      get { return myNestedElements; }
    }

    public int Level
    {
      get { return myLevel; }
      set { myLevel = value; }
    }
    
    #endregion
    
    public IAssembly Assembly
    {
      get { return myAssembly; }
    }

    /// <summary>
    /// Two group nodes wrapping the same assembly count as equal, matching GetHashCode, so
    /// hash-based collections treat them as one node.
    /// </summary>
    protected bool Equals(AssemblyGroupNode other)
    {
      return object.Equals(Assembly, other.Assembly);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      // Exact runtime types must match, so a subclass instance never equals a plain
      // AssemblyGroupNode.
      if (obj.GetType() != this.GetType())
        return false;
      return Equals((AssemblyGroupNode)obj);
    }

    public override int GetHashCode()
    {
      return Assembly == null ? 0 : Assembly.GetHashCode();
    }
  }
}
