/*
 * Extends the type descriptor with an optional type member, so the summary printed by the base
 * ToString also names the member.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  public class SelectionTypeMemberElementDescriptor : SelectionTypeElementDescriptor
  {
    [CanBeNull] private readonly ISelectionTypeMemberData myTypeMember;

    public SelectionTypeMemberElementDescriptor([CanBeNull] string assemblyOrProject, [CanBeNull] string file, [CanBeNull] string ns, [CanBeNull] SelectionTypeElementData typeElement, [CanBeNull] ISelectionTypeMemberData typeMember)
      : base(assemblyOrProject, file, ns, typeElement)
    {
      myTypeMember = typeMember;
    }

    [CanBeNull]
    public ISelectionTypeMemberData TypeMember => myTypeMember;

    public override IEnumerable<string> Dump()
    {
      // Without a member the base entries are returned unchanged; otherwise a TypeMember entry
      // follows them.
      return TypeMember == null ? base.Dump() : base.Dump().Concat($"TypeMember: {TypeMember}");
    }
  }
}
