// Stand-in for the product's element that code declares (a type, member, local, parameter), by its short name.
namespace JetBrains.MelbeTra.Psi
{
  public interface IDeclaredElement
  {
    string ShortName { get; }
  }
}
