// Stand-in for the language engine's context of configuring the formatting settings of whole languages (an engine, not
// rebuilt).
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public class GlobalConfigureFormatContext : IConfigureFormatContext
  {
    public GlobalConfigureFormatContext(IEnumerable<PsiLanguageType> languages, Lifetime lifetime, ISolution solution)
    {
      Languages = languages.ToList();
      Solution = solution;
    }

    public ISolution Solution { get; }

    public IEnumerable<PsiLanguageType> Languages { get; }
  }
}
