// Stand-in for the navigation engine's go-to search of text in the solution's files (an engine, not rebuilt).
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Navigation.Features.GoToText
{
  public class GotoTextController : GotoSearchController
  {
    private GotoTextController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks, GotoByNameModel model)
      : base(lifetime, solution, librariesFlag, model, locks)
    {
    }

    public static GotoTextController Create(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks,
      GotoByNameModel model, IMainWindowPopupWindowContext windowContext) =>
      new GotoTextController(lifetime, solution, librariesFlag, locks, model);
  }
}
