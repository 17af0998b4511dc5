// Stand-in for the language engine's language of .NET regular expressions injected in string literals (an engine, not
// rebuilt).
namespace JetBrains.MelbeTra.Psi.RegExp.ClrRegex
{
  public class ClrRegexLanguage : PsiLanguageType
  {
    public static readonly ClrRegexLanguage Instance = new ClrRegexLanguage();

    private ClrRegexLanguage() : base("CLR_REGEX", "Regular Expression")
    {
    }
  }
}
