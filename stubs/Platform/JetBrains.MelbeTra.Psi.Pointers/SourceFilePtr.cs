// Stand-in for the product's pointer to a source file of the code model; Fake points to none.
namespace JetBrains.MelbeTra.Psi.Pointers
{
  public struct SourceFilePtr
  {
    public static readonly SourceFilePtr Fake = new SourceFilePtr();
  }
}
