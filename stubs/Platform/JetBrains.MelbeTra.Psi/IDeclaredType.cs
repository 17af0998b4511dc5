// Stand-in for the product's type of the code model that a declared type element stands for.
namespace JetBrains.MelbeTra.Psi
{
  public interface IDeclaredType : IType
  {
    /// <summary>The type's element; null for a type not found.</summary>
    ITypeElement GetTypeElement();
  }
}
