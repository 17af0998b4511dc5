// Stand-in for the product's pointer to a declared element that outlives the code model's elements.
namespace JetBrains.MelbeTra.Psi
{
  public interface IDeclaredElementPointer<out T> where T : class, IDeclaredElement
  {
    /// <summary>The element; null after it has gone.</summary>
    T FindDeclaredElement();
  }
}
