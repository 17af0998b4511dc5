// Stand-in for the language engine's names of the versions of Visual Basic as the user sees them ("VB 14"), and back.
using System;

namespace JetBrains.MelbeTra.Psi.VB.Impl
{
  public static class VBLanguageLevelUtil
  {
    public static string ToDisplayValue(VBLanguageLevel level) => "VB " + (int) level;

    public static VBLanguageLevel ParseDisplayValue(string value) =>
      (VBLanguageLevel) int.Parse(value.Substring(value.IndexOf(' ') + 1));
  }
}
