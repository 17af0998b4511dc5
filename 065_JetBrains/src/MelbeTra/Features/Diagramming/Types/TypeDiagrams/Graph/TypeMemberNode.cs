/*
 * Diagram node for a type member; TypeMember resolves the declared element again on each access
 * and is null once it is invalid or not a member.
 */
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class TypeMemberNode : DeclaredElementDiagramNode, ITypeMemberNode
  {
    public TypeMemberNode(ITypeMember typeMember)
      : base(typeMember)
    {
      Assertion.AssertNotNull(typeMember, "typeMember");
    }

    public ITypeMember TypeMember
    {
      get { return DeclaredElement as ITypeMember; }
    }
  }
}
