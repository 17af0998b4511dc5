using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies
{
  /// <summary>
  /// What the dependencies searcher found of the types of a diagram: for each type searched, its dependencies on other
  /// types, by the target type; and the types the diagram displays. A type searched again replaces its dependencies.
  /// </summary>
  public class TypeElementsDependenciesStore
  {
    private readonly Dictionary<ITypeElement, TypeDependencies> myDependencies =
      new Dictionary<ITypeElement, TypeDependencies>(DeclaredElementEqualityComparer.TypeElementComparer);

    public TypeElementsDependenciesStore([NotNull] ICollection<ITypeElement> displayTypeElements)
    {
      DisplayTypeElements = displayTypeElements;
    }

    [NotNull] public ICollection<ITypeElement> DisplayTypeElements { get; set; }

    [CanBeNull]
    public TypeDependencies GetTypeDependencies([NotNull] ITypeElement typeElement)
    {
      lock (myDependencies)
        return myDependencies.TryGetValue(typeElement, out var dependencies) ? dependencies : null;
    }

    /// <summary>The types that the type depends on, by any kind of dependency; none for a type not searched.</summary>
    [NotNull]
    public IList<ITypeElement> GetTargets([NotNull] ITypeElement typeElement)
    {
      lock (myDependencies)
        return myDependencies.TryGetValue(typeElement, out var dependencies)
          ? new List<ITypeElement>(dependencies.TargetsToDependenciesMap.Keys)
          : new List<ITypeElement>();
    }

    public void RemoveTypeDependencies([NotNull] ITypeElement typeElement)
    {
      lock (myDependencies)
        myDependencies.Remove(typeElement);
    }

    /// <summary>Adds the dependency unless the type has an equal one.</summary>
    public void AddDependency([NotNull] ITypeElement sourceTypeElement, [NotNull] TypeElementsDependency dependency)
    {
      lock (myDependencies)
      {
        var map = GetOrCreate(sourceTypeElement).TargetsToDependenciesMap;
        if (!map[dependency.TargetTypeElement].Contains(dependency))
          map.Add(dependency.TargetTypeElement, dependency);
      }
    }

    /// <summary>A use of the target type in the owner's code or attributes (at the occurrence): the owner depends on the
    /// target by usage. A type's uses of itself are no dependency.</summary>
    public void AddUsage([NotNull] ITypeElement ownerTypeElement, [NotNull] ITypeElement targetTypeElement, IOccurrence occurrence,
      bool isAttributeUsage)
    {
      if (DeclaredElementEqualityComparer.TypeElementComparer.Equals(ownerTypeElement, targetTypeElement))
        return;
      lock (myDependencies)
      {
        var dependency = FindOrAdd(ownerTypeElement, targetTypeElement, () => new UsagesDependency(this, ownerTypeElement, targetTypeElement));
        if (occurrence != null)
          dependency.Usages.Add(occurrence);
      }
    }

    /// <summary>The owner holds the target in the field (or event) given.</summary>
    public void AddAggregation([NotNull] ITypeElement ownerTypeElement, [NotNull] ITypeElement targetTypeElement, IOccurrence occurrence,
      [NotNull] IClrDeclaredElement field)
    {
      if (DeclaredElementEqualityComparer.TypeElementComparer.Equals(ownerTypeElement, targetTypeElement))
        return;
      AddDependency(ownerTypeElement,
        new TypeElementsDependency(this, ownerTypeElement, targetTypeElement, TypeElementDependencyType.Aggregation, field, targetTypeElement));
    }

    /// <summary>The owner's member gives the target type out.</summary>
    public void AddReturnType([NotNull] ITypeElement ownerTypeElement, [NotNull] ITypeElement targetTypeElement, [NotNull] ITypeMember member)
    {
      if (DeclaredElementEqualityComparer.TypeElementComparer.Equals(ownerTypeElement, targetTypeElement))
        return;
      lock (myDependencies)
        FindOrAdd(ownerTypeElement, targetTypeElement, () => new ReturnTypeDependency(this, ownerTypeElement, targetTypeElement)).TypeMembers.Add(member);
    }

    /// <summary>The owner's dependency of the kind on the target; the one made is added where it has none.</summary>
    private T FindOrAdd<T>(ITypeElement ownerTypeElement, ITypeElement targetTypeElement, Func<T> create) where T : TypeElementsDependency
    {
      var dependency = GetOrCreate(ownerTypeElement).TargetsToDependenciesMap[targetTypeElement].OfType<T>().FirstOrDefault();
      if (dependency == null)
        AddDependency(ownerTypeElement, dependency = create());
      return dependency;
    }

    internal bool Contains([NotNull] TypeElementsDependency dependency)
    {
      var dependencies = GetTypeDependencies(dependency.SourceTypeElement);
      lock (myDependencies)
        return dependencies != null && dependencies.TargetsToDependenciesMap[dependency.TargetTypeElement].Contains(dependency);
    }

    private TypeDependencies GetOrCreate(ITypeElement typeElement)
    {
      if (!myDependencies.TryGetValue(typeElement, out var dependencies))
        myDependencies[typeElement] = dependencies = new TypeDependencies();
      return dependencies;
    }
  }

  /// <summary>The dependencies of one type, by their target types.</summary>
  public class TypeDependencies
  {
    [NotNull] public OneToListMap<ITypeElement, TypeElementsDependency> TargetsToDependenciesMap { get; } =
      new OneToListMap<ITypeElement, TypeElementsDependency>(DeclaredElementEqualityComparer.TypeElementComparer);
  }
}
