namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  using JetBrains.Annotations;
  using JetBrains.MelbeTra.Psi;

  /// <summary>  The TypeElementNode interface. </summary>
  public interface ITypeElementNode : IDeclaredElementNode
  {
    /// <summary>Gets the type element.   </summary>
    /// <returns>
    ///   The <see cref="ITypeElement" />.
    /// </returns>
    [CanBeNull]
    ITypeElement TypeElement { get; }

    /// <summary>Gets or sets the node type.   </summary>
    TypeElementNodeType NodeType { get; set; }

    /// <summary>  Gets the psi source file.  </summary>   
    /// <returns>The file that  declares the current <see cref="TypeElement"/> .</returns>
    [CanBeNull]
    IPsiSourceFile GetPsiSourceFile();
  }
}
