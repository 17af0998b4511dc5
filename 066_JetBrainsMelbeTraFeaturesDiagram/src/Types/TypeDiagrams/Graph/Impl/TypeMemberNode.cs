/*
 * Declares five named node kinds as enum-pattern instances, plus a diagram node for a type member
 * whose TypeMember view re-resolves the underlying element through the base node.
 */
using JetBrains.Annotations;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl
{
  /// <summary>
  /// AbstractClass has a misspelled name.
  /// </summary>
  public class DeclaredElementNodeType : EnumPattern
  {
    public static DeclaredElementNodeType AbstractClass = new DeclaredElementNodeType("AbsractClass");
    public static DeclaredElementNodeType Class = new DeclaredElementNodeType("Class");
    public static DeclaredElementNodeType SealedClass = new DeclaredElementNodeType("SealedClass");
    public static DeclaredElementNodeType Interface = new DeclaredElementNodeType("Interface");
    public static DeclaredElementNodeType StaticClass = new DeclaredElementNodeType("StaticClass");

    /// <summary>
    /// Each instance is identified by the name passed to the EnumPattern base.
    /// </summary>
    public DeclaredElementNodeType([NotNull] string name) : base(name)
    {
    }
  }

  public class TypeMemberNode: DeclaredElementDiagramNode, ITypeMemberNode
  {
    public TypeMemberNode(ITypeMember typeMember) : base(typeMember)
    {
      Assertion.AssertNotNull(typeMember, "typeMember");
    }

    public ITypeMember TypeMember
    {
      // Null when the element can no longer be resolved or is not a type member.
      get { return DeclaredElement as ITypeMember; }
    }
  }
}
