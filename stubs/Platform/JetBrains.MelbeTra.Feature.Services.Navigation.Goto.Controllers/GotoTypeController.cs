// Stand-in for the navigation engine's go-to search of types (an engine, not rebuilt).
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public class GotoTypeController : GotoSearchController
  {
    private GotoTypeController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks)
      : base(lifetime, solution, librariesFlag, new GotoByNameModel(lifetime), locks)
    {
    }

    public static GotoTypeController CreateGotoTypeController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag,
      IShellLocks locks, IMainWindowPopupWindowContext windowContext) =>
      new GotoTypeController(lifetime, solution, librariesFlag, locks);
  }
}
