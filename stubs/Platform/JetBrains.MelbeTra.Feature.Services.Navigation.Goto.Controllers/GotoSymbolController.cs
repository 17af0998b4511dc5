// Stand-in for the navigation engine's go-to search of symbols (an engine, not rebuilt): the items' provider it asks.
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public class GotoSymbolController : GotoSearchController
  {
    public GotoSymbolController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IMainWindowPopupWindowContext windowContext,
      GotoSymbolItemsProvider provider)
      : base(lifetime, solution, librariesFlag, new GotoByNameModel(lifetime), JetBrains.MelbeTra.Resources.Shell.Shell.Instance.Locks)
    {
      Provider = provider;
    }

    public GotoSymbolItemsProvider Provider { get; }
  }
}
