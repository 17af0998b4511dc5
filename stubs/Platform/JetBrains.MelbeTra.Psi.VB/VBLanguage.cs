// Stand-in for the language engine's Visual Basic language.
namespace JetBrains.MelbeTra.Psi.VB
{
  public class VBLanguage : PsiLanguageType
  {
    private VBLanguage() : base("VB", "VB")
    {
    }

    public static readonly VBLanguage Instance = new VBLanguage();
  }
}
