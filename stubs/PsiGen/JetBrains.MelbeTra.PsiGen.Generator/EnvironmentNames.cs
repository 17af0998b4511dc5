// Stand-in for the parser generator's names taken from a grammar; the stand-in reads no grammar, so it keeps none.
namespace JetBrains.MelbeTra.PsiGen.Generator
{
  public static class EnvironmentNames
  {
    public static void ResetValues()
    {
    }
  }
}
