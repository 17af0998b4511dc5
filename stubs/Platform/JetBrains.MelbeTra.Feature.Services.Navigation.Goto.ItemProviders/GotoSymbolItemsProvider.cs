// Stand-in for the navigation engine's provider of symbols to a go-to search (an engine, not rebuilt).
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders
{
  public class GotoSymbolItemsProvider
  {
    public GotoSymbolItemsProvider(Lifetime lifetime, ISolution solution, bool searchInFiles)
    {
      Solution = solution;
      SearchInFiles = searchInFiles;
    }

    public ISolution Solution { get; }

    public bool SearchInFiles { get; }
  }
}
