using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies
{
  /// <summary>
  /// A dependency of one type on another of one kind, through the declared elements that make it (the member, the
  /// constructor, the field). It stands while its store holds it and both types are valid, so a dependency that a new
  /// search of its type replaced is no longer valid.
  /// </summary>
  public class TypeElementsDependency
  {
    private readonly TypeElementsDependenciesStore myStore;

    public TypeElementsDependency([NotNull] TypeElementsDependenciesStore store, [NotNull] ITypeElement sourceTypeElement,
      [NotNull] ITypeElement targetTypeElement, TypeElementDependencyType type, IClrDeclaredElement sourceDeclaredElement,
      IClrDeclaredElement targetDeclaredElement)
    {
      myStore = store;
      SourceTypeElement = sourceTypeElement;
      TargetTypeElement = targetTypeElement;
      Type = type;
      SourceDeclaredElement = sourceDeclaredElement;
      TargetDeclaredElement = targetDeclaredElement;
    }

    [NotNull] public ITypeElement SourceTypeElement { get; }

    [NotNull] public ITypeElement TargetTypeElement { get; }

    public TypeElementDependencyType Type { get; }

    public IClrDeclaredElement SourceDeclaredElement { get; }

    public IClrDeclaredElement TargetDeclaredElement { get; }

    public bool IsValid() => SourceTypeElement.IsValid() && TargetTypeElement.IsValid() && myStore.Contains(this);

    protected bool Equals(TypeElementsDependency other) =>
      Type == other.Type && DeclaredElementEqualityComparer.TypeElementComparer.Equals(SourceTypeElement, other.SourceTypeElement) &&
      DeclaredElementEqualityComparer.TypeElementComparer.Equals(TargetTypeElement, other.TargetTypeElement) &&
      Equals(SourceDeclaredElement, other.SourceDeclaredElement);

    public override bool Equals(object obj) => obj != null && obj.GetType() == GetType() && Equals((TypeElementsDependency) obj);

    public override int GetHashCode() =>
      ((int) Type * 397) ^ DeclaredElementEqualityComparer.TypeElementComparer.GetHashCode(TargetTypeElement);
  }

  /// <summary>An inheritance of a type from one of its super types that it doesn't name itself.</summary>
  public class InheritanceTypeDependency : TypeElementsDependency
  {
    public InheritanceTypeDependency([NotNull] TypeElementsDependenciesStore store, [NotNull] ITypeElement sourceTypeElement,
      [NotNull] ITypeElement targetTypeElement, bool isImmediate)
      : base(store, sourceTypeElement, targetTypeElement, TypeElementDependencyType.Inheritance, sourceTypeElement, targetTypeElement)
    {
      IsImmediate = isImmediate;
    }

    public bool IsImmediate { get; }
  }

  /// <summary>A use of a type in another's code.</summary>
  public class UsagesDependency : TypeElementsDependency
  {
    public UsagesDependency([NotNull] TypeElementsDependenciesStore store, [NotNull] ITypeElement sourceTypeElement,
      [NotNull] ITypeElement targetTypeElement)
      : base(store, sourceTypeElement, targetTypeElement, TypeElementDependencyType.Usages, sourceTypeElement, targetTypeElement)
    {
    }

    /// <summary>The places in the source type's code that use the target type.</summary>
    [NotNull] public IList<IOccurrence> Usages { get; } = new List<IOccurrence>();
  }

  /// <summary>The members of a type that give another type out.</summary>
  public class ReturnTypeDependency : TypeElementsDependency
  {
    public ReturnTypeDependency([NotNull] TypeElementsDependenciesStore store, [NotNull] ITypeElement sourceTypeElement,
      [NotNull] ITypeElement targetTypeElement)
      : base(store, sourceTypeElement, targetTypeElement, TypeElementDependencyType.ReturnType, sourceTypeElement, targetTypeElement)
    {
    }

    [NotNull] public IList<ITypeMember> TypeMembers { get; } = new List<ITypeMember>();
  }
}
