// Stand-in for the language engine's context that the formatting settings are configured in (an engine, not rebuilt):
// the solution and the languages whose settings are shown.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public interface IConfigureFormatContext
  {
    ISolution Solution { get; }

    IEnumerable<PsiLanguageType> Languages { get; }
  }
}
