// Stand-in for the navigation engine's go-to search of files (an engine, not rebuilt).
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public class GotoFileController : GotoSearchController
  {
    private GotoFileController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks)
      : base(lifetime, solution, librariesFlag, new GotoByNameModel(lifetime), locks)
    {
    }

    public static GotoFileController Create(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks,
      IMainWindowPopupWindowContext windowContext) =>
      new GotoFileController(lifetime, solution, librariesFlag, locks);

    /// <summary>A controller of the solution's files (libraries left out), under the shell's locks.</summary>
    public static GotoFileController CreateGotoFileController(Lifetime lifetime, ISolution solution, IMainWindowPopupWindowContext windowContext) =>
      new GotoFileController(lifetime, solution, LibrariesFlag.SolutionOnly, solution.GetComponent<IShellLocks>());

    /// <summary>Which items found are offered: those that every filter restricted to passes.</summary>
    public System.Func<object, bool> ItemsPassFilter { get; private set; } = item => true;

    public void RestrictItemsPassFilter(System.Func<object, bool> filter)
    {
      var previous = ItemsPassFilter;
      ItemsPassFilter = item => previous(item) && filter(item);
    }
  }
}
