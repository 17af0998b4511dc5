// Stand-in for the product's handle of a declared element (a type, member or namespace) that outlives the code model.
namespace JetBrains.MelbeTra.Psi
{
  public interface IDeclaredElementEnvoy
  {
    /// <summary>The element while it stands; null after it has gone.</summary>
    IDeclaredElement GetValidDeclaredElement();
  }
}
