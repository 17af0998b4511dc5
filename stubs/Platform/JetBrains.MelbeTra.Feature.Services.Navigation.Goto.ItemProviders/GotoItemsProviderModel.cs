// Stand-in for the go-to engine's request of a go-to popup's items: the text typed, the popup's context, and whether
// libraries and everything else are searched too.
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Misc;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders
{
  public class GotoItemsProviderModel
  {
    private GotoItemsProviderModel(string filterString, GotoContext context, bool searchLibraries, bool searchEverything)
    {
      FilterString = filterString;
      Context = context;
      SearchLibraries = searchLibraries;
      SearchEverything = searchEverything;
    }

    public static GotoItemsProviderModel Create(string filterString, GotoContext context, bool searchLibraries, bool searchEverything) =>
      new GotoItemsProviderModel(filterString, context, searchLibraries, searchEverything);

    public string FilterString { get; }
    public GotoContext Context { get; }
    public bool SearchLibraries { get; }
    public bool SearchEverything { get; }
  }
}
