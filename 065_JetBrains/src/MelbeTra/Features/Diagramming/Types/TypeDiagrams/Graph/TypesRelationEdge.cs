/*
 * A directed edge between two type element nodes on a type diagram, labelled with the kind of
 * dependency between them. It can be built from a full dependency, whose validity then decides the
 * edge's validity. It can also be built from just a dependency type, which leaves no dependency
 * and so gives an edge that is always valid. Source and Target are exposed both as type element
 * nodes and, through explicit interface members, as generic diagram nodes. Kind is the only state
 * that can change.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class TypesRelationEdge : ITypesRelationEdge
  {
    private ElementKind myKind;
    [NotNull] private readonly ITypeElementNode mySource;
    [NotNull] private readonly ITypeElementNode myTarget;
    [NotNull] private readonly TypeElementDependencyType myType;
    [NotNull] private readonly TypeElementsDependency myDependency;

    [SuppressMessage("MelbeTra", "ObsoleteMemberUsage")]
    [Obsolete("Don't use directly")]
    internal TypesRelationEdge([NotNull] ITypeElementNode source, [NotNull] ITypeElementNode target, [NotNull] TypeElementsDependency dependency)
    {
      mySource = source;
      myTarget = target;
      myType = dependency.Type;
      myDependency = dependency;
    }

    [Obsolete("Don't use directly")]
    internal TypesRelationEdge([NotNull] ITypeElementNode source, [NotNull] ITypeElementNode target, [NotNull] TypeElementDependencyType type)
    {
      mySource = source;
      myTarget = target;
      myType = type;
    }

    public string Name
    {
      // Every edge reports this same name, whatever its dependency type.
      get { return "Immediate Inheritance"; }      
    }

    /// <summary>
    /// Validity comes only from the dependency (an edge without one counts as valid), and the
    /// setter always throws.
    /// </summary>
    public bool IsValid
    {
      get { return myDependency == null || myDependency.IsValid(); }
      set
      {
        throw new InvalidOperationException(
          "Cannot set invalid state of the typesrelatedEdge externally. " +
          "TypeRelationEdge validity is fullly depends on its dependency.");
      }
    }

    public ElementKind Kind
    {
      get { return myKind; }
      set { myKind = value; }
    }

    IDiagramGraphNode IDiagramGraphEdge.Source
    {
      get { return mySource; }
    }

    public void Dump(TextWriter writer)
    {
      // Writes only the dependency type, in square brackets; source and target are not written.
      writer.WriteLine("[{0}]", myType);
    }

    public ITypeElementNode Source
    {
      get { return mySource; }
    }

    public ITypeElementNode Target
    {
      get { return myTarget; }
    }

    IDiagramGraphNode IDiagramGraphEdge.Target
    {
      get { return myTarget; }
    }

    public TypeElementDependencyType Type
    {
      get { return myType; }
    }

    public TypeElementsDependency Dependency
    {
      get { return myDependency; }
    }

    protected bool Equals(TypesRelationEdge other)
    {
      // Identity is made of source, target and dependency type; Kind and the dependency object are
      // ignored. Two edges made by the two constructors for the same pair and type are therefore
      // equal.
      return Equals(mySource, other.mySource) && Equals(myTarget, other.myTarget) && Equals(myType, other.myType);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((TypesRelationEdge) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // The parts are combined by multiplying by 397 and then xoring, with overflow wrapping.
        // For example, source hash 1, target 2 and type 3 give (1*397)^2 = 399, then (399*397)^3 =
        // 158400.
        int hashCode = (mySource != null ? mySource.GetHashCode() : 0);
        hashCode = (hashCode*397) ^ (myTarget != null ? myTarget.GetHashCode() : 0);
        hashCode = (hashCode*397) ^ (myType != (EnumPattern) null ? myType.GetHashCode() : 0);
        return hashCode;
      }
    }
  }
}
