// Stand-in for the product's ways a node made in a sandbox resolves in the context of a file: as its child, or in its
// place.
namespace JetBrains.MelbeTra.Psi
{
  public enum SandBoxContextType
  {
    Child,
    Replace
  }
}
