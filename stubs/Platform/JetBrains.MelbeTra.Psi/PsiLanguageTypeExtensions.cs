// Stand-in for the language engine's helpers of language types (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi
{
  public static class PsiLanguageTypeExtensions
  {
    public static bool IsNullOrUnknown(this PsiLanguageType language) => language == null || language == PsiLanguageType.Unknown;
  }
}
