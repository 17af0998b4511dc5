// Stand-in for the language engine's delegate type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IDelegate : ITypeElement
  {
  }
}
