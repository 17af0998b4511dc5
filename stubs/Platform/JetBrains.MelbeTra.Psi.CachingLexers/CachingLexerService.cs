// Stand-in for the language engine's service of cached lexers of documents (an engine, not rebuilt), which typing
// assists are handed.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.CachingLexers
{
  [SolutionComponent]
  public class CachingLexerService
  {
  }
}
