// Stand-in for the product's test of a substitution that replaces no type parameter.
namespace JetBrains.MelbeTra.Psi.Resolve
{
  public static class SubstitutionEx
  {
    public static bool IsIdOrEmpty(this ISubstitution substitution) =>
      substitution == null || ReferenceEquals(substitution, EmptySubstitution.INSTANCE);
  }
}
