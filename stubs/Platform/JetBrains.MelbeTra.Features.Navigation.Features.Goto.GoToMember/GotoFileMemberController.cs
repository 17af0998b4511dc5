// Stand-in for the navigation engine's go-to search of a file's members (an engine, not rebuilt).
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Navigation.Features.Goto.GoToMember
{
  public class GotoFileMemberController : GotoSearchController
  {
    public GotoFileMemberController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IMainWindowPopupWindowContext windowContext,
      IPsiSourceFile sourceFile)
      : base(lifetime, solution, librariesFlag, new GotoByNameModel(lifetime), JetBrains.MelbeTra.Resources.Shell.Shell.Instance.Locks)
    {
      SourceFile = sourceFile;
    }

    public IPsiSourceFile SourceFile { get; }
  }
}
