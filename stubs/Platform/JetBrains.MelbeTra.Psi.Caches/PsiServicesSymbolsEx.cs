// Stand-in for the product's symbol cache of the code model services.
namespace JetBrains.MelbeTra.Psi.Caches
{
  public static class PsiServicesSymbolsEx
  {
    extension(IPsiServices services)
    {
      public SymbolCache Symbols => new SymbolCache();
    }
  }
}
