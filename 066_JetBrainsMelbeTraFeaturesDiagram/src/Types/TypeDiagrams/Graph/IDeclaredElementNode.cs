namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  using JetBrains.MelbeTra.Psi;
  using JetBrains.UI.Diagramming.API;

  /// <summary>  The DeclaredElementNode interface. </summary>
  public interface IDeclaredElementNode : IDiagramGraphNode
  {
    /// <summary>Gets the declared element.   </summary>
    IClrDeclaredElement DeclaredElement { get; }

    /// <summary>The is psi valid.</summary>
    /// <returns>The true if underlying element exists</returns>
    bool IsPsiValid();
  }
}
