// Stand-in for the navigation engine's go-to search of everything: types, members, files and text (an engine, not
// rebuilt).
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public class GotoEverythingController : GotoSearchController
  {
    private GotoEverythingController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks, GotoByNameModel model)
      : base(lifetime, solution, librariesFlag, model, locks)
    {
    }

    public static GotoEverythingController CreateGotoEverythingController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag,
      IShellLocks locks, GotoByNameModel model, IMainWindowPopupWindowContext windowContext) =>
      new GotoEverythingController(lifetime, solution, librariesFlag, locks, model);
  }
}
