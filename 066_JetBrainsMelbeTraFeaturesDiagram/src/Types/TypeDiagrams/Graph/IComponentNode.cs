namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  using JetBrains.MelbeTra.Feature.Services.IoC;

  /// <summary>  The ComponentNode interface. </summary>
  public interface IComponentNode : ITypeElementNode
  {
    /// <summary>Gets the component type.   </summary>
    IoCType ComponentType { get; }

    /// <summary>  Gets the component description.  </summary>
    IComponentDescription Description { get; }
  }
}
