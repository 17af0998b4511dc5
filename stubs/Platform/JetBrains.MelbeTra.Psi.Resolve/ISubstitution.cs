// Stand-in for the product's substitution of type parameters by types.
namespace JetBrains.MelbeTra.Psi.Resolve
{
  public interface ISubstitution
  {
    IType Apply(IType type);
  }
}
