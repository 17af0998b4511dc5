// Stand-in for the C++ language of the code model (the language engine is not rebuilt).
namespace JetBrains.MelbeTra.Psi.Cpp.Language
{
  public class CppLanguage : PsiLanguageType
  {
    public static readonly CppLanguage Instance = new CppLanguage();

    private CppLanguage() : base("CPP", "C++")
    {
    }
  }
}
