// Stand-in for the product's test of whether a derived type can override or implement a member: an overridable member
// of an interface, or one that is abstract, virtual or an override and not sealed.
namespace JetBrains.MelbeTra.Psi.Util
{
  public static class OverridableMemberEx
  {
    public static bool CanBeOverridden(this ITypeMember member) =>
      member is IOverridableMember overridable &&
      (member.ContainingType is IInterface ||
       (overridable.IsAbstract || overridable.IsVirtual || overridable.IsOverride) && !overridable.IsSealed);
  }
}
