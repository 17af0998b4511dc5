// Stand-in for the product's registry of the services that each language of the code model has.
namespace JetBrains.MelbeTra.Psi
{
  public interface ILanguageManager
  {
    /// <summary>The language's service of the type; null where it has none.</summary>
    T TryGetService<T>(PsiLanguageType language) where T : class;
  }
}
