// Stand-in for the language engine's showing of the formatting settings detected in code (an engine, not rebuilt; the
// interactive UI shows them).
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public interface IShowDetectionResults
  {
    void ShowDetectionResults(FormatterSettingValues values, IEnumerable<PsiLanguageType> languages);
  }
}
