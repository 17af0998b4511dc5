// Stand-in for the navigation engine's provider of a file's methods to a go-to search (an engine, not rebuilt).
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Navigation.Features.Goto.GoToMember
{
  public class GotoMethodItemsProvider
  {
    public GotoMethodItemsProvider(Lifetime lifetime, ISolution solution, IPsiSourceFile sourceFile, bool includeLocalFunctions)
    {
      Solution = solution;
      SourceFile = sourceFile;
    }

    public ISolution Solution { get; }

    public IPsiSourceFile SourceFile { get; }
  }
}
