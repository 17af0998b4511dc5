// Stand-in for the product's overridable member with the substitution of its type parameters, and its search for the
// members it overrides or implements (the code model is an engine, not rebuilt: the members of the same name and kind
// in the nearest super types that hold one, as the type elements give them).
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Util;

namespace JetBrains.MelbeTra.Psi
{
  public class OverridableMemberInstance : DeclaredElementInstance
  {
    public OverridableMemberInstance(IOverridableMember member, ISubstitution substitution) : base(member, substitution)
    {
    }

    public IOverridableMember Member => (IOverridableMember) Element;

    /// <summary>The module is not looked at: every super type is searched; so are quasi implementations' types.</summary>
    public IList<OverridableMemberInstance> GetImmediateSuperMembers(bool searchQuasi, IPsiModule module)
    {
      var result = new List<OverridableMemberInstance>();
      var visited = new HashSet<ITypeElement>();
      var pending = new Queue<ITypeElement>(Member.ContainingType?.GetSuperTypeElements() ?? new ITypeElement[0]);
      while (pending.Count > 0)
      {
        var type = pending.Dequeue();
        if (!visited.Add(type))
          continue;
        var found = type.EnumerateMembers(Member.ShortName, true).OfType<IOverridableMember>()
          .Where(IsSameKind).ToList();
        foreach (var member in found)
          result.Add(new OverridableMemberInstance(member, EmptySubstitution.INSTANCE));
        if (found.Count == 0)
          foreach (var superType in type.GetSuperTypeElements())
            pending.Enqueue(superType);
      }
      return result;
    }

    private bool IsSameKind(IOverridableMember member) =>
      member is IMethod == Member is IMethod && member is IProperty == Member is IProperty && member is IEvent == Member is IEvent;
  }
}
