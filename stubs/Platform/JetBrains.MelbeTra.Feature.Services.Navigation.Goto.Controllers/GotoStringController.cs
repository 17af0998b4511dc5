// Stand-in for the navigation engine's go-to search of string literals (an engine, not rebuilt).
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public class GotoStringController : GotoSearchController
  {
    private GotoStringController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag)
      : base(lifetime, solution, librariesFlag, new GotoByNameModel(lifetime), JetBrains.MelbeTra.Resources.Shell.Shell.Instance.Locks)
    {
    }

    public static GotoStringController Create(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, bool inBackground,
      IMainWindowPopupWindowContext windowContext) =>
      new GotoStringController(lifetime, solution, librariesFlag);
  }
}
