// Stand-in for the product's element that bears modifiers.
namespace JetBrains.MelbeTra.Psi
{
  public interface IModifiersOwner : IDeclaredElement
  {
    bool IsAbstract { get; }

    bool IsSealed { get; }
  }
}
