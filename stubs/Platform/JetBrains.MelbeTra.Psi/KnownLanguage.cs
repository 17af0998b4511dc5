// Stand-in for the platform's known languages of the PSI.
namespace JetBrains.MelbeTra.Psi
{
  public static class KnownLanguage
  {
    /// <summary>Any language.</summary>
    public static readonly PsiLanguageType ANY = new PsiLanguageType("ANY", "Any");
  }
}
