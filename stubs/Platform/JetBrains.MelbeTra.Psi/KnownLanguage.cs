// Stand-in for the platform's known languages of the PSI, and the language that stands for any of them.
namespace JetBrains.MelbeTra.Psi
{
  public class KnownLanguage : PsiLanguageType
  {
    private KnownLanguage() : base("ANY", "Any")
    {
    }

    /// <summary>Any language: the language of the files of every language.</summary>
    public static readonly KnownLanguage Instance = new KnownLanguage();

    /// <summary>Any language.</summary>
    public static readonly PsiLanguageType ANY = new PsiLanguageType("ANY", "Any");
  }
}
