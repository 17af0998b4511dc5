// Stand-in for the product's navigation to where a type names one of its super types: to the type's declaration (the
// stand-ins' code model holds no extends lists).
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Navigation
{
  public static class NavigateToExtendsListService
  {
    public static bool Navigate(IDeclaredElement source, ITypeElement superType) => source.Navigate(true);
  }
}
