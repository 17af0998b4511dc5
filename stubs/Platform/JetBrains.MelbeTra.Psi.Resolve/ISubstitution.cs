// Stand-in for the product's substitution of type parameters by types.
namespace JetBrains.MelbeTra.Psi.Resolve
{
  public interface ISubstitution
  {
    IType Apply(IType type);

    /// <summary>The declared type substituted; null where it becomes a type of another kind.</summary>
    IDeclaredType Apply(IDeclaredType type);
  }
}
