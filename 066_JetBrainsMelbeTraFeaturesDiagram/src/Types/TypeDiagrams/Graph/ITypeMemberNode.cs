namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  using JetBrains.MelbeTra.Psi;

  /// <summary>  The TypeMemberNode interface. </summary>
  public interface ITypeMemberNode : IDeclaredElementNode
  {
    /// <summary>Gets the underlying type member element.  </summary>
    ITypeMember TypeMember { get; }
  }
}
