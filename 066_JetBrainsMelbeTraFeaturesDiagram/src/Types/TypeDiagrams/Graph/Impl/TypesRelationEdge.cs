/*
 * Represents one edge of a type diagram graph, running from a source type node to a target type
 * node and tagged with a dependency type. It may also hold a dependency object, and that object
 * alone decides whether the edge is valid. Both endpoints are exposed as typed nodes and, through
 * explicit interface members, as generic graph nodes. Equality and hashing use only source, target
 * and type, so edges that differ only in dependency or kind compare equal.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl
{
  public class TypesRelationEdge : ITypesRelationEdge
  {
    /// <summary>
    /// This is the only mutable field; it is changed through Kind and plays no part in equality or
    /// hashing.
    /// </summary>
    private ElementKind myKind;
    private readonly ITypeElementNode mySource;
    private readonly ITypeElementNode myTarget;
    private readonly TypeElementDependencyType myType;
    /// <summary>
    /// This stays null when the edge is built from a bare dependency type, and IsValid then reports
    /// true.
    /// </summary>
    private readonly TypeElementsDependencies.TypeElementsDependency myDependency;

    [Obsolete("Don't use directly")]
    internal TypesRelationEdge(ITypeElementNode source, ITypeElementNode target, TypeElementsDependencies.TypeElementsDependency dependency)
    {
      mySource = source;
      myTarget = target;
      // The type is taken from the dependency, so Type and Dependency.Type agree when the edge is
      // created.
      myType = dependency.Type;
      myDependency = dependency;
    }

    /// <summary>
    /// Edges built with this constructor have a null Dependency, and count as valid.
    /// </summary>
    [Obsolete("Don't use directly")]
    internal TypesRelationEdge(ITypeElementNode source, ITypeElementNode target, TypeElementDependencyType type)
    {
      mySource = source;
      myTarget = target;
      myType = type;
    }
    #region Implementation of IDiagramGraphEdge

    public string Name
    {
      // This returns the same text for every edge, whatever its Type.
      get { return "Immediate Inheritance"; }
    }

    public bool IsValid
    {
      get { return Dependency == null || Dependency.IsValid(); }
      // Validity comes only from the dependency (an edge without one is valid) and cannot be set.
      set { throw new InvalidOperationException("Cannot set invalid state of the typesrelatedEdge externally. TypeRelationEdge validity is fullly depends on its dependency."); }
    }

    public ElementKind Kind
    {
      get { return myKind; }
      set { myKind = value; }
    }
    #endregion

    #region Implementation of IDiagramGraphEdge

    IDiagramGraphNode IDiagramGraphEdge.Source
    {
      get { return mySource; }
    }

    public ITypeElementNode Target
    {
      get { return myTarget; }
    }

    #endregion

    public void Dump(TextWriter writer)
    {
      // Only the type is written, in brackets; for example, a type value X produces the line
      // "[X]".
      writer.WriteLine("[{0}]", myType);
    }

    #region Implementation of ITypesRelationEdge
    public ITypeElementNode Source
    {
      get { return mySource; }
    }

    #endregion

    #region Implementation of IDiagramGraphEdge

    IDiagramGraphNode IDiagramGraphEdge.Target
    {
      get { return myTarget; }
    }

    #endregion

    public TypeElementDependencyType Type
    {
      get { return myType; }
    }



    public TypeElementsDependencies.TypeElementsDependency Dependency
    {
      get { return myDependency; }
    }

    /// <summary>
    /// Dependency and Kind are left out, so the edge's identity rests on its endpoints and type
    /// alone.
    /// </summary>
    protected bool Equals(TypesRelationEdge other)
    {
      return object.Equals(mySource, other.mySource) 
        && object.Equals(myTarget, other.myTarget) 
        && object.Equals(myType, other.myType);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      // The exact runtime type must match, so an instance of a subclass never equals a base
      // instance.
      if (obj.GetType() != this.GetType())
        return false;
      return Equals((TypesRelationEdge)obj);
    }

    public override int GetHashCode()
    {
      // A null component contributes 0; for example, hashes 1, 2 and 3 give (1*397)^2 = 399, then
      // (399*397)^3 = 158403^3 = 158400.
      int hashCode = mySource != null ? mySource.GetHashCode() : 0;
      hashCode = (hashCode*397) ^ (myTarget != null ? myTarget.GetHashCode() : 0);
      hashCode = (hashCode*397) ^ (myType != null ? myType.GetHashCode() : 0);
      return hashCode;
    }
  }
}
