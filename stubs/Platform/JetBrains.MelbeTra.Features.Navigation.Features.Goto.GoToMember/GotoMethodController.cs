// Stand-in for the navigation engine's go-to search of a file's methods (an engine, not rebuilt).
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Navigation.Features.Goto.GoToMember
{
  public class GotoMethodController : GotoSearchController
  {
    public GotoMethodController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IMainWindowPopupWindowContext windowContext,
      GotoMethodItemsProvider provider)
      : base(lifetime, solution, librariesFlag, new GotoByNameModel(lifetime), JetBrains.MelbeTra.Resources.Shell.Shell.Instance.Locks)
    {
      Provider = provider;
    }

    public GotoMethodItemsProvider Provider { get; }
  }
}
