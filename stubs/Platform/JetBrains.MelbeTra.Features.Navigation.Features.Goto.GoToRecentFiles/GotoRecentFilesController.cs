// Stand-in for the navigation engine's go-to search of recently opened files (an engine, not rebuilt): it fills the
// model it is given.
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Navigation.Features.Goto.GoToRecentFiles
{
  public class GotoRecentFilesController : GotoSearchController
  {
    private GotoRecentFilesController(Lifetime lifetime, GotoByNameModel model, ISolution solution, LibrariesFlag librariesFlag)
      : base(lifetime, solution, librariesFlag, model, JetBrains.MelbeTra.Resources.Shell.Shell.Instance.Locks)
    {
    }

    public static GotoRecentFilesController Create(Lifetime lifetime, GotoByNameModel model, IMainWindowPopupWindowContext windowContext,
      ISolution solution, LibrariesFlag librariesFlag) =>
      new GotoRecentFilesController(lifetime, model, solution, librariesFlag);
  }
}
