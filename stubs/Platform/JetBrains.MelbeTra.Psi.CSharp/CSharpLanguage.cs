// Stand-in for the language engine's C# language.
namespace JetBrains.MelbeTra.Psi.CSharp
{
  public class CSharpLanguage : PsiLanguageType
  {
    private CSharpLanguage() : base("CSHARP", "C#")
    {
    }

    public static readonly CSharpLanguage Instance = new CSharpLanguage();
  }
}
