/*
 * Describes a diagram graph edge between two type-element nodes, both declared non-null, and
 * labels the edge with a dependency type.
 */
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public interface ITypesRelationEdge : IDiagramGraphEdge
  {
    [NotNull]
    ITypeElementNode Source { get; }
    [NotNull]
    ITypeElementNode Target { get; }

    TypeElementDependencyType Type { get; }
    /// <summary>
    /// Unlike Source and Target, this may be null, so callers must check it before use.
    /// </summary>
    [CanBeNull] TypeElementsDependency Dependency { get; }
  }
}
