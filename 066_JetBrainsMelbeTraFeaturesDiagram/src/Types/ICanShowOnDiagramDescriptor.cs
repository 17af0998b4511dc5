using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  /// <summary>
  /// A tree browser's descriptor whose types can be shown on a type dependencies diagram (the browser hands itself in
  /// through the data context).
  /// </summary>
  public interface ICanShowOnDiagramDescriptor
  {
    bool HasTypeElementsForDiagram();

    IEnumerable<ITypeElement> GetTypeElementsForDiagram();

    /// <summary>The options of the diagram to open; null for the defaults.</summary>
    TypeDependenciesOptions DiagrammingOptions { get; }
  }
}
